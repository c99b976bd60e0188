/*
 * Spawns enemies at this object's position on a timer until a running count reaches 30. Update
 * adds frame time and every 3 seconds calls CreateEnemy, which starts one of two coroutines. Each
 * coroutine waits 0.3 s before each spawn, then adds the number it spawned to _countEnemy.
 */
using System.Collections;
using UnityEngine;

public class ISpawnEnemyMap2 : MonoBehaviour
{

    public GameObject EnemyPrefab;
    public GameObject EnemyPrefab2;
    private float _countTime;
    private int _countEnemy;

    /// <summary>
    /// Only the count is reset on enable, so a partly filled _countTime carries over.
    /// </summary>
    public void OnEnable()
    {
        _countEnemy = 0;
    }



    void Update()
    {
        // The limit is checked before a batch starts, and the coroutines add their batch later, so
        // the count can pass 30: at 29, a batch of four gives 33.
        if (_countEnemy < 30)
        {
            _countTime += Time.deltaTime;
            if(_countTime >= 3f)
            {
                _countTime = 0;
                CreateEnemy();
            }
        }
        
    }

    private void CreateEnemy()
    {
        // The integer Random.Range excludes 100, so values 0–30 (31 of 100) pick CreateEnemy1 and
        // the other 69 pick CreateEnemy2.
        if(Random.Range(0, 100) <= 30)
        {
            StartCoroutine(CreateEnemy1());
        }
        else
        {
            StartCoroutine(CreateEnemy2());
        }
    }

    IEnumerator CreateEnemy1()
    {
        var random = Random.Range(0, 100);
        
        // Of the 100 outcomes, 51 spawn one EnemyPrefab, 5 spawn EnemyDoMap2Nhay, 5 spawn
        // EnemyDoMap2Run and 39 spawn two EnemyPrefab.
        if(random <= 50)
        {
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab.Spawn(transform.position);
            _countEnemy++;
        }
        else if(random <= 55)
        {
            yield return new WaitForSeconds(0.3f);
            IGameController.Instance.EnemyDoMap2Nhay.Spawn(transform.position);
            _countEnemy++;
        }
        else if(random <= 60)
        {
            yield return new WaitForSeconds(0.3f);
            IGameController.Instance.EnemyDoMap2Run.Spawn(transform.position);
            _countEnemy++;
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab.Spawn(transform.position);
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab.Spawn(transform.position);
            _countEnemy += 2;
        }

       
    }
    IEnumerator CreateEnemy2()
    {
        var random = Random.Range(0, 100);

        // Of the 100 outcomes, 31 spawn one EnemyPrefab2, 20 spawn four and 49 spawn two.
        if (random <= 30)
        {
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab2.Spawn(transform.position);
            _countEnemy++;
        }
        else if (random <= 50)
        {
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab2.Spawn(transform.position);
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab2.Spawn(transform.position);
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab2.Spawn(transform.position);
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab2.Spawn(transform.position);
            _countEnemy += 4;
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab2.Spawn(transform.position);
            yield return new WaitForSeconds(0.3f);
            EnemyPrefab2.Spawn(transform.position);
            _countEnemy += 2;
        }


    }
    
}
