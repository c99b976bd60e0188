/*
 * Runs a boss gun that, after a first delay of 4 seconds and then every 3 seconds, opens and fires
 * three boss bullets moving left, standing still and moving right, then closes again 1.8 seconds
 * later. The open and closed animation state names come from two inspector strings.
 */
using UnityEngine;using System.Collections; 
public class Gun_BossMap2 : IEnemyBasic
{
    public string GunBossClose, GunBossOpen;
    public override void OnEnable()
    {
       
        base.OnEnable();
        EnemyAni.Play(GunBossClose);
        // base.OnEnable runs first so EnemyAni is set before Play; CancelInvoke in OnDisable keeps
        // repeated enables from stacking invokes.
        InvokeRepeating("BanDan", 4, 3);
    }

    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    { 
        base.Update();
    }
    void BanDan()
    {
        EnemyAni.Play(GunBossOpen);
        // The middle bullet is given zero velocity.
        IGameController.Instance.Boss1Bullet.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(-3.2f, 0);
        IGameController.Instance.Boss1Bullet.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        IGameController.Instance.Boss1Bullet.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(3.2f, 0);
        StartCoroutine(SetAnimation());
    }
    IEnumerator SetAnimation()
    {
        yield return new WaitForSeconds(1.8f);
        EnemyAni.Play(GunBossClose);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
     
        base.OnTriggerEnter2D(other);
        // Here the base handler runs first, so this check sees HP after the hit has been taken.
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0f, -0.5f, 0));
                gameObject.SetActive(false);
            }
        }
    }
    void OnDisable()
    {
        CancelInvoke();
    }
}
