/*
 * Appears after a delay, steps one unit toward the center, fires two aimed shots and then walks
 * off. OnEnable hides it at zero scale and starts Xuly. Xuly waits Time seconds, shows it, and
 * runs it one unit toward x = 0 over 1 s before playing the Attack animation. CreateBullet waits 3
 * s, fires two bullets 1 s apart, waits 1 s, then runs 5 units further over 6 s and deactivates.
 * OnDisable puts it back at the position recorded in Start and kills its tweens, so each enable
 * starts from the same place.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class enemyState4 : IEnemyBasic
{
    private Vector3 post;
    public string Run;
    public string Attack;
    /// <summary>
    /// Delay in seconds before the enemy appears; inside this class the name hides
    /// UnityEngine.Time.
    /// </summary>
    public float Time;

    public override void OnEnable()
    {
        // Zero scale keeps the enemy invisible during the delay in Xuly.
        transform.localScale = Vector3.zero;
        base.OnEnable();
        StartCoroutine(Xuly());
    }

    public override void Start()
    {
        // Start runs only once, so post keeps the first position and is reused on every disable.
        post = transform.position;
    }

    private IEnumerator Xuly()
    {
        yield return new WaitForSeconds(Time);
        EnemyAni.Play(Run);
        transform.localScale = Vector3.one;
        // At exactly x = 0 neither branch runs, so there is no move or flip, but the attack still
        // starts.
        if (transform.position.x > 0)
        {
            transform.DOLocalMoveX(transform.position.x - 1f, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                EnemyAni.Play(Attack);
            });
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else if (transform.position.x < 0)
        {
            transform.DOLocalMoveX(transform.position.x + 1f, 1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                EnemyAni.Play(Attack);
            });
            GetComponent<SpriteRenderer>().flipX = true;
        }

        // This starts right after the approach tween begins, not when it completes, so the 3 s
        // wait overlaps the 1 s move.
        EnemyDoAttack();
    }

    private void EnemyDoAttack()
    {
        StartCoroutine(CreateBullet());
    }

    private IEnumerator CreateBullet()
    {
        yield return new WaitForSeconds(3f);
        Vector3 direction = IPlayerController.Instance.transform.position - transform.position;
        float firstAngle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        BulletMove firstBullet = IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>();
        // Each shot is aimed 10 degrees counterclockwise of the player's direction; a player
        // straight left gives 180, so the bullet leaves at 190.
        firstAngle += 10f;
        firstBullet.InitBulletMap2(transform.position, firstAngle);
        yield return new WaitForSeconds(1f);
        // The direction is recomputed, so the second shot follows the player's new position.
        Vector3 secondDirection = IPlayerController.Instance.transform.position - transform.position;
        float angle = Mathf.Atan2(secondDirection.y, secondDirection.x) * Mathf.Rad2Deg;
        BulletMove secondBullet = IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>();
        angle += 10f;
        secondBullet.InitBulletMap2(transform.position, angle);
        yield return new WaitForSeconds(1f);
        EnemyAni.Play(Run);
        if (transform.position.x > 0)
        {
            transform.DOLocalMoveX(transform.position.x - 5f, 6f).SetEase(Ease.Linear).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        else if (transform.position.x < 0)
        {
            transform.DOLocalMoveX(transform.position.x + 5f, 6f).SetEase(Ease.Linear).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }

    private void OnDisable()
    {
        transform.position = post;
        // Killing tweens here keeps a pending OnComplete from firing after the object has been
        // reset.
        transform.DOKill();
    }
}
