/*
 * While the player is within 5 units on x, counts time and every 4 seconds of that fires a
 * Boss2bullet toward the player from half a unit above itself. The count keeps its value while the
 * player is out of range.
 */
using UnityEngine;

public class BoxBoss7Attk : IEnemyBasic
{
    public bool IsFacingRight = true;
    public float Angle;
    public Vector2 Direct;
    public float CountTimeAttack;
    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void Update()
    {
        if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 5)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 4)
            {
                CountTimeAttack = 0;
                CreateBullet();
            }
        }
        base.Update();
    }
    void CallAngle()
    {
        Direct = IPlayerController.Instance.transform.position - transform.position;
        // The aim angle is in degrees, measured from the +x axis toward the player.
        Angle = Mathf.Atan2(Direct.y, Direct.x) * Mathf.Rad2Deg;
    }
    void CreateBullet()
    {
        CallAngle();
        // Angle is measured from this object's position, not from the spawn point, so the shot
        // runs parallel to the line from the body to the player. With the player straight left,
        // Direct is (-d, 0) and Angle is 180.
        IGameController.Instance.Boss2bullet.Spawn().GetComponent<BulletMove>().InitBullet(Vector3.up / 2 + transform.position, Angle);
    }
}
