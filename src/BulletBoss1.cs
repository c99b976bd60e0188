/*
 * An enemy shot that, on touching LandBottom or Player, recycles itself, spawns an explosion at
 * its position and rotation, and plays the enemy-death sound. Each frame it is also recycled once
 * past the left, right or bottom edge of the camera view. There is no top-edge check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BulletBoss1 : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "LandBottom" || other.tag == "Player")
        {
            gameObject.Recycle();
            IGameController.Instance.EffectNoCau.Spawn(transform.position, transform.rotation);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
        }
    }
    void Update()
    {
        if (transform.position.x > Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
            return;
        }
        if (transform.position.x < Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
            return;
        }
        if (transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
        {
            gameObject.Recycle();
            return;
        }
    }
}
