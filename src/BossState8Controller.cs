/*
 * On any trigger once HpEnemy is zero or below, it hides TimObj, spawns four blasts at the corners
 * of a one-unit square, plays EnemyDie at half volume and deactivates itself. The base handler
 * still runs afterwards.
 */
using UnityEngine;

public class BossState8Controller : IEnemyBasic
{
    public GameObject TimObj;
    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (HpEnemy <= 0)
        {
            TimObj.SetActive(false);
            IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.right);
            IGameController.Instance.EffectNoCau.Spawn(transform.position);
            IGameController.Instance.EffectNoCau.Spawn(transform.position +  Vector3.right + Vector3.down);
            IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.down);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            this.gameObject.SetActive(false);
        }
        base.OnTriggerEnter2D(other);
    }
}
