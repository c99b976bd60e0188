/*
 * Makes a stationary enemy that, while the player is within 5 units, cycles between an Attack and
 * an Idle animation; CreateBullet fires a bullet straight at the player at its exact, unsnapped
 * angle.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;

public class HoaNhadanMap8 : IEnemyBasic
{
    public float Angle;
    public Vector2 Direct;
    public float CountTimeAttack;
    private float TimeAttack;

    public override void Start()
    {
        base.Start();
        // The integer overload of Random.Range excludes its upper bound, so this always yields 2.
        TimeAttack = Random.Range(2, 3);
    }


    public override void Update()
    {
        if (Vector3.Distance(transform.position, IPlayerController.Instance.transform.position) <= 5f)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= TimeAttack)
            {
                CountTimeAttack = 0;
                EnemyAni.Play("Attack");
            }
            else if (CountTimeAttack >=1f)
            {
                // Between 1 second and TimeAttack, Idle is replayed every frame.
                EnemyAni.Play("Idle");
            }
        }
        base.Update();
    }

    void CallAngle()
    {
        Direct = IPlayerController.Instance.transform.position - transform.position;
        Angle = Mathf.Atan2(Direct.y, Direct.x) * Mathf.Rad2Deg;
    }

    void CreateBullet()
    {
        CallAngle();
        IGameController.Instance.buletHoaNhaDan.Spawn().GetComponent<BulletMove>().InitBullet(transform.position, Angle);
    }
}
