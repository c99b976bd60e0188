/*
 * Plays a scripted transition between stages: StartAni hides the player and joystick and tweens a
 * run effect toward the camera's centre, EndAni throws it upward, and 0.8 seconds later RecyCleObj
 * restores the player and picks what comes next. The effect object is held in obj across these
 * calls, so StartAni has to run before EndAni. On levels 2 and 4 the next step follows
 * status_map2: spawn the next stage object in order, switch to the boss once the count passes the
 * last one, or call CheckWin for a count of 0 or below; other levels do nothing more.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using DG.Tweening;

public class HoatCanh :MonoBehaviour 

{
    GameObject obj;
    void StartAni()
    {
        // The effect is placed at the player's x and z but at a fixed height of -2.25.
        obj = IGameController.Instance.PlayerEffecrRun.Spawn(new Vector3(IPlayerController.Instance.transform.position.x,-2.25f, IPlayerController.Instance.transform.position.z)); 
        obj.GetComponent<Animator>().Play("PlayerEffectRun");
        IGameController.Instance.Player.SetActive(false);
        IGameController.Instance.JoyStickControl.SetActive(false);
        // Both tweens last 8 seconds, so the figure reaches 1.2 scale as it reaches the camera's
        // x.
        obj.transform.DOMoveX(Camera.main.transform.position.x, 8);
        obj.transform.DOScale(new Vector3(1.2f, 1.2f,1), 8);
      
    }
    void EndAni()
    {
        obj.GetComponent<Animator>().Play("PlayerEffectJump");
        // Making the body dynamic lets gravity act on the 6 units per second upward kick, giving a
        // jump arc.
        obj.GetComponent<Rigidbody2D>().isKinematic = false;
        obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 6f);
        StartCoroutine(RecyCleObj());
    }
    IEnumerator RecyCleObj()
    {
        yield return new WaitForSeconds(0.8f);
        // Scale and kinematic state are put back before Recycle so the effect does not return at
        // 1.2 scale or falling the next time it is spawned.
        obj.transform.localScale = Vector3.one;
        obj.GetComponent<Rigidbody2D>().isKinematic = true;
        obj.Recycle();
        gameObject.GetComponent<Animator>().Play("Background2Stand");
        IGameController.Instance.Player.SetActive(true);
        IGameController.Instance.JoyStickControl.SetActive(true);
        IGameController.Instance.checkwin = false;
        int leveMap = IGameController.Instance.level;
        int statusMap2 = IGameController.Instance.status_map2;
        switch (leveMap)
        {
            // Level 2 steps through Nencua2 to Nencua5 for status 1 to 4; status 3, for example,
            // spawns Nencua4, and status 5 or more starts the boss.
            case 2:
                if (statusMap2 == 1)
                {
                    IGameController.Instance.Nencua2.Spawn();
                }
                else if (statusMap2 == 2)
                {
                    IGameController.Instance.Nencua3.Spawn();
                }
                else if (statusMap2 == 3)
                {
                    IGameController.Instance.Nencua4.Spawn();
                }
                else if (statusMap2 == 4)
                {
                    IGameController.Instance.Nencua5.Spawn();
                }
                else if (statusMap2 > 4)
                {
                    SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundBoss2;
                    SoundManagerController.Instance.PlayBackgoundSound(true,1);
                    // Raising _manboss_bool, hiding State[1] and showing BossMap2 switches the
                    // stage over to the boss.
                    IGameController.Instance._manboss_bool = true;
                    IGameController.Instance.State[1].SetActive(false);
                    IGameController.Instance.BossMap2.SetActive(true);
                }
                else
                {
                    IGameController.Instance.CheckWin();
                }
                break;
            // Level 4 has seven steps, Cua2 to Cua8 for status 1 to 7; status 8 or more hides
            // State[3] and shows BossState4.
            case 4:
                if (statusMap2 == 1)
                {
                    IGameController.Instance.Cua2.Spawn();
                }
                else if (statusMap2 == 2)
                {
                    IGameController.Instance.Cua3.Spawn();
                }
                else if (statusMap2 == 3)
                {
                    IGameController.Instance.Cua4.Spawn();
                }
                else if (statusMap2 == 4)
                {
                    IGameController.Instance.Cua5.Spawn();
                }
                else if (statusMap2 == 5)
                {
                    IGameController.Instance.Cua6.Spawn();
                }
                else if (statusMap2 == 6)
                {
                    IGameController.Instance.Cua7.Spawn();
                }
                else if (statusMap2 == 7)
                {
                    IGameController.Instance.Cua8.Spawn();
                }
                else if (statusMap2 > 7)
                {

                    SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundBoss2;
                    SoundManagerController.Instance.PlayBackgoundSound(false, 1);
                    IGameController.Instance._manboss_bool = true;
                    IGameController.Instance.State[3].SetActive(false);
                    IGameController.Instance.BossState4.SetActive(true);
                }
                else
                {
                    IGameController.Instance.CheckWin();
                }
                break;
        }
    }
      
}
