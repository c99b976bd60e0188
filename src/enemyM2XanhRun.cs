/*
 * Runs straight across the screen in one direction, chosen on enable from which side of x = 0 it
 * starts. It is recycled once it leaves the band from -1.15 to 1.15. Only triggers tagged
 * danThuong, danM, danS, danL or danF are handled. When HpEnemy is at or below zero, it spawns a
 * death effect, plays a sound and recycles itself. Otherwise the hit is passed to the base class.
 * With ID 1, a kill inside the band also drops a weapon item chosen by status_map2.
 */
using DG.Tweening;
using UnityEngine;

public class enemyM2XanhRun : IEnemyBasic
{
    /// <summary>
    /// A unit vector toward the opposite side; Translate applies it in the object's own space at
    /// speed units per second.
    /// </summary>
    private Vector3 Direct;
    private Rigidbody2D _rigid;
    public float speed;
    public int ID;

    public override void OnEnable()
    {
        base.OnEnable();
        if (_rigid == null)
        {
            _rigid = GetComponent<Rigidbody2D>();
        }

        // An enemy starting at exactly x = 0 takes the else branch and runs right.
        if (transform.position.x > 0f)
        {
            sprite.flipX = false;
            Direct = Vector3.left;
        }
        else
        {
            sprite.flipX = true;
            Direct = Vector3.right;
        }

        EnemyAni.Play("run");
    }

    public override void Update()
    {
        if (transform.position.x < -1.15f || transform.position.x > 1.15f)
        {
            gameObject.Recycle();
        }

        transform.Translate(Direct * Time.deltaTime * speed);
        base.Update();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // Only enemies with ID 1 drop items, and only on a bullet hit when HpEnemy is already at
        // or below zero.
        if (ID == 1 && (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" ||
                        other.tag == "danF") && HpEnemy <= 0)
        {
            if (transform.position.x > -1.15f && transform.position.x < 1.15f)
            {
                // status_map2 1 drops ItemDanR, 2 or 4 drops ItemDanM, 5 drops ItemDanF; any other
                // value, such as 3, drops nothing.
                if (IGameController.Instance.status_map2 == 1)
                {
                    GameObject item = IGameController.Instance.ItemDanR.Spawn(transform.position);
                    // The item starts at 0.6 scale and grows to full size over 1 s.
                    item.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                    item.transform.DOScale(Vector3.one, 1f);
                    // The horizontal speed equals the enemy's x, so a kill at x = 0.8 throws the
                    // item right at 0.8 and one at -0.5 throws it left, with an upward speed of 4
                    // in both cases.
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

        // Non-bullet contacts return here, so they neither kill the enemy nor reach base handling.
        if (other.tag != "danThuong" && other.tag != "danM" && other.tag != "danS" && other.tag != "danL" &&
            other.tag != "danF")
        {
            return;
        }

        if (HpEnemy <= 0)
        {
            IGameController.Instance.EnemyDieEffect.Spawn(transform.position, Quaternion.identity);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            gameObject.Recycle();
        }
        else
        {
            base.OnTriggerEnter2D(other);
        }
    }
}
