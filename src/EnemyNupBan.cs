/*
 * Stands still and shoots at the player whenever the player is within 8 units horizontally. Update
 * runs the shot timer, Attack waits and plays a sound, and CreateBullet turns the sprite toward
 * the player and spawns a bullet at the stored Angle. A trigger while HpEnemy is at or below zero
 * spawns a death effect and deactivates the enemy.
 */
using System.Collections;
using UnityEngine;

public class EnemyNupBan : IEnemyBasic
{
    /// <summary>
    /// Shot direction in degrees passed to InitBullet: 180 when the player is to the left, 0 when
    /// to the right; it only changes when the facing flips, so it carries over between shots.
    /// </summary>
    private float Angle;
    public float CountTimeAttack;
    public bool IsFacingRight = true;

    public override void Update()
    {
        if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 8f)
        {
            // The timer only advances while in range and pauses rather than resets outside it; a
            // full cycle fires 2 + 0.3 + 0.25 = 2.55 s after the count starts.
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 2f)
            {
                CountTimeAttack = 0f;
                StartCoroutine(Attack());
            }
        }

        base.Update();
    }

    private IEnumerator Attack()
    {
        yield return new WaitForSeconds(0.3f);
        SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.weightedListEnemyDie.RandomElement(), 1f);
        StartCoroutine(CreateBullet());
    }

    private IEnumerator CreateBullet()
    {
        if (transform.position.x > IPlayerController.Instance.transform.position.x)
        {
            if (IsFacingRight)
            {
                IsFacingRight = false;
                sprite.flipX = false;
                Angle = 180f;
            }
        }
        else if (!IsFacingRight)
        {
            IsFacingRight = true;
            sprite.flipX = true;
            Angle = 0f;
        }

        EnemyAni.Play("StatusDungBan");
        yield return new WaitForSeconds(0.25f);
        // Vector3.up / 2.5 puts the muzzle 0.4 units above the enemy's position.
        IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>()
            .InitBullet(Vector3.up / 2.5f + transform.position, Angle);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (HpEnemy <= 0)
        {
            IGameController.Instance.EffectEnemy2Die.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(1f, 4f);
            gameObject.SetActive(false);
        }
    }
}
