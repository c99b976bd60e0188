/*
 * Removes the enemy once it passes any edge of the main camera's view. When one of the tagged
 * player shots hits it and HpEnemy is at zero or below after the base hit handling, it spawns an
 * explosion just below itself and recycles.
 */
using DG.Tweening;
using UnityEngine;

public class BuletBossSt5 : IEnemyBasic
{
    public override void Update()
    {
        // Edges are the camera centre plus or minus orthographicSize vertically and
        // orthographicSize times aspect horizontally. For example, size 5 at aspect 1.6 gives a
        // half-width of 8.
        if (this.transform.position.y > Camera.main.transform.position.y + Camera.main.orthographicSize)
        {
            gameObject.Recycle();
            return;
        }
        if (this.transform.position.x > Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
            return;
        }
        if (this.transform.position.x < Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
            return;
        }
        if (this.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
        {
            gameObject.Recycle();
            return;
        }
    }
    

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);

        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            //Boom
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0, -0.5f));

                gameObject.Recycle();
            }
        }
    }
}
