/*
 * Drives the game's main flow through the scene harness: the home panel, the title card, winning a
 * stage, moving between levels, pausing, losing, the sound toggle, the two cheat sequences and
 * button feedback. Each test acts through button clicks, key taps or direct calls on Game and
 * Player. It then advances time with Run or Frames and asserts on which panels are active, the
 * panel texts, the background music and the player's state. Where a click follows a panel change,
 * the tests step one frame first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MainFlowTests : SceneTest
{
    /// <summary>
    /// Each key is tapped as a separate press, so a cheat sequence arrives one input at a time, in
    /// array order.
    /// </summary>
    static void TapAll(params KeyCode[] keys)
    {
        foreach (KeyCode k in keys)
        {
            Tap(k);
        }
    }

    /// <summary>
    /// Ten inputs, the last two on gamepad buttons 1 and 0; CheatCodesSetLives expects entering
    /// them in full to set Mang to 30.
    /// </summary>
    static readonly KeyCode[] Konami = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow,
        KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Joystick1Button1, KeyCode.Joystick1Button0 };
    /// <summary>
    /// Ten letter keys typed in order; after the Konami entry, CheatCodesSetLives expects Mang to
    /// be 4001 once this is typed.
    /// </summary>
    static readonly KeyCode[] HuoQuanJia = { KeyCode.H, KeyCode.U, KeyCode.O, KeyCode.Q, KeyCode.U, KeyCode.A, KeyCode.N, KeyCode.J, KeyCode.I, KeyCode.A };

    /// <summary>Walks the player into a nextmap trigger, as a stage's end would.</summary>
    void ReachNextMap()
    {
        // The trigger sits 0.8 right of and 0.5 above the player, so half a second of walking
        // right is enough to enter it.
        GameObject end = new GameObject("NextMap");
        // The "nextmap" tag is what the win is keyed on here; the collider alone carries no
        // meaning.
        end.tag = "nextmap";
        end.AddComponent<BoxCollider2D>().isTrigger = true;
        end.transform.position = Player.transform.position + new Vector3(0.8f, 0.5f);
        Input.PressKey(KeyCode.RightArrow);
        Run(0.5f);
        Input.ReleaseKey(KeyCode.RightArrow);
        Frames(1);
    }

    [Fact]
    public void StartButtonShowsTheTitleThenStageOne()
    {
        // The Start button first shows the win panel as a title card with the Next button hidden,
        // 5 lives and score 0. The name text changes at 1 s and 2 s, and stage 1 itself appears at
        // 3 s.
        MainScene.Click(S.StartButton);
        Assert.False(Game.PanelHome.activeSelf);
        Assert.True(Game.PanelWin.activeSelf);
        Assert.False(Game.btnNextWin.activeSelf);
        Assert.Equal("5", Game.TxtMangWin.text);
        Assert.Equal("0", Game.TxtScoreWin.text);
        Run(1);
        Assert.Equal("STAGE 1", Game.TxtNameState.text);
        Run(1);
        Assert.Equal("STAGE 1 JUNGLE", Game.TxtNameState.text);
        Run(1);
        Assert.False(Game.PanelWin.activeSelf);
        Assert.True(Game.State[0].activeSelf && Game.DataState[0].activeSelf);
        Assert.True(Game.JoyStickControl.activeSelf && Game.PanelMenu.activeSelf && Game.Player.activeSelf);
        Assert.Equal("SoundState1", S.Sound.BackgroundSound.clip.name);
        Assert.True(S.Sound.BackgroundSound.isPlaying && S.Sound.BackgroundSound.loop);
        Assert.Equal(0.7f, S.Sound.BackgroundSound.volume);
        // The spawn x is 2.5 to the right of the left view edge: -16/9 × 5 + 2.5 ≈ -8.889 + 2.5 =
        // -6.389, at height 5.
        Assert.Equal(new Vector2(-16f / 9 * 5 + 2.5f, 5), (Vector2)Game.Player.transform.position);
        Assert.Equal(0, Player._bulletIndex);
        Run(1.5f);
        // After 1.5 more seconds, the player has fallen from y 5 to the stage 1 floor at -2.5.
        Assert.Equal(-2.5f, Game.Player.transform.position.y, 2);
    }

    [Fact]
    public void GamepadStartStartsOnceAndLaterGoesToTheNextStage()
    {
        // Gamepad button 7 acts as Start: the first tap opens the title card, with the player
        // still hidden.
        Tap(KeyCode.Joystick1Button7);
        Assert.True(Game.PanelWin.activeSelf);
        Assert.False(Game.Player.activeSelf);
        Run(1);
        // A second tap during the title card is ignored: the level stays 1 and the player stays
        // hidden.
        Tap(KeyCode.Joystick1Button7);
        Assert.True(Game.PanelWin.activeSelf);
        Assert.False(Game.Player.activeSelf);
        Assert.Equal(1, Game.level);
        Run(2);
        Assert.True(Game.Player.activeSelf);
        // While playing, Start neither skips nor restarts the stage.
        Tap(KeyCode.Joystick1Button7);
        Assert.True(Game.State[0].activeSelf);
        Assert.Equal(1, Game.level);

        // Once CheckWin has run, Start does what the Next button does and shows State[1].
        Game.CheckWin();
        Tap(KeyCode.Joystick1Button7);
        Assert.True(Game.State[1].activeSelf);
        Assert.True(Game.Player.activeSelf);

        // On a loss, Start goes home only once the lose panel shows.
        Game.Mang = 1;
        // The last life is lost here; a tap at 1 s does nothing, and only a tap after about 2.1 s,
        // once the lose panel is up, goes home.
        Player.Xulymang();
        Run(1);
        Tap(KeyCode.Joystick1Button7);
        Assert.False(Game.PanelHome.activeSelf);
        Run(1.1f);
        Tap(KeyCode.Joystick1Button7);
        Assert.True(Game.PanelHome.activeSelf);
        Assert.False(Game.PanelLose.activeSelf);
    }

    [Fact]
    public void NextMapWinsTheStageAndNextStartsStageTwo()
    {
        StartStage1();
        // The score is set before the win so the win panel's score and hi-score texts can be
        // checked as "300".
        Game.Score = 300;
        ReachNextMap();
        Assert.True(Game.PanelWin.activeSelf && Game.btnNextWin.activeSelf);
        // The level is already 2 the moment the trigger is reached, before any Next click.
        Assert.Equal(2, Game.level);
        Assert.False(Game.Player.activeSelf || Game.JoyStickControl.activeSelf || Game.PanelMenu.activeSelf);
        Assert.False(Game.State[0].activeSelf);
        Assert.Equal("300", Game.TxtScoreWin.text);
        Assert.Equal("5", Game.TxtMangWin.text);
        Assert.Equal("300", Game.TxtHiScoreWin.text);
        // Two seconds later the title card shows the stage 2 name.
        Run(2);
        Assert.Equal("STAGE 2 BASE 1", Game.TxtNameState.text);

        // Next starts stage 2 with the player at the origin, SoundState24 looping and botDie
        // hidden.
        MainScene.Click(S.NextButton);
        Assert.False(Game.PanelWin.activeSelf);
        Assert.True(Game.State[1].activeSelf && Game.DataState[1].activeSelf && Game.Player.activeSelf);
        Assert.True(Game.JoyStickControl.activeSelf && Game.PanelMenu.activeSelf);
        Assert.Equal(Vector2.zero, (Vector2)Game.Player.transform.position);
        Assert.Equal("SoundState24", S.Sound.BackgroundSound.clip.name);
        Assert.True(S.Sound.BackgroundSound.loop);
        Assert.False(Game.botDie.activeSelf);
    }

    [Fact]
    public void EachLevelHasItsStartMusicAndStageData()
    {
        StartStage1();
        // A pickup spawned before the win is expected to be hidden by CheckWin.
        GameObject pickup = Game.ItemDanM.Spawn(Vector3.zero);
        // Setting level directly, then CheckWin and Next, brings up the following stage's setup:
        // botDie shown, spawn at the origin and the SoundState3 music.
        Game.level = 2;
        Game.CheckWin();
        Assert.False(pickup.activeSelf);
        Frames(1);
        MainScene.Click(S.NextButton);
        Assert.True(Game.botDie.activeSelf);
        Assert.Equal(Vector2.zero, (Vector2)Game.Player.transform.position);
        Assert.Equal("SoundState3", S.Sound.BackgroundSound.clip.name);

        Game.level = 5;
        // DataState[5] is switched off first, so the check after Next shows that the click turned
        // it back on.
        Game.DataState[5].SetActive(false);
        Game.CheckWin();
        Frames(1);
        MainScene.Click(S.NextButton);
        // Here the spawn is 2 units right of the left view edge, not 2.5 as on stage 1.
        Assert.Equal(new Vector2(-16f / 9 * 5 + 2f, 5), (Vector2)Game.Player.transform.position);
        Assert.Equal("SoundState5", S.Sound.BackgroundSound.clip.name);
        Assert.True(Game.DataState[5].activeSelf);

        Run(2);
        // With level at 8, CheckWin moves it to 9. That stage's title text is empty, and Next
        // shows State[8] without the player or the menu.
        Game.level = 8;
        Game.CheckWin();
        Assert.Equal(9, Game.level);
        Run(2);
        Assert.Equal("", Game.TxtNameState.text);
        MainScene.Click(S.NextButton);
        Assert.True(Game.State[8].activeSelf);
        Assert.False(Game.Player.activeSelf || Game.PanelMenu.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeUntilContinueAndHomeResets()
    {
        StartStage1();
        // _baove is set at the start of stage 1; the Run(5) while paused leaves it set, because
        // timeScale is 0.
        Assert.True(Player._baove);
        MainScene.Click(S.PauseButton);
        Assert.True(Game.PanelPause.activeSelf);
        Assert.False(Game.BtnPause.activeSelf || Game.JoyStickControl.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains(S.Sound.SoundPause, S.Sound.EffectSound.OneShots);
        Run(5);
        Assert.True(Player._baove);
        Frames(1);

        // After Continue, timeScale is back to 1 and 3 seconds are enough for _baove to clear.
        MainScene.Click(S.ContinueButton);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Game.PanelPause.activeSelf);
        Assert.True(Game.BtnPause.activeSelf && Game.JoyStickControl.activeSelf);
        Run(3);
        Assert.False(Player._baove);

        // The player is parented to a platform so the Home path can be seen to detach it.
        GameObject platform = new GameObject("Platform");
        Game.Player.transform.SetParent(platform.transform);
        MainScene.Click(S.PauseButton);
        Frames(1);
        // Home from pause restores timeScale to 1, hides the stage and plays SoundHome once,
        // without looping.
        MainScene.Click(S.PauseHomeButton);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Game.PanelHome.activeSelf);
        Assert.False(Game.PanelPause.activeSelf || Game.PanelMenu.activeSelf || Game.Player.activeSelf || Game.State[0].activeSelf);
        Assert.Null(Game.Player.transform.parent);
        Assert.Equal("SoundHome", S.Sound.BackgroundSound.clip.name);
        Assert.True(S.Sound.BackgroundSound.isPlaying);
        Assert.False(S.Sound.BackgroundSound.loop);

        Frames(1);
        // Start works again after returning home.
        MainScene.Click(S.StartButton);
        Assert.True(Game.PanelWin.activeSelf);
    }

    [Fact]
    public void PauseIsRefusedAfterAWinOrALossAndTheLosePanelGoesHome()
    {
        // After a win, btnPause and CheckLose have no effect: no pause panel, and checklose stays
        // false.
        StartStage1();
        Game.CheckWin();
        Game.btnPause();
        Game.CheckLose();
        Assert.False(Game.PanelPause.activeSelf || Game.checklose);
        Frames(1);
        MainScene.Click(S.NextButton);

        // During a loss, pause is refused and time keeps running; the lose panel appears by 2.1 s,
        // and its Home button clears isStartGame.
        Game.Mang = 1;
        Player.Xulymang();
        Game.btnPause();
        Assert.False(Game.PanelPause.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Run(2.1f);
        Assert.True(Game.PanelLose.activeSelf);
        Frames(1);
        MainScene.Click(S.LoseHomeButton);
        Assert.True(Game.PanelHome.activeSelf);
        Assert.False(Game.PanelLose.activeSelf);
        Assert.False(Game.isStartGame);
    }

    [Fact]
    public void SoundOffIsKeptAcrossARestartAndPlaysNothing()
    {
        // From the default state, one click turns sound off: the "sound" pref becomes 1 and the
        // button shows the SoundOff sprite.
        MainScene.Click(S.SoundButton);
        Assert.Equal(1, PlayerPrefs.GetInt("sound"));
        Assert.Equal("SoundOff", S.SoundButton.GetComponent<Image>().sprite.name);

        // The scene is rebuilt from scratch; the setting survives because it lives in PlayerPrefs.
        S = MainScene.Build();
        Frames(1);
        Assert.Equal("SoundOff", S.SoundButton.GetComponent<Image>().sprite.name);
        MainScene.Click(S.SoundButton);
        Assert.True(S.Sound.BackgroundSound.isPlaying); // the first home screen has its music
        MainScene.Click(S.SoundButton);
        // With sound off, the stage plays no music, and firing with Z records no one-shot sounds.
        StartStage1();
        Tap(KeyCode.Z);
        Assert.False(S.Sound.BackgroundSound.isPlaying);
        Assert.Empty(S.Sound.EffectSound.OneShots);

        MainScene.Click(S.PauseButton);
        Frames(1);
        MainScene.Click(S.PauseHomeButton);
        Assert.False(S.Sound.BackgroundSound.isPlaying);
        Frames(1);
        // Turning sound on from home writes 0 to the pref, shows the SoundOn sprite and starts
        // SoundHome.
        MainScene.Click(S.SoundButton);
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Equal("SoundOn", S.SoundButton.GetComponent<Image>().sprite.name);
        Assert.True(S.Sound.BackgroundSound.isPlaying);
        Assert.Equal("SoundHome", S.Sound.BackgroundSound.clip.name);

        MainScene.Click(S.SoundButton);
        Assert.False(S.Sound.BackgroundSound.isPlaying);
    }

    [Fact]
    public void CheatCodesSetLives()
    {
        StartStage1();
        // TangMang is set beforehand so the test can see the cheat reset it to 0.
        PlayerPrefs.SetInt("TangMang", 900);
        TapAll(Konami);
        Assert.Equal(30, Game.Mang);
        Assert.Equal(0, PlayerPrefs.GetInt("TangMang"));
        Assert.Contains(S.Sound.ThemMang, S.Sound.EffectSound.OneShots);
        int icons = 0;
        // All 30 child icons under MangPlayer must be active to match the 30 lives.
        foreach (Transform icon in IconsOf(Player.MangPlayer))
        {
            icons += icon.gameObject.activeSelf ? 1 : 0;
        }
        Assert.Equal(30, icons);

        TapAll(HuoQuanJia);
        Assert.Equal(4001, Game.Mang);
    }

    /// <summary>
    /// Lazily yields the parent's children in index order.
    /// </summary>
    static System.Collections.Generic.IEnumerable<Transform> IconsOf(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            yield return parent.GetChild(i);
        }
    }

    [Fact]
    public void AWrongInputOrAPauseOfOverTwoSecondsResetsTheSequence()
    {
        StartStage1();
        // A wrong "Up" counts as the first step again.
        TapAll(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.UpArrow);
        // Together with the Up tapped just before, these taps complete the Konami sequence, so
        // lives reach 30.
        TapAll(KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow,
            KeyCode.RightArrow, KeyCode.Joystick1Button1, KeyCode.Joystick1Button0);
        Assert.Equal(30, Game.Mang);

        Game.Mang = 5;
        // An N after H U O Q breaks the sequence, so U A N J I A alone completes nothing and Mang
        // stays 5.
        TapAll(KeyCode.H, KeyCode.U, KeyCode.O, KeyCode.Q, KeyCode.N);
        TapAll(KeyCode.U, KeyCode.A, KeyCode.N, KeyCode.J, KeyCode.I, KeyCode.A);
        Assert.Equal(5, Game.Mang);

        TapAll(KeyCode.H, KeyCode.U, KeyCode.O, KeyCode.Q, KeyCode.U);
        // A gap of more than two seconds between the halves also resets the sequence.
        Run(2.1f);
        TapAll(KeyCode.A, KeyCode.N, KeyCode.J, KeyCode.I, KeyCode.A);
        Assert.Equal(5, Game.Mang);
    }

    [Fact]
    public void ShareOpensTheShareAddress()
    {
        // The Share button is expected to open one fixed address through Application.OpenURL.
        MainScene.Click(S.ShareButton);
        Assert.Equal("https://space.example/000000000", Application.OpenedURL);
    }

    [Fact]
    public void ButtonsShowThePressedLookAndForwardTheirEvents()
    {
        // The pressed look is shown on the "Animation" child's Image, and the button itself is
        // scaled.
        ButtonControl b = S.StartButton;
        Image look = b.transform.Find("Animation").GetComponent<Image>();
        int down = 0, up = 0, enter = 0, exit = 0;
        b.OnPointerDownEvent.AddListener(() => down++);
        b.OnPointerUpEvent.AddListener(() => up++);
        b.OnEnterEvent.AddListener(() => enter++);
        b.OnExitEvent.AddListener(() => exit++);
        PointerEventData e = new PointerEventData();

        // Enter and exit swap the sprite and scale to 0.9 and back; down and up swap the colour
        // and the scale. Each handler fires its event once.
        b.OnPointerEnter(e);
        Assert.Same(b.PressSprite, look.sprite);
        Assert.Equal(0.9f, b.transform.localScale.x, 4);
        b.OnPointerExit(e);
        Assert.Same(b.NormalSprite, look.sprite);
        Assert.Equal(1, b.transform.localScale.x, 4);
        b.OnPointerDown(e);
        Assert.Equal(b.PressColor, look.color);
        Assert.Equal(0.9f, b.transform.localScale.y, 4);
        b.OnPointerUp(e);
        Assert.Equal(b.NormalColor, look.color);
        Assert.Equal(1, b.transform.localScale.y, 4);
        Assert.Equal((1, 1, 1, 1), (down, up, enter, exit));

        // With ScaleWhenPress off, a press leaves the scale at 1.
        b.ScaleWhenPress = false;
        b.OnPointerDown(e);
        Assert.Equal(1, b.transform.localScale.x, 4);
        Assert.False(Game.isStartGame);
        // Clicking the Start button is what sets isStartGame.
        b.OnPointerClick(e);
        Assert.True(Game.isStartGame);
    }
}
