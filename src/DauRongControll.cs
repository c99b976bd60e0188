/*
 * A dragon-head enemy that plays Attack while the player is within 8 units horizontally and its
 * timer is at 2 s or more, otherwise Idle; the timer restarts once it reaches 3 s. Its wall
 * TuongChan is shown on enable. When HpEnemy is at zero or below on a trigger hit, the wall is
 * hidden with three explosions and a sound, and the head is deactivated.
 */
using UnityEngine;

public class DauRongControll : IEnemyBasic
{
    float CountTimeAtk;
    public GameObject TuongChan;
    public override void OnEnable()
    {
        base.OnEnable();

        TuongChan.SetActive(true);
    }
    public override void Update()
    {
        CountTimeAtk += Time.deltaTime;
        if ((Mathf.Abs(this.transform.position.x - IPlayerController.Instance.transform.position.x) <= 8) && CountTimeAtk >= 2)
        {
            if (CountTimeAtk >= 3)
            {
                CountTimeAtk = 0;
            }
            EnemyAni.Play("Attack");
        }
        else
        {
            EnemyAni.Play("Idle");
        }

    }

    private void SinhDan()
    {

        // Spawns a dragon bullet 3 units below and 2 units left of the head, then calls its Init2.
        IGameController.Instance.buletDragon.Spawn(this.transform.position + Vector3.down * 3 + Vector3.left * 2).GetComponent<BuletBoss2>().Init2();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // HpEnemy is checked before base.OnTriggerEnter2D runs, so the check sees the value from
        // before this hit's base handling.
        if (HpEnemy <= 0)
        {
            TuongChan.SetActive(false);
            IGameController.Instance.EffectNoCau.Spawn(TuongChan.transform.position);
            IGameController.Instance.EffectNoCau.Spawn(TuongChan.transform.position+Vector3.up);
            IGameController.Instance.EffectNoCau.Spawn(TuongChan.transform.position+Vector3.down);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            this.gameObject.SetActive(false);
        }
        base.OnTriggerEnter2D(other);
    }
}
