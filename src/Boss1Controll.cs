/*
 * Runs a multi-part boss that handles its own hits and comes apart in stages once beaten. OnEnable
 * restores every part: it draws the background at sorting order 0 and shows EndMap, each Boss_1
 * piece and both guns. Each player shot costs one health while any remains; the hit after health
 * reaches zero starts XuLyBoss. That sequence blows up both guns and the first piece at once,
 * destroys the remaining pieces one every 0.3 s, and finally raises the background's sorting order
 * to 21.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss1Controll : IEnemyBasic
{
    public GameObject Boss_Gun1;
    public GameObject Boss_Gun2;
    public GameObject BOSS_BG;
    public List<GameObject> Boss_1;

    public GameObject EndMap;
    public override void OnEnable()
    {
        BOSS_BG.GetComponent<SpriteRenderer>().sortingOrder = 0;
        EndMap.SetActive(true);
        for (int i = 0; i < Boss_1.Count; i++)
        {
            Boss_1[i].SetActive(true);
        }
        Boss_Gun1.SetActive(true);
        Boss_Gun2.SetActive(true);
        // The base setup runs only after all parts have been shown again.
        base.OnEnable();
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        // The base handler is not called here; this method deals with damage on its own.
        if (other.tag == "danThuong" || other.tag == "danB" ||other.tag=="danM" ||other.tag=="danS"||other.tag=="danL"||other.tag=="danF")
        {
            // For example, with HpEnemy at 3, three hits bring it to 0 and the fourth starts the
            // sequence; that fourth bullet is not recycled.
            if (HpEnemy>0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyTrungDan,1f);
                HpEnemy--;
                other.Recycle();
            }else if (EndMap.activeSelf)
            {
                // The sequence switches EndMap off first, so hits that keep arriving at zero health
                // do not start it again. Stopping it by name first means at most one copy runs.
                // The string form is needed because StopCoroutine can only stop it by name.
                StopCoroutine("XuLyBoss");
                StartCoroutine("XuLyBoss");
            }
        }
    }

    IEnumerator XuLyBoss()
    {

        IGameController.Instance.EffectNoCau.Spawn(Boss_Gun1.transform.position);
        IGameController.Instance.EffectNoCau.Spawn(Boss_Gun2.transform.position);
        Boss_Gun1.SetActive(false);
        Boss_Gun2.SetActive(false);
        EndMap.SetActive(false);
        Boss_1[0].SetActive(false);
        SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
        // Piece 0 went down at once, so the loop starts at 1; with four pieces, the last one falls
        // 3 * 0.3 = 0.9 s in.
        for (int i=1;i<Boss_1.Count;i++)
        {
            yield return new WaitForSeconds(0.3f);
            Boss_1[i].SetActive(false);

            IGameController.Instance.EffectNoCau.Spawn(Boss_1[i].transform.position+new Vector3(-0.5f,-0.5f,0), Quaternion.identity);

            IGameController.Instance.EffectNoCau.Spawn(Boss_1[i].transform.position + new Vector3(0.5f, -0.5f, 0), Quaternion.identity);
            IGameController.Instance.EffectNoCau.Spawn(Boss_1[i].transform.position + new Vector3(0, -1f, 0), Quaternion.identity);
        }
        // Set only after the last piece is gone, undoing the 0 that OnEnable applied.
        BOSS_BG.GetComponent<SpriteRenderer>().sortingOrder = 21;
    }
}
