/*
 * An enemy that shoots at the player and, when killed, sets the win flag and ends play. Every two
 * seconds, while the player stands lower than it, it spawns a BuletBossMap2 bullet aimed at the
 * player. A player bullet hit that leaves HpEnemy at zero or below plays BossNo, sets checkwin,
 * hides the joystick, the player and two children of BossMap2, spawns effects and recycles this
 * object.
 */
using UnityEngine;

public class BossMap2Control : IEnemyBasic
{

    public override void OnEnable()
    {
        base.OnEnable();
        // First shot after 2 seconds, then every 2 seconds. OnDisable cancels it, so a pooled
        // object that is enabled again runs only one timer.
        InvokeRepeating("BanDan", 2, 2);
    }
    void BanDan()
    {
        if (IPlayerController.Instance.transform.position.y<this.transform.position.y)
        {
            IGameController.Instance.BuletBossMap2.Spawn(transform.position).GetComponent<BuletBoss2>().Init2();
        }    
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.checkwin = true;
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0, -0.5f, 0));
                IGameController.Instance.JoyStickControl.SetActive(false);
                IGameController.Instance.Player.SetActive(false);
                IGameController.Instance.BossMap2.transform.GetChild(3).gameObject.SetActive(false);
                IGameController.Instance.BossMap2.transform.GetChild(4).gameObject.SetActive(false);
                IGameController.Instance.HoatCanhMap2.Spawn(IPlayerController.Instance.transform.position);
                gameObject.Recycle();
            }
        }
    }

}
