/*
 * An enemy that fires a pair of BuletBossState4 bullets every two seconds: one from vt1, then one
 * from vt2 0.3 seconds later, both aimed at the player by Init2. DoStart and OnCompleteDoTween
 * turn all its CircleCollider2D components off and back on. They use the array that OnEnable
 * caches, so they must not run before the first OnEnable, when it is still null. A fatal
 * player-bullet hit spawns blasts at both muzzles, hides the joystick and player, and recycles
 * this object.
 */
using System.Collections;
using UnityEngine;

public class BossState4Control : IEnemyBasic
{
    float CountTime;
    CircleCollider2D[] _collider2D;
    public Transform vt1, vt2;
    public override void OnEnable()
    {
        _collider2D = GetComponents<CircleCollider2D>();
        base.OnEnable();

    }



    public override void Update()
    {
        // CountTime is not reset in OnEnable, so time left over from an earlier activation carries
        // into the next one.
        CountTime += Time.deltaTime;
        if (CountTime >= 2)
        {
            CountTime = 0;
            // Each call starts a new coroutine. A burst takes 0.3 seconds and bursts start 2
            // seconds apart, so they never overlap.
            StartCoroutine("CreateBulet");
        }
    }

    IEnumerator CreateBulet()
    {
        yield return new WaitForSeconds(0f);
        IGameController.Instance.BuletBossState4.Spawn(vt1.position).GetComponent<BuletBoss2>().Init2();

        yield return new WaitForSeconds(0.3f);
        IGameController.Instance.BuletBossState4.Spawn(vt2.position).GetComponent<BuletBoss2>().Init2();
    }


    public void DoStart()
    {
        for (int i = 0; i < _collider2D.Length; i++)
        {
            _collider2D[i].enabled = false;
        }
    }
    public void OnCompleteDoTween()
    {
        for (int i = 0; i < _collider2D.Length; i++)
        {
            _collider2D[i].enabled = true;
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.EffectNoCau.Spawn(vt1.position);
                IGameController.Instance.EffectNoCau.Spawn(vt2.position);
                IGameController.Instance.JoyStickControl.SetActive(false);
                IGameController.Instance.Player.SetActive(false);
                IGameController.Instance.HoatCanhMap2.Spawn(IPlayerController.Instance.transform.position);
                gameObject.Recycle();
            }
        }
    }
}
