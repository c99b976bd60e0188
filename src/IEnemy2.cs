/*
 * Runs a ground walker that moves 2.5 units per second, plays Run on ground and Jump in the air,
 * and reacts at ledges and walls. The rd value rolled on enable sets ledge behaviour: 25 or below
 * jumps off, above 25 turns around once and drops rd to 24 so the next ledge is jumped. It is
 * recycled when it leaves the view by a margin, touches water or a boxdie trigger, or is hit by
 * any player bullet, which kills it in one hit.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;

using DG.Tweening;

public class IEnemy2 : IEnemyBasic
{
    public Vector2 GroundCheck1, GroundCheck2;
    public Transform EnemyTransform;
    RaycastHit2D _hit;
    int rd;
    Vector3 Direct;
    
 
    public override void OnEnable()
    {
       
        base.OnEnable();
        // Integer Random.Range excludes 50, giving 0 to 49, so 26 of the 50 values make a jumper.
        rd = Random.Range(0, 50);
        Direct = Vector3.left;
    }

    public override void Start()
    {
        base.Start();
        
    }

    public override void Update()
    {
        // With a zero direction this works as a box overlap test at the feet: a hit means the
        // walker is standing on ground.
        _hit = Physics2D.BoxCast(EnemyTransform.position, new Vector2(0.4f, 0.1f), 3f, Vector2.zero, 0.5f, IPlayerController.Instance.GroundMask);
        if (_hit.collider != null)
        {
            EnemyAni.Play("Run");
            EnemyTransform.position += Direct * 2.5f * Time.deltaTime;
            // Direct / 2 probes half a unit ahead; no ground there, or water, counts as a ledge.
            _hit = Physics2D.Raycast(EnemyTransform.position + Direct / 2, Vector2.down, 0.1f, IPlayerController.Instance.GroundMask);
            if (_hit.collider == null || _hit.collider.tag== "Water")
            {
                if (rd <= 25)
                {
                    if (sprite.flipX)
                    {
                        // flipX true means moving right, so the jump keeps the walking direction.
                        GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(1.5f, 2.5f), Random.Range(3f, 5f));
                    }
                    else
                    {
                        GetComponent<Rigidbody2D>().velocity = new Vector2(Random.Range(-1.5f, -2.5f), Random.Range(3f, 5f));
                    }

                }
            }
            if ((_hit.collider == null || _hit.collider.tag == "Water" )&& rd > 25)
            {
                sprite.flipX = !sprite.flipX;
                Direct = -Direct;
                // An enemy with rd 40, for example, turns back at the first ledge and then jumps
                // at the next one.
                rd = 24;
            }
        }
        else if (_hit.collider == null)
        {
            EnemyAni.Play("Jump");
        }
        // The margins are 3 units past either side edge and 1 unit below the bottom edge.
        if (transform.position.x > Camera.main.transform.position.x + Camera.main.orthographicSize*Camera.main.aspect+3)
        {
            gameObject.Recycle();
        }else if(transform.position.x < Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect -3)
        {
            gameObject.Recycle();
        }else if(transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize - 1)
        {
            gameObject.Recycle();
        }
        if (sprite.flipX)
        {
            // Ground within 0.1 units in the facing direction, half a unit above the feet, counts
            // as a wall and turns it the other way.
            if(Physics2D.Raycast(EnemyTransform.position + Vector3.up / 2, Vector2.right, 0.1f, IPlayerController.Instance.GroundMask).collider != null)
            {
                sprite.flipX = false;
                Direct = Vector3.left;
            }
        }
        else
        {
            if (Physics2D.Raycast(EnemyTransform.position + Vector3.up / 2, Vector2.left, 0.1f, IPlayerController.Instance.GroundMask).collider != null)
            {
                sprite.flipX = true;
                Direct = Vector3.right;
            }
        }

        base.Update();


    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Water" || other.tag == "boxdie")
        {
            if (other.tag == "Water")
            {
                IGameController.Instance.EnemyDieWater.Spawn(transform.position, Quaternion.identity);
            }
            gameObject.Recycle();
        }
        else if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {

            IGameController.Instance.EffectEnemy1Die.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = new Vector2(1, 4);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.weightedListEnemyDie.RandomElement(), 1f);
            IGameController.Instance.EffectDanban.Spawn(other.transform.position, Quaternion.identity);
            gameObject.Recycle();
            // A danL bullet is left active after the kill; other bullet types are recycled.
            if (other.tag != "danL")
            {
                other.Recycle();
            }
           
            
        }
    }
}
