/*
 * Controls a turret that pops up by scaling its height from 0 to 1 when the player is within half
 * a screen width, then fires bursts of three shots every 2.2 seconds. Update uses the same signed
 * offset along x, or y on level 3, as a one-way switch from hidden to active to closing; closing
 * shrinks it back to zero height and deactivates it. CreateBullet fires only when the player is
 * up-left or to the left, snapping the aim to one of three directions.
 */
using System.Collections.Generic; using System.Collections;
using UnityEngine;using DG.Tweening; 

public class Gun2 : IEnemyBasic
{
    
    private float Angle;
    private Vector2 Direct;
    private float CountTimeAttack;
    bool isClose,isActive;
    public override void OnEnable()
    {
       
        // Starts collapsed to zero height so the DOScaleY tween in Update can grow it into view.
        transform.localScale = new Vector3(1, 0, 1);
        isClose = false;
        isActive = false;
        base.OnEnable();
    }

    public override void Update()
    {
        if (isClose || IPlayerController.Instance == null) { return; }
        float playerDistance = IGameController.Instance.level==3? IPlayerController.Instance.transform.position.y - transform.position.y: IPlayerController.Instance.transform.position.x - transform.position.x;
        // The closing threshold is one unit tighter than the opening one, so shrinking starts a
        // unit before the player is half a screen past it.
        if (playerDistance >= Camera.main.orthographicSize * Camera.main.aspect - 1)
        {
            // isClose is set at once, so this tween starts only once and Update returns early
            // while it plays.
            transform.DOScaleY(0, 0.5f).OnComplete(() => { gameObject.SetActive(false); });
            isClose = true;
        }
        else if (Mathf.Abs(playerDistance) <= Camera.main.orthographicSize * Camera.main.aspect && !isActive)
        {
            transform.DOScaleY(1, 0.5f);
            isActive = true;
        }
        else if (isActive)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 2.2f)
            {
                CountTimeAttack = 0;
                StartCoroutine(Attack());
            }
        }
    }

    IEnumerator Attack()
    {
        // Shots start 0.2 seconds apart, and each has its own 0.2-second windup inside
        // CreateBullet.
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(CreateBullet());
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(CreateBullet());
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(CreateBullet());
    }
   IEnumerator CreateBullet()
    {
        Direct = IPlayerController.Instance.transform.position - this.transform.position;
        Angle = Mathf.Atan2(Direct.y, Direct.x) * Mathf.Rad2Deg;
        // Only the sectors (105, 160] and beyond ±160 fire; with the player straight to the right
        // at 0 degrees no branch matches and no bullet is made.
        if (Angle > 105 && Angle <= 135)
        {
            EnemyAni.Play("Gun2_2");
            Angle = 120;
            yield return new WaitForSeconds(0.2f);
            IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>().InitBullet((Vector2)transform.position + Vector2.up / 2, Angle);
        }
        else if (Angle > 135 && Angle <= 160)
        {
            EnemyAni.Play("Gun2_1");
            Angle = 150;
            yield return new WaitForSeconds(0.2f);
            IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>().InitBullet((Vector2)transform.position + Vector2.up / 2, Angle);
        }
        else if (Angle > 160 || Angle <= -160)
        {
            EnemyAni.Play("Gun2");
            Angle = -180;
            yield return new WaitForSeconds(0.2f);
            IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>().InitBullet((Vector2)transform.position + Vector2.up / 2, Angle);
        }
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
}
