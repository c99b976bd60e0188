/*
 * A gun enemy that, while the player is within 7 units (vertically on level 3, horizontally
 * otherwise), fires every 2 seconds. BanDan replays the "Ban" animation and, after 0.15 s, spawns
 * a BuletDo bullet heading at 180 degrees from an offset muzzle point. A bullet hit with HpEnemy
 * at or below zero spawns an effect, plays a sound and deactivates the enemy.
 */
using System.Collections;
using UnityEngine;

public class enemyPhaoSt5 : IEnemyBasic
{
    public float CountTimeAttack;

    public override void Update()
    {
        if ((IGameController.Instance.level == 3
                ? Mathf.Abs(transform.position.y - IPlayerController.Instance.transform.position.y)
                : Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x)) <= 7f)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 2f)
            {
                CountTimeAttack = 0f;
                StartCoroutine(BanDan());
            }
        }

        base.Update();
    }

    private IEnumerator BanDan()
    {
        // Layer -1 with normalized time 0 restarts the clip from its first frame even if it is
        // already playing.
        EnemyAni.Play("Ban", -1, 0f);
        yield return new WaitForSeconds(0.15f);
        IGameController.Instance.BuletDo.Spawn().GetComponent<BulletMove>()
            .InitBullet(transform.position + new Vector3(-0.5f, 0.9f, 0f), 180f);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if ((other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" ||
             other.tag == "danF") && HpEnemy <= 0)
        {
            IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up / 2f);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            gameObject.SetActive(false);
        }

        // Base handling runs for every trigger, including the one that just deactivated the enemy.
        base.OnTriggerEnter2D(other);
    }
}
