/*
 * An enemy that fires volleys of five bullets 0.8 seconds apart and hops sideways. A volley starts
 * on enable and again after each reappearance. Boss runs a 12-second cycle: it waits 9 seconds,
 * hides for 3 seconds, then reappears 2.5 units to one side, alternating right and left through
 * check. Each bullet follows a four-point DOTween path over 10 seconds. A fatal player-bullet hit
 * spawns five blasts around the body and one at CuaState5, hides CuaState5 and recycles this
 * object.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class Boss_St5 : IEnemyBasic
{
    /// <summary>
    /// Not reset in OnEnable, so a reused object continues the left and right alternation from
    /// where it stopped.
    /// </summary>
    bool check = false;

    public override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(AttackBoss());
        StartCoroutine(Boss());
    }

    IEnumerator Boss()
    {
        while (true)
        {
            // Timeline: the first volley ends at 4 seconds, the boss hides at 9, reappears at 12
            // with a new volley, and hides again at 21.
            yield return new WaitForSeconds(9);
            if (!check)
            {
                // Hidden by zero scale rather than deactivation, because deactivating the object
                // would stop this coroutine and the pending volley.
                transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(3);
                EnemyAni.Play("Open");
                transform.localScale = Vector3.one;
                transform.position = new Vector3(transform.position.x + 2.5f, transform.position.y, transform.position.z);
                StartCoroutine(AttackBoss());
                check = true;
            }
            else
            {
                transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(3);
                EnemyAni.Play("Open");
                transform.localScale = Vector3.one;
                transform.position = new Vector3(transform.position.x - 2.5f, transform.position.y, transform.position.z);
                StartCoroutine(AttackBoss());
                check = false;
            }
        }
    }

    IEnumerator AttackBoss()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.8f);
            GameObject Bullet = IGameController.Instance.Bulet_BossSt5.Spawn();
            // Even shots (0, 2, 4) first go 4 units left, odd shots 4 right. From start (x, y) an
            // even shot goes to (x-4, y), then (x-4, y-3.5), then (x+11, y-3.5), a path of 22.5
            // units over 10 seconds.
            if (i % 2 == 0)
            {
                Vector3[] path = new Vector3[4];
                path[0] = transform.position;
                path[1] = new Vector3(path[0].x - 4f, path[0].y, path[0].z);
                path[2] = new Vector3(path[1].x, path[1].y - 3.5f, path[1].z);
                path[3] = new Vector3(path[2].x + 15f, path[2].y, path[2].z);
                // Spawn is called without a position, so the bullet is placed at the path start
                // before the tween, which begins from the bullet's current position.
                Bullet.transform.position = path[0];
                Bullet.transform.DOPath(path, 10, PathType.Linear, PathMode.Full3D, 0, null);
            }
            else
            {
                Vector3[] path = new Vector3[4];
                path[0] = transform.position;
                path[1] = new Vector3(path[0].x + 4f, path[0].y, path[0].z);
                path[2] = new Vector3(path[1].x, path[1].y - 3.5f, path[1].z);
                path[3] = new Vector3(path[2].x - 15f, path[2].y, path[2].z);
                Bullet.transform.position = path[0];
                Bullet.transform.DOPath(path, 10, PathType.Linear, PathMode.Full3D, 0, null);
            }
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag=="danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.EffectNoCau.Spawn(IGameController.Instance.CuaState5.transform.position);
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, 0.5f));
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -0.5f));
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, 0.5f));
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -0.5f));
                IGameController.Instance.CuaState5.SetActive(false);
                gameObject.Recycle();
            }
        }
    }
}
