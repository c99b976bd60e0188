/*
 * An enemy tank that, each time it is enabled, plays its entry animation and slides at constant
 * speed over seven seconds toward one unit left of the camera's x. When it arrives, it switches to
 * its attack animation and fires a bullet every 0.8 seconds. Hits from the five player bullet tags
 * check for death before the base trigger handling runs.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankSt5 : IEnemyBasic
{
    public override void OnEnable()
    {
        base.OnEnable();
        EnemyAni.Play("TankSt5");
        StopCoroutine("BanDan");
        // The target x is read once, when the tank is enabled, so later camera movement does not
        // change where the tank stops.
        transform.DOMoveX(Camera.main.transform.position.x - 1, 7).SetEase(Ease.Linear).OnComplete(delegate
        {
            EnemyAni.Play("Attack");
            StartCoroutine(BanDan());
        });
    }

    IEnumerator BanDan()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.8f);
            // Each shot spawns 1.2 units left of and 0.6 units above the tank's current position.
            IGameController.Instance.BuletDo.Spawn().GetComponent<BulletMove>().InitBullet(transform.position + new Vector3(-1.2f, 0.6f), -150);
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "danThuong" || other.tag == "danM"||other.tag =="danS" || other.tag == "danL" || other.tag =="danF")
        {
            // HpEnemy is read before base.OnTriggerEnter2D runs, so this death check sees the
            // value from before the base handler deals with this hit.
            if(HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up/2);
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie,0.5f);
                IGameController.Instance.CameraPause = false;
                StopCoroutine("BanDan");
                gameObject.Recycle();
            }
        }
        base.OnTriggerEnter2D(other);
    }

    // The approach tween runs on while the tank is off; a tank reused from the pool starts a new one.
    private void OnDisable()
    {
        transform.DOKill();
    }
}
