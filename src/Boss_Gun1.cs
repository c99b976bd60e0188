/*
 * A gun that, starting when enabled and then every second, restarts its Boss1_Gun1 animation and
 * after `time` seconds fires a Boss1Bullet from its position plus _post. A `time` longer than one
 * second makes successive shots overlap. A fatal player-bullet hit spawns a blast and deactivates
 * the gun, which also cancels the repeating call.
 */
using System.Collections;
using UnityEngine;

public class Boss_Gun1 : IEnemyBasic
{
    public float time;
    public Vector3 _post;


    public override void OnEnable()
    {
        base.OnEnable();
        InvokeRepeating("Attack", 0, 1f);
    }
    public override void Start()
    {
        base.Start();
    }
    /// <summary>
    /// ban dan
    /// </summary>
    private void Attack()
    {
        StartCoroutine(BanDan());
    }
    IEnumerator BanDan()
    {
        EnemyAni.Play("Boss1_Gun1", -1, 0);
        yield return new WaitForSeconds(time);
        // Random velocity toward the upper left: x between -3.5 and -2, y between 2 and 3.
        IGameController.Instance.Boss1Bullet.Spawn(this.transform.position+_post, Quaternion.identity).GetComponent<Rigidbody2D>().velocity
            = new Vector2(Random.Range(-2f, -3.5f), Random.Range(2f, 3f));

    }


    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position);
                gameObject.SetActive(false);
            }
        }
        base.OnTriggerEnter2D(other);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
