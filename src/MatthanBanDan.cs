/*
 * Fires one bullet at the player every 2.2 seconds, taken from the game controller's bullet pool.
 */
using UnityEngine;

public class MatthanBanDan : IEnemyBasic
{
    float CountTimeAttack;
    public override void Update()
    {
        CountTimeAttack += Time.deltaTime;
        if(CountTimeAttack >= 2.2f)
        {
            CountTimeAttack = 0;
            Attack();
        }
    }
    void Attack()
    {
        // Angle in degrees from this object to the player; the bullet spawns a quarter unit above
        // this object.
        float angle = Mathf.Atan2(IPlayerController.Instance.transform.position.y - this.transform.position.y, IPlayerController.Instance.transform.position.x - this.transform.position.x) * Mathf.Rad2Deg;
        var bullet = IGameController.Instance.Bullet.Spawn().GetComponent<BulletMove>();
        bullet.InitBulletMap2(this.transform.position + Vector3.up/4, angle);
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
       
    }
}
