/*
 * Runs the base hit handling, then on a hit that leaves HpEnemy at or below zero spawns
 * EffectNoCau half a unit below itself and deactivates. Kills while the shared sinhboss is under 3
 * only raise it, and later kills spawn BossTronMap2, so counting from 0 the fourth kill brings it.
 */
using UnityEngine;

public class Lightboss : IEnemyBasic
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0) // nếu sinh mạng = 0
            {
                
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0f, -0.5f, 0f));
                if (IGameController.Instance.sinhboss < 3)
                {
                    IGameController.Instance.sinhboss++;
                }
                else
                {
                    IGameController.Instance.BossTronMap2.Spawn();
                }
                gameObject.SetActive(false);
            }
        }
    }
}
