/*
 * Drives a boss enemy that can fire a three-way spread downward and that ends the fight once a
 * player shot lands while its health is at or below zero. The base class handles each trigger
 * first; this class then checks health and, if it is spent, plays the boss sound, sets the
 * controller's checkwin flag, lays ten blasts, hides the player, passes its parent object to
 * ChuyenCanhMap3 and switches itself off.
 */
using UnityEngine;

public class BanDanBossState3 : IEnemyBasic
{
    public override void OnEnable()
    {
        base.OnEnable();
    }

    private void BanDan()
    {
        // Three shots spawn 1.8 below the centre and are given angles -90, -60 and -120 through
        // Init.
        IGameController.Instance.BuletBossState3.Spawn(this.transform.position + new Vector3(0, -1.8f, 0)).GetComponent<BuletBoss2>().Init(-90f);

        IGameController.Instance.BuletBossState3.Spawn(this.transform.position + new Vector3(0, -1.8f, 0)).GetComponent<BuletBoss2>().Init(-60f);

        IGameController.Instance.BuletBossState3.Spawn(this.transform.position + new Vector3(0, -1.8f, 0)).GetComponent<BuletBoss2>().Init(-120f);
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        // Runs first, so the health check below sees HpEnemy after the base class has handled this
        // same hit.
        base.OnTriggerEnter2D(other);
        // Unlike Boss1Controll, this list of player shot tags leaves out danB.
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if(HpEnemy<= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.checkwin = true;
                // Ten blasts in all: x ±0.2 at y 0, -1, -2 and -3, plus x ±1.2 at y -1.
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, 0, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, 0, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(1.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-1.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -2, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -2, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -3, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -3, 0));
                IGameController.Instance.Player.SetActive(false);
                IGameController.Instance.ChuyenCanhMap3(transform.parent.gameObject);
                // Switched off last, after the parent has been passed on, so it takes no further
                // hits.
                this.gameObject.SetActive(false);
            }    
        }
    }
}
