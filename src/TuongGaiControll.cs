/*
 * A ground enemy that idles until the player is within two units horizontally, then plays its
 * attack animation on every frame it stays in range. On any trigger contact while its HP is
 * already at or below zero, it spawns two explosions with sounds and disables itself.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;

public class TuongGaiControll : IEnemyBasic
{
    public override void OnEnable()
    {
        base.OnEnable();
        EnemyAni.Play("Idle");
    }

    public override void Update()
    {
        if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 2)
        {
            EnemyAni.Play("Attack");
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        // Unlike the other trigger handlers here, no tag filter applies, so any collider can set
        // off this check.
        if(HpEnemy <= 0)
        {
            IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up * 2);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            gameObject.SetActive(false);
        }
        base.OnTriggerEnter2D(other);
    }
}
