/*
 * Every RepeatTime seconds while the shared _spawnenemy flag is true, places EnemyPrefab just past
 * the camera's right edge. Once the flag is cleared, each spawner deactivates itself.
 */
using UnityEngine;

public class ISpawnEnemy2 : MonoBehaviour
{
    public GameObject EnemyPrefab;
    public float RepeatTime=1;
    public float CountTime;
    /// <summary>
    /// Static and shared by every spawner; any spawner enabling sets it true for all.
    /// </summary>
    public static bool _spawnenemy;
    private void OnEnable()
    {
        _spawnenemy = true;
    }
    private void Update()
    {
        if (!_spawnenemy)
        {
            gameObject.SetActive(false);
            return;
        }
        CountTime += Time.deltaTime;
        if (CountTime >= RepeatTime)
        {
            CountTime = 0;
            CreateEnemy();
        }
    }

    private void CreateEnemy()
    {
        CreateEnemyMap1();
    }
    private void CreateEnemyMap1()
    {
        Vector3 posCamera = Camera.main.transform.position;
        // x is 2 to 3 units beyond the right view edge, y is random within the visible height, and
        // z is 0.
        EnemyPrefab.Spawn(new Vector3(posCamera.x + Camera.main.orthographicSize * Camera.main.aspect
            + Random.Range(2f, 3f) , posCamera.y 
            + Random.Range(-Camera.main.orthographicSize, Camera.main.orthographicSize),0));
    }

}
