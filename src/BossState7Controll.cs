/*
 * A stationary enemy with two guns and an animated CuaMap7. A timer runs only while the player is
 * within 6 units on x. At 8 seconds the timer resets, Attack plays and 1 to 3 EnemyPrefab spawn.
 * Once the timer reaches 3 seconds, Idle plays again, so Attack shows for the first 3 seconds of
 * each cycle. On death it spawns blasts at itself and at any gun still active, then deactivates
 * the guns and itself.
 */
using System.Collections;
using UnityEngine;

public class BossState7Controll : IEnemyBasic
{
    public GameObject Gun1, Gun2, EnemyPrefab;
    public Animator CuaMap7;
    public float CountTimeAttack;
    public override void OnEnable()
    {
        base.OnEnable();
        Gun1.SetActive(true);
        Gun2.SetActive(true);
        CuaMap7.Play("Idle");
    }
    public override void Update()
    {
        base.Update();
        if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 6)
        {
            CountTimeAttack += Time.deltaTime;
            // The timer keeps its value while the player is out of range and is not reset on
            // enable, so a cycle resumes where it stopped.
            if (CountTimeAttack >= 8)
            {
                CountTimeAttack = 0;
                CuaMap7.Play("Attack");
                StartCoroutine(CreatEnemy());
            }
            else if (CountTimeAttack >= 3)
            {
                CuaMap7.Play("Idle");
            }
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // HpEnemy is checked before the base handler and for any collider tag, so the death branch
        // acts on the value left by earlier hits.
        if (HpEnemy <= 0)
        {
            
            IGameController.Instance.EffectNoCau.Spawn(this.transform.position);
            if (Gun1.activeInHierarchy)
            {
                IGameController.Instance.EffectNoCau.Spawn(Gun1.transform.position);
            }
            if (Gun2.activeInHierarchy)
            {
                IGameController.Instance.EffectNoCau.Spawn(Gun2.transform.position);
            }
            Gun1.SetActive(false);
            Gun2.SetActive(false);
            gameObject.SetActive(false);
        }

        base.OnTriggerEnter2D(other);
    }

    IEnumerator CreatEnemy()
    {
        // The int overload excludes the upper bound, so 1 to 3 enemies spawn, half a second apart.
        int slg = Random.Range(1, 4);
        for (int i = 1; i <= slg; i++)
        {
            yield return new WaitForSeconds(.5f);
            EnemyPrefab.Spawn(transform.position + Vector3.left / 2 + Vector3.down);
        }
    }
}
