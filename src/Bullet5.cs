/*
 * Fires a five-way spread. Each init path spawns four BulletPrefab copies from the same position
 * at angles offset from the centre, then aims this bullet itself along the centre angle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bullet5 : BulletMove
{
    public GameObject BulletPrefab;
    public override void InitBullet(Vector2 position, float angle)
    {
        // The spread here is ±8 and ±16 degrees. Each copy is set up through InitBullet2, so it
        // moves at the copy's own Speed.
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBullet2(position, angle-8);
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBullet2(position, angle - 16);
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBullet2(position, angle +8);
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBullet2(position, angle + 16);
        base.InitBullet(position, angle);
    }
    public override void InitMap2(Vector2 position, float angle)
    {
        // This path uses a narrower spread of ±4 and ±6 degrees. The copies get the fixed 2.5
        // speed of InitBulletMap2, while this bullet moves at 2.8.
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBulletMap2(position, angle - 4);
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBulletMap2(position, angle - 6);
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBulletMap2(position, angle + 4);
        BulletPrefab.Spawn().GetComponent<BulletMove>().InitBulletMap2(position, angle + 6);
        tocdodan = 2.8f;
        transform.eulerAngles = new Vector3(0, 0, angle);
        angle *= Mathf.Deg2Rad;
        transform.position = position;
        Direct = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * tocdodan;
    }
}
