/*
 * Moves along a diagonal that changes every 0.6 s, and recycles itself once past the right edge of
 * the camera view. When struck by a shot with one of five tags, it drops the item chosen by
 * loaiDan. Update moves by Direct each frame, while InvokeMove rewrites Direct on a repeating
 * invoke that OnEnable starts and OnDisable stops.
 */
using UnityEngine;

public class ItemBay : IEnemyBasic
{
    public float speed;
    bool check;
    Vector3 Direct;
    public byte loaiDan = 1;
    /// <summary>
    /// Launch velocity given to the dropped item: 2 to the right, 6 up.
    /// </summary>
    private Vector2 v2 = new Vector2(2, 6);
    public override void OnEnable()
    {
        // Cancelling first stops a re-enabled object from running two repeats at once, and the
        // zero delay sets Direct right away.
        CancelInvoke();
        InvokeRepeating("InvokeMove", 0, 0.6f);
    }

    public override void Update()
    {
        transform.Translate(Direct * Time.deltaTime * speed);


        base.Update();

        // The edge is the camera x plus half the view width (orthographicSize times aspect). With
        // size 5 and aspect 1.6, the object is recycled past camera x + 9.
        if (transform.position.x > Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect + 1)
        {
            gameObject.Recycle();
        }
    }
    void InvokeMove()
    {
        // check flips on each call. Outside level 3 the steps (1,-1) and (1,1) zig-zag rightward,
        // and in level 3 the steps (1,1) and (-1,1) zig-zag upward. check is not reset on enable,
        // so a reused object keeps its phase.
        if (check)
        {
            if (IGameController.Instance.level != 3)
            {
                Direct = new Vector3(1, -1, 0);
            }
            else
            {
                Direct = new Vector3(1, 1, 0);
            }
            check = false;
            return;
        }
        else
        {
            if (IGameController.Instance.level != 3)
            {
                Direct = new Vector3(1, 1, 0);
            }
            else
            {
                Direct = new Vector3(-1, 1, 0);
            }
            check = true;
            return;
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            IGameController.Instance.EffectDanban.Spawn(other.transform.position, Quaternion.identity);
            
            // A loaiDan outside 1–6 drops no item, but the effect and the recycling still run.
            if (loaiDan == 1)
            {
                IGameController.Instance.ItemDanM.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
            }
            else if (loaiDan == 2)
            {
                IGameController.Instance.ItemDanF.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
            }
            else if (loaiDan == 3)
            {
                IGameController.Instance.ItemDanS.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
            }
            else if (loaiDan == 4)
            {
                IGameController.Instance.ItemDanR.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
            }
            else if (loaiDan == 5)
            {
                IGameController.Instance.ItemDanL.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
            }
            else if (loaiDan == 6)
            {
                IGameController.Instance.ItemDanB.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
            }
            // Shots tagged danL stay active after the hit.
            if (other.tag != "danL")
            {
                other.Recycle();
            }
            gameObject.Recycle();
        }
    }
    void OnDisable()
    {
        CancelInvoke();
    }
}
