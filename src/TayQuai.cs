/*
 * A Spine-animated boss part that, on each enable, resets to 10 hit points and plays its opening
 * animation once, then loops its second animation after four seconds. Separately, Update fires a
 * BuletBoss2 bullet every three seconds. Each bullet spawns at a horizontal offset x with random
 * vertical jitter. Player bullets spawn a hit effect and wear hp down until a hit at zero disables
 * the object.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class TayQuai : MonoBehaviour
{
    /// <summary>
    /// Not reset in OnEnable, so a re-enabled object resumes its three-second timer where it
    /// stopped.
    /// </summary>
    float CountTime;
    private SkeletonAnimation skeleton;
    [SpineAnimation] public string Mo;
    [SpineAnimation]public string Luon;
    public float x;
    public GameObject BuletBoss3;
    private int hp;
    void OnEnable()
    {
        hp = 10;
        skeleton = GetComponent<SkeletonAnimation>();
        skeleton.loop = false;
        skeleton.AnimationName = Mo;
        StartCoroutine(Ani2());
    }
    IEnumerator Ani2()
    {
        yield return new WaitForSeconds(4);
        skeleton.loop = true;
        skeleton.AnimationName = Luon;
    }
    // Update is called once per frame
    void Update()
    {
        CountTime += Time.deltaTime;
        // At 60 fps the timer reaches 3 after about 180 frames; any time beyond 3 is dropped by
        // the reset to 0.
        if(CountTime >= 3)
        {
            CountTime = 0;
            CreateBulet();
        }   
    }

    void CreateBulet()
    {
        // The vertical jitter is anywhere from 1 unit below to 1 unit above the object's position.
        IGameController.Instance.BuletBossState3.Spawn(transform.position
            + new Vector3(x, Random.Range(-1f, 1f))).GetComponent<BuletBoss2>().Init2();
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            IGameController.Instance.EffectDanban.Spawn(other.transform.position, Quaternion.identity);
            // Starting from 10, ten hits bring hp to 0 and the eleventh hit destroys it.
            if(hp > 0)
            {
                hp--;
            }
            else if(hp <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position);
                gameObject.SetActive(false);
            }    
        }    
    }    
}
