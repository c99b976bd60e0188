/*
 * A box that, when a player bullet leaves HpEnemy at zero or below, launches an item chosen by
 * loaiDan, spawns a blast and deactivates itself. OpenBox and CloseBox play the BoxDan and
 * BoxDanDong animation states.
 */
using UnityEngine;

public class BoxSinhDan : IEnemyBasic
{
    /// <summary>
    /// All dropped items share this launch velocity: 8 up and 1 to the right.
    /// </summary>
    Vector2 v2 = new Vector2(1,8);
    public byte loaiDan;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                // 1 gives ItemDanM, 2 ItemDanF, 3 ItemDanS and 4 ItemDanL. Any other value drops
                // nothing, but the box still explodes.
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
                else if(loaiDan==4)
                {
                    IGameController.Instance.ItemDanL.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
                }
                IGameController.Instance.EffectNoCau.Spawn(transform.position);
                gameObject.SetActive(false);
            }
        }
    }

    void OpenBox()
    {
        EnemyAni.Play("BoxDan");
    }
    void CloseBox()
    {
        EnemyAni.Play("BoxDanDong");
    }
}
