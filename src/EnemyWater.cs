/*
 * Waits until the player is within 7 units (vertically on level 3, horizontally otherwise), then
 * attacks every 5 seconds. Attack swaps to the attack sprite and enables the collider. It launches
 * a projectile that rises 3 units over 1 s and then bursts into an effect and three Boss1Bullet
 * shots. After the wait it restores the idle sprite and disables the collider. OnEnable resets
 * both, so a reused enemy starts idle and cannot be hit until it attacks.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class EnemyWater : IEnemyBasic
{
    /// <summary>
    /// Index 0 is the idle sprite and index 1 the attack sprite, so at least two entries are
    /// required.
    /// </summary>
    public Sprite[] Sprites;
    private SpriteRenderer _spriteRenderer;
    public CircleCollider2D Collider2D;
    public float CountTimeAttack;

    public override void OnEnable()
    {
        base.OnEnable();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRenderer.sprite = Sprites[0];
        Collider2D = GetComponent<CircleCollider2D>();
        Collider2D.enabled = false;
    }

    public override void Update()
    {
        if ((IGameController.Instance.level == 3
                ? Mathf.Abs(transform.position.y - IPlayerController.Instance.transform.position.y)
                : Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x)) <= 7f)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 5f)
            {
                CountTimeAttack = 0f;
                StartCoroutine(Attack());
            }
        }
    }

    private IEnumerator Attack()
    {
        _spriteRenderer.sprite = Sprites[1];
        // The collider stays on for the whole attack window, 0.5 + 2 = 2.5 s, which is when the
        // enemy can be hit.
        Collider2D.enabled = true;
        yield return new WaitForSeconds(0.5f);
        GameObject gameObj = IGameController.Instance.BuletEnemyWater.Spawn(transform.position + Vector3.up);
        // The tween runs on its own, so the coroutine's 2 s wait and this 1 s rise overlap rather
        // than add up.
        gameObj.transform.DOMoveY(gameObj.transform.position.y + 3f, 1f).OnComplete(delegate
        {
            gameObj.Recycle();
            IGameController.Instance.EffectNoCau.Spawn(gameObj.transform.position);
            // The three shots fan out left, straight up and right, with x velocities of -3.2, 0
            // and 3.2 and each rising at 1.
            IGameController.Instance.Boss1Bullet.Spawn(gameObj.transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(-3.2f, 1f);
            IGameController.Instance.Boss1Bullet.Spawn(gameObj.transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 1f);
            IGameController.Instance.Boss1Bullet.Spawn(gameObj.transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(3.2f, 1f);
        });
        yield return new WaitForSeconds(2f);
        _spriteRenderer.sprite = Sprites[0];
        Collider2D.enabled = false;
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        // HpEnemy is read after base handling of this trigger, so the death check sees the value
        // as it stands once the contact is processed.
        if (HpEnemy <= 0)
        {
            IGameController.Instance.EnemyDieEffect.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(1f, 4f);
            gameObject.SetActive(false);
        }
    }
}
