/*
 * Acts as a destructible boss part that takes damage from the five player bullet tags, ignoring
 * hits while cuathap is set unless the player's _isDown flag is true. On enable it clears the
 * death flag and writes status_map into the game controller's status_map2. A hit landing at zero
 * health starts XuLyBoss, which hides the children, sets checkwin, removes each CuaMap object with
 * an explosion, recycles tagged objects, switches the background on levels 2 and 4, and finally
 * deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NenCua : IEnemyBasic
{
    public bool cuathap;
    public List<GameObject> CuaMap;
    public int status_map;
    bool checkdie;
    public override void OnEnable()
    {
        checkdie = false;
        base.OnEnable();
        IGameController.Instance.status_map2 = status_map;
    }
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
       
    }
   
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (!checkdie)
        {
            if (!cuathap || IPlayerController.Instance._isDown)
            {
                if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
                {
                    SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyTrungDan, 1f);
                    // Health is checked before the decrement, so with HpEnemy 1 the first hit
                    // brings it to 0 and only the next hit starts the death sequence; checkdie
                    // then blocks further hits.
                    if (HpEnemy <= 0)
                    {
                        checkdie = true;
                        StopCoroutine("XuLyBoss");
                        StartCoroutine("XuLyBoss");
                        return;
                    }
                    IGameController.Instance.EffectDanban.Spawn(other.transform.position, Quaternion.identity);
                    HpEnemy -= 1;
                }
            }
        }
        
    }
    IEnumerator XuLyBoss()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(false);
        }
        SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.CuaNo, 1f);
        IGameController.Instance.checkwin = true;
        for (int j = 0; j < CuaMap.Count; j++)
        {
            // Each CuaMap entry disappears 0.05 s after the previous one, its explosion placed
            // half a unit below it.
            yield return new WaitForSeconds(.05f);
            CuaMap[j].SetActive(false);
            IGameController.Instance.EffectNoCau.Spawn(CuaMap[j].transform.position + new Vector3(0, -.5f ,0), Quaternion.identity);
        }
        var enemy = GameObject.FindGameObjectsWithTag("enemy");
        for (int j = 0; j < enemy.Length; j++)
        {
            enemy[j].Recycle();
        }
        yield return new WaitForSeconds(1);
        if (IGameController.Instance.level == 2)
        {
            IGameController.Instance.State[1].transform.GetChild(0).GetComponent<Animator>().Play("Background2");
        }
        else if (IGameController.Instance.level == 4)
        {
            IGameController.Instance.State[3].transform.GetChild(0).GetComponent<Animator>().Play("Background2");
        }
        IGameController.Instance.status_map2 = status_map;
        var rm = GameObject.FindGameObjectsWithTag("remove");
        for (int j = 0; j < rm.Length; j++)
        {
            rm[j].Recycle();
        }
        this.gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        checkdie = false;
    }

}
