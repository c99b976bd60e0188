/*
 * Drives a fixed turret that stays shut until the player comes within half a screen width, then
 * opens and fires one aimed bullet every `time` seconds. Update measures the player's signed
 * offset along x, or along y on level 3, and moves the turret one way from closed, to open and
 * firing, to shut for good once the player is more than half a screen ahead. Each shot goes
 * through CreateBullet, which calls CallAngle to pick a facing animation and snap the aim to that
 * sector before spawning the bullet.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
public class Gun1 : IEnemyBasic
{
    public List<Transform> AttackPositions;
    public Sprite[] Sprites;
    /// <summary>
    /// Seconds between shots while active, compared against CountTimeAttack in Update.
    /// </summary>
    public float time;
    private float CountTimeAttack;
    private float Angle;
    private Vector2 Direct;

    private bool isActive;
    private bool isClose;

    public override void OnEnable()
    {
        isActive = false;
        isClose = false;
        EnemyAni.Play("Gun1_Close");
        base.OnEnable();
    }

   
    public override void Update()
    {
        // isClose is cleared only in OnEnable, so a shut turret stays idle until it is enabled
        // again.
        if (isClose || IPlayerController.Instance == null) { return; }
        // orthographicSize * aspect is half the visible width in world units; with size 5 and
        // aspect 16/9 that is about 8.89, so the turret opens when the player is within 8.89 units
        // and shuts once the player is more than 8.89 units past it in the positive direction.
        float playerDistance = IGameController.Instance.level == 3 ? IPlayerController.Instance.transform.position.y - transform.position.y : IPlayerController.Instance.transform.position.x - transform.position.x;
        if (playerDistance > Camera.main.orthographicSize * Camera.main.aspect)
        {
            EnemyAni.Play("Gun1_Close");
            isClose = true;
        }
        else if (Mathf.Abs(playerDistance) <= Camera.main.orthographicSize * Camera.main.aspect && !isActive)
        {
            EnemyAni.Play("Gun1_Open");
            isActive = true;
        }
        else if (isActive)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= time)
            {
                CountTimeAttack = 0;
                StartCoroutine(CreateBullet());
            }
        }
        base.Update();
    }

 
    void CallAngle()
    {
        Direct = IPlayerController.Instance.transform.position - transform.position;
        // Atan2 gives degrees in (-180, 180]; each branch picks the sprite for its sector and
        // snaps Angle, so a player up and to the right at 45 degrees plays Gun1_5 and is fired at
        // along 30 degrees.
        Angle = Mathf.Atan2(Direct.y, Direct.x) * Mathf.Rad2Deg;
        if (Angle > -15 && Angle <= 15)
        {
            EnemyAni.Play("Gun1_6");
            Angle = 0;
        }
        else if (Angle > 15 && Angle <= 45)
        {
            EnemyAni.Play("Gun1_5");
            Angle = 30;
        }
        else if (Angle > 45 && Angle <= 75)
        {
            EnemyAni.Play("Gun1_4");
            Angle = 60;
        }
        else if (Angle > 75 && Angle <= 105)
        {
            EnemyAni.Play("Gun1_3");
            Angle = 90;
        }
        else if (Angle > 105 && Angle <= 135)
        {
            EnemyAni.Play("Gun1_2");
            Angle = 115;
        }
        else if (Angle > 135 && Angle <= 160)
        {
            EnemyAni.Play("Gun1_1");
            Angle = 145;
        }
        else if (Angle > 160 || Angle <= -160)
        {
            EnemyAni.Play("Gun1_0");
            Angle = -180;
        }
        else if (Angle > -45 && Angle <= -15)
        {
            EnemyAni.Play("Gun1_7");
            Angle = -30;
        }
        else if (Angle > -75 && Angle <= -45)
        {
            EnemyAni.Play("Gun1_8");
            Angle = -60;
        }
        else if (Angle > -105 && Angle <= -75)
        {
            EnemyAni.Play("Gun1_9");
            Angle = -90;
        }
        else if (Angle > -135 && Angle <= -105)
        {
            EnemyAni.Play("Gun1_10");
            Angle = -110;
        }
        else if (Angle > -160 && Angle <= -135)
        {
            // This sector keeps the unsnapped angle from Atan2.
            EnemyAni.Play("Gun1_11");
        }
    }

    IEnumerator CreateBullet()
    {
        CallAngle();
        // The bullet leaves 0.2 seconds after the facing animation starts and uses the Angle that
        // CallAngle stored.
        yield return new WaitForSeconds(0.2f);
       
        // Vector2.up / 2.1f lifts the spawn point about 0.48 units above the turret's pivot.
        IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>().InitBullet((Vector2)transform.position + Vector2.up / 2.1f, Angle);

    }
    
    public override void OnTriggerEnter2D(Collider2D other)


    {
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {

            // This check runs before the base handler, so it sees the HP from before this hit; the
            // base call below still runs afterwards.
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position);
                gameObject.SetActive(false);
            }
        }
        base.OnTriggerEnter2D(other);
    }
}
