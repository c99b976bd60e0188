/*
 * A projectile that moves each frame by Direct times half the frame time. It recycles itself once
 * it leaves the main camera's orthographic view, or when a player bullet brings HpEnemy to zero or
 * below. Init or Init2 must set Direct after spawning; otherwise the bullet keeps the Direct it
 * had before.
 */
using UnityEngine;

public class BuletBoss2 : IEnemyBasic
{
    Vector3 Direct;
    /// <summary>
    /// Also rotates the sprite to the angle. Length 4 with the 0.5 factor in Update gives 2 units
    /// per second.
    /// </summary>
    public void Init(float angle)
    {
        transform.eulerAngles = new Vector3(0, 0, angle);
        angle *= Mathf.Deg2Rad;
        Direct = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 4;
    }
    public void Init2()
    {
        Vector3 Vitri = transform.position;
        if(IPlayerController.Instance != null)
        {
            // Direct is the full offset, so speed grows with distance. A player 6 units away gives
            // 3 units per second, and the bullet reaches the player's position at spawn time after
            // 2 seconds, whatever the distance.
            Direct = IPlayerController.Instance.transform.position - Vitri;
        }
        else
        {
            // With no player, the bullet heads for the world origin instead.
            Direct = Vector3.zero - Vitri;
        }
    }

    public override void Update()
    {

        transform.position += Direct * Time.deltaTime * 0.5f;
        // The view's half-height is orthographicSize and its half-width is orthographicSize times
        // aspect, so crossing any of the four edges recycles the bullet.
        if (this.transform.position.y > Camera.main.transform.position.y + Camera.main.orthographicSize)
        {
            gameObject.Recycle();
        }
        else if (this.transform.position.x > Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
        }
        else if (this.transform.position.x < Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
        }
        else if (this.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
        {
            gameObject.Recycle();
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0, -0.5f, 0));
                gameObject.Recycle();
            }
        }
    }
}
