/*
 * Controls an enemy that, while the player is within 7 units along x (or y on level 3), fires a
 * burst of three aimed bullets every 3 seconds. Each shot calls CallAngle to turn toward the
 * player and play an up, down or side pose, then CreateBullet picks a muzzle point from
 * AttackPositions by the same angle.
 */
using System.Collections; 
using System.Collections.Generic; 
using UnityEngine;

public class IEnemy1Attack : IEnemyBasic
{
    /// <summary>
    /// Needs at least three points: 0 for upward shots, 1 for sideways, 2 for downward; their x is
    /// made positive when the player is to the right.
    /// </summary>
    public List<Transform> AttackPositions;
    public float Angle;
    public Vector2 Direct;
    public float CountTimeAttack;

    public override void Update()
    {
        float playerDistance = IGameController.Instance.level==3? Mathf.Abs(transform.position.y - IPlayerController.Instance.transform.position.y): Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x);
        if (playerDistance <= 7f)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 3)
            {
                CountTimeAttack = 0;
                StartCoroutine(Attack());
            }
        }
        base.Update();
    }

    IEnumerator Attack()
    {

        StartCoroutine(CreateBullet());
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(CreateBullet());
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(CreateBullet());
       
       
        // The sound plays right after the third shot is started, before that bullet is fired.
        SoundManagerController.Instance.PlaySound( SoundManagerController.Instance.weightedListEnemyDie.RandomElement(), 1f);
    }

    public bool IsFacingRight = true;

    void CallAngle()
    {
        // flipX becomes true when the player is to the right or at the same x; IsFacingRight
        // avoids rewriting it each call.
        if (transform.position.x > IPlayerController.Instance.transform.position.x)
        {
           
            if (IsFacingRight)
            {
                IsFacingRight = false;
                sprite.flipX = false;
            }
        }
        else
        {
            if (!IsFacingRight)
            {
                IsFacingRight = true;
                sprite.flipX = true;
            }
        }
        Direct = IPlayerController.Instance.transform.position - transform.position;
        Angle = Mathf.Atan2(Direct.y, Direct.x) * Mathf.Rad2Deg;
        if (Angle < 150 && Angle > 30)
        {

            // The -1, 0 arguments restart the pose from its first frame on every shot.
            EnemyAni.Play("2", -1, 0);
        }
        else if (Angle > -150 && Angle < -30)
        {
            EnemyAni.Play("3", -1, 0);
        }

        else
        {
            EnemyAni.Play("1",-1,0);
        }

    }

    IEnumerator CreateBullet()
    {
        CallAngle();
        // This 0.25-second windup is shorter than the 0.3-second gap in Attack, so Angle still
        // holds this shot's value when the bullet is made.
        yield return new WaitForSeconds(0.25f);
        BulletMove tb = IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>();
        if (Angle > 30 && Angle <= 90)
        {
            // With the player up and to the right at 60 degrees, point 0 is used with its x forced
            // positive, moving the muzzle to the right-hand side.
            Vector3 pos = AttackPositions[0].localPosition;
            pos.x = Mathf.Abs(pos.x);
            tb.InitBullet(pos +transform.position , Angle);
        }
        else if (Angle > 90 && Angle <= 150)
        {
            Vector3 pos = AttackPositions[0].localPosition;
            tb.InitBullet(pos + transform.position, Angle);
        }
        else if (Angle >  -150 && Angle <= -90)
        {
            Vector3 pos = AttackPositions[2].localPosition;
            tb.InitBullet(pos + transform.position, Angle);
        }
        else if (Angle > -90 && Angle <= -30)
        {
            Vector3 pos = AttackPositions[2].localPosition;
            pos.x = Mathf.Abs(pos.x);
            tb.InitBullet(pos + transform.position, Angle);
        }
        else if (Angle > -30 && Angle <= 30)
        {
            Vector3 pos = AttackPositions[1].localPosition;
            pos.x = Mathf.Abs(pos.x);
            tb.InitBullet(pos + transform.position, Angle);
        }
        else
        {
            Vector3 pos = AttackPositions[1].localPosition;
            tb.InitBullet(pos + transform.position, Angle);
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // There is no tag check here: any trigger contact while HP is already 0 shows the death
        // effect, and the base handler still runs after it.
        if (HpEnemy <= 0)
        {
            IGameController.Instance.EffectEnemy2Die.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(1, 4);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.weightedListEnemyDie.RandomElement(), 1f);
            gameObject.SetActive(false);
        }
        base.OnTriggerEnter2D(other);
    }

 
}
