/*
 * A hopping enemy that shoots at the player while on the ground. OnEnable sets the facing and jump
 * vector from the side of x = 0 it starts on. It then starts Jump and Attack once per second.
 * Update recycles it outside the band from -1.15 to 1.15, and casts a short ray down from Boxdung
 * against GroundMap2 to set checkdown and pick the animation. A bullet kill adds score, updates
 * MaxScore and TangMang in PlayerPrefs, can increment Mang, and with ID 1 drops an item chosen by
 * status_map2.
 */
using DG.Tweening;
using UnityEngine;

public class enemyM2xanh : IEnemyBasic
{
    /// <summary>
    /// It moves 0.5 sideways toward the center and 4 up; Jump assigns it as the whole velocity,
    /// replacing whatever velocity the body had.
    /// </summary>
    private Vector2 JumpE = new Vector2(0.5f, 4f);
    public Transform Boxdung;
    private Rigidbody2D _rigid;
    private RaycastHit2D _hit;
    /// <summary>
    /// True only on frames where the downward ray hits ground; Attack uses it so shots are fired
    /// only while grounded.
    /// </summary>
    private bool checkdown;
    public int ID;

    public override void OnEnable()
    {
        base.OnEnable();
        if (_rigid == null)
        {
            _rigid = GetComponent<Rigidbody2D>();
        }

        if (transform.position.x > 0f)
        {
            sprite.flipX = false;
            JumpE = new Vector2(-0.5f, 4f);
        }
        else
        {
            sprite.flipX = true;
            JumpE = new Vector2(0.5f, 4f);
        }

        checkdown = false;
        // Clearing earlier invokes first keeps a reused object from stacking a second set of
        // repeating Jump and Attack calls.
        CancelInvoke();
        // Both start immediately and repeat every 1 s, and the strings must match the method names
        // Jump and Attack.
        InvokeRepeating("Jump", 0f, 1f);
        InvokeRepeating("Attack", 0f, 1f);
    }

    public override void Update()
    {
        if (transform.position.x < -1.15f || transform.position.x > 1.15f)
        {
            CancelInvoke();
            gameObject.Recycle();
        }

        // The ray is 0.01 units long, so it only hits ground touching Boxdung, and only layers in
        // GroundMap2 count.
        _hit = Physics2D.Raycast(Boxdung.position, new Vector2(0f, -0.01f), 0.01f, IPlayerController.Instance.GroundMap2);
        if (_hit.collider != null)
        {
            EnemyAni.Play("ngoi");
            checkdown = true;
        }
        else
        {
            EnemyAni.Play("nhay");
            checkdown = false;
        }

        base.Update();
    }

    private void Attack()
    {
        // Random.Range on integers returns 0 to 99, so 81 of the 100 values pass and each tick
        // fires with 81% chance, and only while grounded and inside the band.
        if (Random.Range(0, 100) <= 80 && checkdown && transform.position.x > -1.15f && transform.position.x < 1.15f)
        {
            // In degrees: a player directly above gives 90.
            float angle = Mathf.Atan2(IPlayerController.Instance.transform.position.y - transform.position.y,
                IPlayerController.Instance.transform.position.x - transform.position.x) * Mathf.Rad2Deg;
            IGameController.Instance.Bullet.Spawn()
                .GetComponent<BulletMove>()
                .InitBulletMap2(transform.position + Vector3.up / 2f, angle);
        }
    }

    private void Jump()
    {
        _rigid.velocity = JumpE;
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (ID == 1 && (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" ||
                        other.tag == "danF") && HpEnemy <= 0)
        {
            if (transform.position.x > -1.15f && transform.position.x < 1.15f)
            {
                if (IGameController.Instance.status_map2 == 1)
                {
                    GameObject item = IGameController.Instance.ItemDanR.Spawn(transform.position);
                    item.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    item.transform.DOScale(Vector3.one, 1f);
                    // The horizontal throw speed equals the enemy's x, so items fly outward from
                    // the center.
                    item.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.position.x, 4f);
                }
                else if (IGameController.Instance.status_map2 == 2 || IGameController.Instance.status_map2 == 4)
                {
                    GameObject item = IGameController.Instance.ItemDanM.Spawn(transform.position);
                    item.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    item.transform.DOScale(Vector3.one, 1f);
                    item.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.position.x, 4f);
                }
                else if (IGameController.Instance.status_map2 == 5)
                {
                    GameObject item = IGameController.Instance.ItemDanF.Spawn(transform.position);
                    item.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    item.transform.DOScale(Vector3.one, 1f);
                    item.GetComponent<Rigidbody2D>().velocity = new Vector2(transform.position.x, 4f);
                }
            }
        }

        if (other.tag != "danThuong" && other.tag != "danM" && other.tag != "danS" && other.tag != "danL" &&
            other.tag != "danF")
        {
            return;
        }

        if (HpEnemy <= 0)
        {
            IGameController.Instance.EnemyDieEffect.Spawn(transform.position, Quaternion.identity);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            // Each kill adds 100 to Score, and MaxScore is only ever raised, never lowered.
            IGameController.Instance.Score += 100;
            if (PlayerPrefs.GetInt("MaxScore") < IGameController.Instance.Score)
            {
                PlayerPrefs.SetInt("MaxScore", IGameController.Instance.Score);
            }

            // TangMang is kept in PlayerPrefs, so it builds up across sessions at 100 per kill and
            // reaches 3000 after 30 kills.
            var lifeBonus = PlayerPrefs.GetInt("TangMang") + 100;
            PlayerPrefs.SetInt("TangMang", lifeBonus);
            // If Mang is above 5, the counter keeps rising past 3000, and the next kill after Mang
            // drops to 5 or less grants the increment.
            if (PlayerPrefs.GetInt("TangMang") >= 3000 && IGameController.Instance.Mang <= 5)
            {
                IGameController.Instance.Mang++;
                IPlayerController.Instance.ShowMang();
                // Resetting to 0 means the next increment again needs 3000 more, which is 30
                // kills.
                PlayerPrefs.SetInt("TangMang", 0);
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.ThemMang, 1f);
            }

            gameObject.Recycle();
        }
        else
        {
            base.OnTriggerEnter2D(other);
        }
    }

    private void OnDisable()
    {
        // This stops the repeating Jump and Attack calls started in OnEnable.
        CancelInvoke();
    }
}
