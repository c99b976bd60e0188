/*
 * An enemy that paces and throws. It waits at a fixed local spot until the player comes within 7
 * units on x. BossRun then walks it for 5 seconds and turns it around, and NemDan replays Attack
 * twice before calling BossRun again, so the run, turn and attack loop repeats until the object is
 * disabled. EventNemdan throws a DanBoss6 at speed 5 in the facing direction. On death it shrinks
 * CuaMap6 to zero height and deactivates itself.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BossState6Controll : IEnemyBasic
{
    enum Status
    {
        Run,
        Idle,
        Attk
    }
    Vector3 vitri = Vector3.zero;
    public GameObject DanBoss6;
    [SerializeField]
    private float speed;
    bool check;

    Vector3 localScale;
    Status Sts;
    /// <summary>
    /// The scale is cached only here, so a turned-around facing is kept across later enables;
    /// OnEnable resets the position but not the scale.
    /// </summary>
    private void Awake()
    {
        localScale = transform.localScale;
    }
    public override void OnEnable()
    {
        base.OnEnable();
        Sts = Status.Idle;
        EnemyAni.Play("Idle");
        transform.localPosition = new Vector3(90.97f, -1.61f);
    }
    public override void Update()
    {

        switch (Sts)
        {
            case Status.Idle:
                // BossRun sets Sts to Run before its first yield, so this starts a single
                // coroutine. Sts does not return to Idle until the next OnEnable.
                if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 7)
                {
                    StartCoroutine(BossRun());
                }
                break;
            case Status.Run:
                EnemyAni.Play("Run");

                // Translate moves along the object's own axes, which ignore scale, so the cached
                // scale's sign chooses the direction: positive x walks left, negative walks right.
                if (localScale.x > 0)
                {
                    transform.Translate(Vector3.left * Time.deltaTime * speed);
                }
                else
                {
                    transform.Translate(Vector3.right * Time.deltaTime * speed);
                }

                break;
            case Status.Attk:
                break;
            default:
                EnemyAni.Play("Idle");
                break;
        }
    }

    IEnumerator BossRun()
    {
        Sts = Status.Run;
        yield return new WaitForSeconds(5f);
        localScale = new Vector3(-localScale.x, localScale.y, localScale.z);
        transform.localScale = localScale;
        Sts = Status.Attk;
        StartCoroutine(NemDan());
    }
    IEnumerator NemDan()
    {
        yield return new WaitForSeconds(0.3f);
        // Passing time 0 restarts Attack from its start even if it is already playing, so the two
        // calls give two separate swings.
        EnemyAni.Play("Attack", -1, 0);
        yield return new WaitForSeconds(0.3f);
        EnemyAni.Play("Attack", -1, 0);
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(BossRun());
    }
    void EventNemdan()
    {
        // Negative x scale means it faces right, so the throw starts 1 unit right and 2 up with
        // velocity (5, 0); otherwise it is mirrored to the left.
        if (localScale.x < 0)
        {
            DanBoss6.Spawn(transform.position + new Vector3(1, 2, 1)).GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        }
        else
        {
            DanBoss6.Spawn(transform.position + new Vector3(-1, 2, 1)).GetComponent<Rigidbody2D>().velocity = new Vector2(-5, 0);
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up);
                IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up * 2);
                IGameController.Instance.CuaMap6.transform.DOScaleY(0, 0.3f);
                gameObject.SetActive(false);
            }
        }
    }
}
