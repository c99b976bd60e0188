/*
 * Runs the game's session flow as a scene-wide singleton. A home-screen start resets score, level
 * and Mang, shows the stage title on the win panel for three seconds, then enables the first State
 * and DataState entries and places the player. CheckWin raises level and shows the next title,
 * btnNextLv brings up State[level - 1] and DataState[level - 1] with matching music, and CheckLose
 * opens the lose panel two seconds later. ResetData runs on every transition to hide stage objects
 * and Recycle tagged ones, while checkwin, checklose and isStartGame gate pausing, losing and the
 * joystick shortcuts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class IGameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever instance woke last; other scripts reach this
    /// controller through it.
    /// </summary>
    public static IGameController Instance;
    public GameObject EnemyDieEffect;
    public GameObject EnemyDieWater;
    public GameObject EffectNoCau;
    public GameObject EffectDanban;
    public GameObject EffectEnemy2Die;
    public GameObject EffectEnemy1Die;

    public GameObject Bullet;
    public GameObject Boss1Bullet;
    public GameObject Boss2bullet;
    public GameObject BuletDo;
    public GameObject ItemDanR;
    public GameObject ItemDanM;
    public GameObject ItemDanL;
    public GameObject ItemDanF;
    public GameObject ItemDanS;
    public GameObject ItemDanB;
    public GameObject ItemBay;

    public GameObject JoyStickControl;
    public GameObject PanelHome;
    public GameObject PanelWin;
    public GameObject PanelLose;
    public GameObject PanelPause;
    public GameObject PanelMenu;
    public GameObject BtnPause;
    /// <summary>
    /// One-based stage number: btnNextLv indexes State with level - 1 for every call and DataState
    /// only when level is below 9.
    /// </summary>
    public int level = 1;
    public GameObject Player;
    public GameObject PlayerEffecrRun;
    //Map 2
    public GameObject Nencua2;
    public GameObject Nencua3;
    public GameObject Nencua4;
    public GameObject Nencua5;
    public GameObject BossMap2;
    public GameObject Cua2;
    public GameObject Cua3;
    public GameObject Cua4;
    public GameObject Cua5;
    public GameObject Cua6;
    public GameObject Cua7;
    public GameObject Cua8;

    public GameObject BossState4;
    public GameObject CameraObj;
    public GameObject BossTronMap2;
    public GameObject BuletBossMap2;
    public GameObject BuletBossState3;
    public GameObject BossStateM4;
    public GameObject BuletBossState4;
    public GameObject BossState3;
    public GameObject BossState5;
    public GameObject HoatCanhMap2;
    public GameObject HoatCanhMap3;
    public GameObject DaLan;
    public GameObject botDie;
    public GameObject BuletEnemyWater;
    public GameObject EnemyDoMap2Run;
    public GameObject EnemyDoMap2Nhay;
    public int status_map2;

    /// <summary>
    /// State and DataState are parallel lists indexed by level - 1; ResetData deactivates every
    /// entry of both.
    /// </summary>
    public List<GameObject> State = new List<GameObject>();
    public List<GameObject> DataState = new List<GameObject>();

    public int sinhboss;
    public bool _manboss_bool;
    public bool Boss1Active_bool;
    public Transform PostBoss1;
    //Phan hien thi
    public int Mang;

    public Text TxtScoreLose;
    public Text TxtMangLose;
    public Text TxtNameState;
    public Text TxtScoreWin;
    public Text TxtMangWin;
    public Text TxtHiScoreWin;
    public Text TxtHiScoreLose;

    public GameObject btnHomeWin;
    public GameObject btnNextWin;

    /// <summary>
    /// checkwin and checklose are cleared only by ResetData; btnPause refuses while either is set,
    /// and CheckLose does nothing once checkwin is set.
    /// </summary>
    public bool checkwin;
    public bool checklose;
    public int Score;
    public Sprite[] SpritesSound;
    public GameObject BtnSound;
    public GameObject BoomSt5;
    public bool CameraPause;

    public GameObject TankSt5;
    public GameObject Bulet_BossSt5;
    public GameObject CuaState5;
    public GameObject CuaMap6;

    public GameObject buletHoaNhaDan;
    public GameObject buletDragon;
    /// <summary>
    /// Blocks btnHomeStartGame from re-entering while a session runs and makes btnNextLv a no-op
    /// before a start; only btnHome clears it.
    /// </summary>
    public bool isStartGame;
    private void Awake()
    {
        Instance = this;
        JoyStickControl.SetActive(false);
        PanelMenu.SetActive(false);
        CameraPause = false;
        // GetInt returns 0 when "sound" was never stored, so a first launch shows SpritesSound[0];
        // any nonzero value shows SpritesSound[1], matching what BtnSettingSound writes.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            BtnSound.GetComponent<Image>().sprite = SpritesSound[0];
        }
        else
        {
            BtnSound.GetComponent<Image>().sprite = SpritesSound[1];
        }

    }

    public void CreateEnemyDieEffect(Vector3 position)
    {
        EnemyDieEffect.Spawn(position);
    }

    public void btnHomeStartGame()
    {
        // The flag is set before the three-second delay, so a second press during the title card
        // returns here instead of starting another StartGame coroutine.
        if (isStartGame) return;
        isStartGame = true;
        Score = 0;
        level = 1;
        Mang = 5;

        ResetData();

        PanelHome.SetActive(false);
        // The win panel doubles as the title card; its Home and Next buttons stay hidden until
        // StartGame turns them back on, which also keeps LateUpdate's joystick Next check false
        // meanwhile.
        btnHomeWin.SetActive(false);
        btnNextWin.SetActive(false);

        PanelWin.SetActive(true);
        ShowText();
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        // Three seconds outlasts the two-second title typing started by ShowText; WaitForSeconds
        // uses scaled time, so a zero timeScale would hold it.
        yield return new WaitForSeconds(3f);
        btnHomeWin.SetActive(true);
        btnNextWin.SetActive(true);
        PanelWin.SetActive(false);
        SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundState1;
        SoundManagerController.Instance.PlayBackgoundSound(true, 0.7f);

        State[0].SetActive(true);
        CameraObj.transform.position = new Vector3(0, 0, -10f);
        Player.SetActive(true);
        // Example: with orthographicSize 5 and aspect 16/9 (about 1.78), x = -8.89 + 2.5 = -6.39
        // and y = 5, which for a camera at the origin is 2.5 units inside the left edge at the top
        // of the view; z is taken from this controller.
        Player.transform.position = new Vector3(-Camera.main.aspect * Camera.main.orthographicSize + 2.5f, Camera.main.orthographicSize, transform.position.z);
        IPlayerController.Instance.PlayerReSet();
        IPlayerController.Instance._bulletIndex = 0;
        IPlayerController.Instance.AnItemR = false;
        JoyStickControl.SetActive(true);
        PanelMenu.SetActive(true);
        DataState[0].SetActive(true);
    }
    private void ResetData()
    {
        checkwin = false;
        checklose = false;
        _manboss_bool = false;
        CameraPause = false;
        sinhboss = 0;
        // Both boss objects are hidden and CuaMap6 goes back to unit scale on every reset, not
        // just on the stages that use them.
        BossMap2.SetActive(false);
        BossState4.SetActive(false);
        CuaMap6.transform.localScale = Vector3.one;

        for (int i = 0; i < State.Count; i++)
        {
            State[i].SetActive(false);
        }
        for (int i = 0; i < DataState.Count; i++)
        {
            DataState[i].SetActive(false);
        }
        // FindGameObjectsWithTag returns only active objects and throws for a tag missing from the
        // tag manager, so each tag listed here has to be defined in the project.
        GameObject[] enemy = GameObject.FindGameObjectsWithTag("enemy");
        foreach (GameObject g in enemy)
        {
            g.Recycle();
        }
        GameObject[] remove = GameObject.FindGameObjectsWithTag("remove");
        foreach (GameObject g in remove)
        {
            g.Recycle();
        }
        GameObject[] b = GameObject.FindGameObjectsWithTag("b");
        foreach (GameObject g in b)
        {
            g.Recycle();
        }
        GameObject[] f = GameObject.FindGameObjectsWithTag("f");
        foreach (GameObject g in f)
        {
            g.Recycle();
        }
        GameObject[] l = GameObject.FindGameObjectsWithTag("l");
        foreach (GameObject g in l)
        {
            g.Recycle();
        }
        GameObject[] r = GameObject.FindGameObjectsWithTag("r");
        foreach (GameObject g in r)
        {
            g.Recycle();
        }
        GameObject[] m = GameObject.FindGameObjectsWithTag("m");
        foreach (GameObject g in m)
        {
            g.Recycle();
        }
        GameObject[] s = GameObject.FindGameObjectsWithTag("s");
        foreach (GameObject g in s)
        {
            g.Recycle();
        }
    }
    public void btnPause()
    {
        // Once a result is registered, pausing is refused so the pause panel cannot open over the
        // win or lose panel; timeScale 0 also halts scaled-time waits and tweens.
        if (!checkwin && !checklose)
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.SoundPause, 1f);
            PanelPause.SetActive(true);
            BtnPause.SetActive(false);
            Time.timeScale = 0;
            JoyStickControl.SetActive(false);
        }

    }
    public void btnContinues()
    {
        // Restores normal time unconditionally, so calling it without a prior pause still leaves
        // the game running.
        Time.timeScale = 1;
        BtnPause.SetActive(true);
        PanelPause.SetActive(false);
        JoyStickControl.SetActive(true);
    }
    public void btnHome()
    {
        // Time is restored first because this can be reached from the pause panel while timeScale
        // is 0, and later scaled-time waits would otherwise never finish.
        Time.timeScale = 1;
        Mang = 5;
        SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundHome;
        SoundManagerController.Instance.PlayBackgoundSound(false, 1);
        IPlayerController.Instance.PlayerRender.flipX = false;
        JoyStickControl.SetActive(false);
        PanelPause.SetActive(false);
        PanelMenu.SetActive(false);
        BtnPause.SetActive(true);
        PanelHome.SetActive(true);
        PanelWin.SetActive(false);
        PanelLose.SetActive(false);

        Player.SetActive(false);
        // Detaching keeps the player's later placement from depending on whichever object it was
        // attached to during the last stage.
        Player.transform.SetParent(null);

        ResetData();
        // Cleared last, so the next btnHomeStartGame call is accepted again.
        isStartGame = false;
    }
    void ShowText(System.Action callback = null)
    {
        Debug.Log("Next Level...");
        // The title is emptied before DOText so it types in from blank over two seconds; for a
        // level outside 1–8 no tween starts, the title stays empty and the callback never runs.
        TxtNameState.text = string.Empty;
        if (level == 1)
        {
            TxtNameState.DOText("STAGE 1 JUNGLE", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        else if (level == 2)
        {
            TxtNameState.DOText("STAGE 2 BASE 1", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        else if (level == 3)
        {
            TxtNameState.DOText("STAGE 3 WATERFALL", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        else if (level == 4)
        {
            TxtNameState.DOText("STAGE 4 BASE 2", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        else if (level == 5)
        {
            TxtNameState.DOText("STAGE 5 SNOW FIELD", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        else if (level == 6)
        {
            TxtNameState.DOText("STAGE 6 ENEGY ZONE", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        else if (level == 7)
        {
            TxtNameState.DOText("STAGE 7 ...", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        else if (level == 8)
        {
            TxtNameState.DOText("STAGE 8 ...", 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
                callback();
        });
        }
        // The counters and high score are refreshed on both panels whichever one is currently
        // showing.
        TxtMangLose.text = Mang.ToString();
        TxtMangWin.text = Mang.ToString();

        TxtScoreLose.text = Score.ToString();
        TxtScoreWin.text = Score.ToString();

        // Example: Score 1200 against a stored MaxScore of 900 writes 1200, and both high-score
        // labels then read 1200.
        if (Score > PlayerPrefs.GetInt("MaxScore", 0))
        {
            PlayerPrefs.SetInt("MaxScore", Score);
        }
        TxtHiScoreLose.text = PlayerPrefs.GetInt("MaxScore", 0).ToString();
        TxtHiScoreWin.text = PlayerPrefs.GetInt("MaxScore", 0).ToString();
    }
    /// <summary>
    /// Sets checkwin after the reset, so a CheckLose arriving after the win is ignored and pause is
    /// refused.
    /// </summary>
    public void CheckWin()
    {
        PanelMenu.SetActive(false);
        PanelWin.SetActive(true);
        Player.SetActive(false);
        // Incremented before ShowText so the card names the coming stage, e.g. winning level 2
        // shows "STAGE 3 WATERFALL" for btnNextLv to start.
        level++;
        ShowText(() =>
        {
        });
        JoyStickControl.SetActive(false);
        ResetData();
        checkwin = true;
    }
    public void CheckLose()
    {
        // checklose is set at once, so btnPause is already refused during the two seconds before
        // ShowLose runs.
        if (!checkwin)
        {
            SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundLose;
            SoundManagerController.Instance.PlayBackgoundSound(false, 1);
            checklose = true;

            JoyStickControl.SetActive(false);
            StartCoroutine(Lose());
        }
    }

    IEnumerator Lose()
    {
        yield return new WaitForSeconds(2f);
        ShowLose();
    }
    public void ShowLose()
    {
        PanelMenu.SetActive(false);
        PanelLose.SetActive(true);
        Player.SetActive(false);
        // level is left unchanged here, so the lose card names the stage just lost.
        ShowText();
        JoyStickControl.SetActive(false);
        ResetData();
    }
    public void btnNextLv()
    {
        if (!isStartGame) return;
        ResetData();
        // The stage object is enabled before the level >= 9 return, so at level 9 State needs a
        // ninth entry while player setup and DataState are skipped.
        State[level - 1].SetActive(true);
        PanelWin.SetActive(false);
        Camera.main.transform.position = new Vector3(0, 0, -10f);
        if (level >= 9)
        {
            return;
        }
        else
        {
            Player.SetActive(true);
            IPlayerController.Instance.PlayerReSet();
            IPlayerController.Instance.StartCoroutine("DoimauGameObj");
            // Levels 2 and 4 share SoundState24, level 3 gets SoundState3, and every other level,
            // 5 included, falls to SoundState5.
            if (level == 2 || level == 4)
            {
                SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundState24;
                SoundManagerController.Instance.PlayBackgoundSound(true, 0.7f);
            }
            else if (level == 3)
            {
                SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundState3;
                SoundManagerController.Instance.PlayBackgoundSound(true, 0.7f);
            }
            else if (level == 5)
            {
                SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundState5;
                SoundManagerController.Instance.PlayBackgoundSound(true, 0.7f);
            }
            else
            {
                SoundManagerController.Instance.BackgroundSound.clip = SoundManagerController.Instance.SoundState5;
                SoundManagerController.Instance.PlayBackgoundSound(true, 0.7f);
            }

            // Levels 2 to 4 start the player at the world origin keeping its own z, with botDie
            // active only on level 3; other levels reuse StartGame's left-edge formula but 2.0
            // units in instead of 2.5.
            if (level == 2 || level == 4 || level == 3)
            {
                Player.transform.position = new Vector3(0, 0, Player.transform.position.z);
                if (level == 3)
                {
                    botDie.SetActive(true);
                }
                else
                {
                    botDie.SetActive(false);
                }

            }
            else
            {
                Player.transform.position = new Vector3(-Camera.main.aspect * Camera.main.orthographicSize + 2.0f, Camera.main.orthographicSize, transform.position.z);
            }
            JoyStickControl.SetActive(true);
            PanelMenu.SetActive(true);
            // Switching off before on makes the object's OnDisable and OnEnable handlers run on
            // this call whatever state it was in.
            DataState[level - 1].SetActive(false);
            DataState[level - 1].SetActive(true);

        }
    }
    public void ChuyenCanhMap3(GameObject Boss3)
    {
        // The spawned object needs Animator and Rigidbody2D components. Its slide to x = 0 lasts
        // |x| / 2 seconds, e.g. from x = -6 it takes 3 seconds. It then jumps with upward speed 6,
        // and 0.8 seconds later both objects go to Recycle and CheckWin fires.
        GameObject Obj = HoatCanhMap3.Spawn(IPlayerController.Instance.transform.position);
        Obj.transform.DOMoveX(0, (Mathf.Abs(Obj.transform.position.x) / 2)).OnComplete(() =>
        {
            Obj.GetComponent<Animator>().Play("HoatCanhJump");
            Obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 6);
            StartCoroutine(RecyCle(Obj,Boss3));
        });
    }
    IEnumerator RecyCle(GameObject obj,GameObject obj2)
    {
        yield return new WaitForSeconds(0.8f);
        obj.Recycle();
        obj2.Recycle();
        CheckWin();
    }
    public void BtnSettingSound()
    {
        // Pressing with 0 stored writes 1 and stops the background music; any other value writes 0
        // and restarts it, and the sprite flips to match Awake's mapping.
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            BtnSound.GetComponent<Image>().sprite = SpritesSound[1];
            PlayerPrefs.SetInt("sound", 1);
            SoundManagerController.Instance.StopBackgoundSound();
        }
        else
        {
            BtnSound.GetComponent<Image>().sprite = SpritesSound[0];
            PlayerPrefs.SetInt("sound", 0);
            SoundManagerController.Instance.PlayBackgoundSound(false, 1);

        }
    }
    public void BtnShare(){
        Application.OpenURL("https://space.example/000000000");
    }
    public void ShowVideoAds()
    {

    }
    private void LateUpdate()
    {
        // Reapplied every frame, so any other assignment to targetFrameRate is overridden by the
        // next LateUpdate.
        Application.targetFrameRate = 120;
        // Fires on every press; btnHomeStartGame's own isStartGame guard turns presses during a
        // running session into no-ops.
        if (Input.GetKeyDown(KeyCode.JoystickButton7))
        {
            btnHomeStartGame();
        }
        // Next by joystick only while the next button is shown, so the press that starts a game
        // does not also skip its title card.
        if (btnNextWin.activeInHierarchy && Input.GetKeyDown(KeyCode.JoystickButton7))
        {
            btnNextLv();
        }
        // Home by joystick is only taken on the lose screen of a running session.
        if (PanelLose.activeInHierarchy && isStartGame && Input.GetKeyDown(KeyCode.JoystickButton7))
        {
            btnHome();
        }
    }

    public void Get30Mang()
    {
        // Writes through Instance rather than this, so the value lands on whichever controller
        // last ran Awake; the "TangMang" pref is reset to 0 each time.
        IGameController.Instance.Mang = 30;
        IPlayerController.Instance.ShowMang();
        PlayerPrefs.SetInt("TangMang", 0);
        SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.ThemMang, 1);
    }
    public void Get4kMang()
    {
        // Same steps as Get30Mang with a fixed 4001.
        IGameController.Instance.Mang = 4001;
        IPlayerController.Instance.ShowMang(); 
        PlayerPrefs.SetInt("TangMang", 0);
        SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.ThemMang, 1);
    }
}
