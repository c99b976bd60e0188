/*
 * Base straight-line bullet. An Init method sets rotation, position and the velocity Direct from
 * an angle in degrees, and Update adds Direct times deltaTime each frame, recycling the bullet
 * once it leaves the camera view. On levels 2 and 4, while _manboss_bool is false, it is also
 * recycled above a height cap chosen from the player's state. Subclasses override OnEnable,
 * Update, InitBullet and InitMap2.
 */
using UnityEngine;

public class BulletMove : MonoBehaviour
{
    [HideInInspector]
    public Vector3 Direct;
    public float Speed;
    bool isDown;
    bool isJumping;
    public float tocdodan;
    public virtual void OnEnable()
    {
        // The player's crouch and jump flags are sampled once per enable, so a pooled bullet keeps
        // the cap from when it was fired, not the player's current pose.
        isDown = IPlayerController.Instance._isDown;
        isJumping = IPlayerController.Instance._isJumping;
    }
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
        transform.position += Direct * Time.deltaTime;

        // Support Level 2,4
        if (IGameController.Instance.level == 2 || IGameController.Instance.level == 4)
        {
            if (!IGameController.Instance._manboss_bool)
            {
                // The cap is 0.1 when crouched, 1.1 when jumping and 0.6 otherwise. Crouch takes
                // precedence if both flags were set.
                if (isDown)
                {
                    if (transform.position.y > .1f)
                    {
                        gameObject.Recycle();
                    }
                }
                else if (isJumping)
                {
                    if (transform.position.y > 1.1f)
                    {
                        gameObject.Recycle();
                    }
                }
                else
                {
                        if (transform.position.y > .6f)
                        {
                            gameObject.Recycle();
                        }
                }
            }
        }
        if (transform.position.y > Camera.main.transform.position.y + Camera.main.orthographicSize)
        {
            gameObject.Recycle();
            return;
        }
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
    public virtual void InitBullet(Vector2 position, float angle)
    {
        tocdodan = Speed;
        transform.eulerAngles = new Vector3(0, 0, angle);
        angle *= Mathf.Deg2Rad;
        transform.position = position;
        // Rotation uses the angle in degrees, while the direction uses radians. For example, 90
        // gives Direct (0, Speed), straight up.
        Direct = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * tocdodan;
    }
    public void InitBulletMap2(Vector2 position, float angle)
    {
        // Same as InitBullet but with the speed fixed at 2.5 instead of Speed, and not
        // overridable.
        tocdodan = 2.5f;
        transform.eulerAngles = new Vector3(0, 0, angle);
        angle *= Mathf.Deg2Rad;
        transform.position = position;
        Direct = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * tocdodan;
    }
    public void InitBullet2(Vector2 position, float angle)
    {
        tocdodan = Speed;
        transform.eulerAngles = new Vector3(0, 0, angle);
        angle *= Mathf.Deg2Rad;
        transform.position = position;
        Direct = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * tocdodan;
    }
    public virtual void InitMap2(Vector2 position, float angle)
    {

        tocdodan = 2.5f;
        transform.eulerAngles = new Vector3(0, 0, angle);
        angle *= Mathf.Deg2Rad;
        transform.position = position;
        Direct = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * tocdodan;
    }

    private void OnDisable()
    {
        this.StopAllCoroutines();
    }
}
