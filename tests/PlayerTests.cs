/*
 * Exercises the player through keys, the touch stick, pickups, enemies, level colliders and the
 * camera, mostly by comparing positions, angles and counts against the camera and the aim anchors.
 * Box builds level pieces at run time, either triggers or solid ground. Ready brings stage 1 to a
 * standing player, and Next advances one stage through CheckWin and the Next button. Fire recycles
 * the existing shots of a tag, holds the fire key for one frame and returns the single new shot,
 * so each check reads only that shot. Touch sets the touch point on Input before calling a stick
 * handler, because the event it passes carries no position.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The player: keys and the touch stick through the example's scene.</summary>
public class PlayerTests : SceneTest
{
    /// <summary>
    /// Horizontal distance from the camera centre to the view edge, 16/9 × 5 ≈ 8.889; the left
    /// bound the tests expect is Cam.x - CamW + 0.5.
    /// </summary>
    const float CamW = 16f / 9 * 5;
    Vector3 Pos => Player.transform.position;
    Vector3 Cam => S.Camera.transform.position;
    Vector2 Thumb => S.Stick.Thumb.anchoredPosition;
    Vector2 Base => S.Stick.Joytick.anchoredPosition;
    /// <summary>
    /// FindGameObjectsWithTag returns only active objects, so recycled shots drop out of every
    /// count taken with it.
    /// </summary>
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    static float Angle(BulletMove b) => b.transform.eulerAngles.z;
    /// <summary>
    /// Passes when the two points are less than 0.01 apart, and prints both on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

    /// <summary>A level-layout collider: a trigger, or solid ground on the ground layer.</summary>
    static GameObject Box(string tag, Vector3 at, float w = 1, float h = 1, bool ground = false)
    {
        // The tag doubles as the object's name. Ground pieces go on MainScene.GroundLayer with a
        // solid collider; all others are triggers on layer 0.
        GameObject g = new GameObject(tag) { tag = tag, layer = ground ? MainScene.GroundLayer : 0 };
        g.transform.position = at;
        BoxCollider2D c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = !ground;
        return g;
    }

    /// <summary>The player standing on stage 1's floor, with the start's blink over.</summary>
    void Ready()
    {
        StartStage1();
        // Ready then asserts the floor height, so a change in spawn or fall timing fails here
        // first.
        Run(2.5f);
        Assert.Equal(-2.5f, Pos.y, 2);
    }

    void Next()
    {
        // One frame passes between the win and the click, as in the flow tests.
        Game.CheckWin();
        Frames(1);
        MainScene.Click(S.NextButton);
    }

    static void Hold(float seconds, KeyCode key)
    {
        Input.PressKey(key);
        Run(seconds);
        // Release also steps a frame, so the key-up is seen before the caller goes on.
        Release(key);
    }

    static void Press(KeyCode key) { Input.PressKey(key); Frames(1); }
    static void Release(KeyCode key) { Input.ReleaseKey(key); Frames(1); }

    static void Touch(Action<PointerEventData> handler, float x, float y)
    {
        Input.SetTouches(new Vector2(x, y));
        // The empty PointerEventData carries no position; the point the handler sees comes from
        // the touch set on Input.
        handler(new PointerEventData());
    }

    /// <summary>Clears the tag's shots, presses Z for one frame and returns the one new shot as it leaves.</summary>
    static BulletMove Fire(string tag = "danThuong", KeyCode key = KeyCode.Z)
    {
        // Old shots are recycled first, so the tag afterwards holds only what this press created.
        foreach (GameObject g in Tagged(tag)) g.Recycle();
        Input.PressKey(key);
        Frames(1);
        Input.ReleaseKey(key);
        GameObject[] shots = Tagged(tag);
        // Returns null when no shot or several shots appear; the tests use null to show that a
        // shot was refused.
        return shots.Length == 1 ? shots[0].GetComponent<BulletMove>() : null;
    }

    /// <summary>A shot taken again from the pool may already have made its first step in the frame it was fired.</summary>
    static void LeftFrom(Vector3 from, BulletMove b)
    {
        Vector3 d = b.transform.position - from;
        // Accepts the shot either still at its origin or one step on, where Direct / 60 is one
        // frame's move at 60 frames a second.
        Assert.True(d.magnitude < 1e-4f || (d - b.Direct / 60).magnitude < 1e-4f, from + " -> " + b.transform.position);
    }

    /// <summary>The highest point a shot reaches before it is recycled.</summary>
    static float Peak(BulletMove b)
    {
        float y = b.transform.position.y;
        // Stops after 600 frames at most. The returned y is the shot's last position while it was
        // still active.
        for (int i = 0; i < 600 && b.gameObject.activeSelf; i++)
        {
            y = b.transform.position.y;
            Frames(1);
        }
        Assert.False(b.gameObject.activeSelf);
        return y;
    }

    [Fact]
    public void ArrowsMoveAimCrouchAndKeepThePlayerInView()
    {
        Ready();
        float x = Pos.x;
        Input.PressKey(KeyCode.RightArrow);
        Run(1);
        // One second of walking covers _moveSpeed units, so _moveSpeed is a per-second speed.
        Assert.Equal(x + Player._moveSpeed, Pos.x, 2);
        Assert.Equal(1, Player.ani);
        Input.ReleaseKey(KeyCode.RightArrow);
        Press(KeyCode.UpArrow);
        x = Pos.x;
        // Holding Up roots the player in place, with ani 8 and aim anchor 2.
        Frames(5);
        Assert.Equal(x, Pos.x);
        Assert.Equal(8, Player.ani);
        Assert.Equal(2, Player.AttackPosIndex);
        Input.ReleaseKey(KeyCode.UpArrow);
        Press(KeyCode.DownArrow);
        // Crouching gives ani 6 and anchor 4; releasing Down returns both to 0.
        Assert.True(Player._isDown);
        Assert.Equal(6, Player.ani);
        Assert.Equal(4, Player.AttackPosIndex);
        Release(KeyCode.DownArrow);
        Assert.False(Player._isDown);
        Assert.Equal(0, Player.ani);
        Assert.Equal(0, Player.AttackPosIndex);
        Assert.False(Player.PlayerRender.flipX);

        Hold(4, KeyCode.LeftArrow);
        Assert.True(Player.PlayerRender.flipX);
        // Four seconds of walking left ends 0.5 inside the left view edge, because the camera does
        // not scroll back.
        Assert.Equal(Cam.x - CamW + 0.5f, Pos.x, 3);
    }

    [Fact]
    public void TouchStickInStaticModeDrivesThePlayerAndTheBaseGoesHome()
    {
        Ready();
        Assert.Equal(60, S.Stick.Radius);
        float x = Pos.x;
        // In static mode, a touch 100 to the right of the base at (150,150) gives a Delta of
        // (1,0).
        Touch(S.Stick.OnPointerDown, 250, 150);
        Assert.Equal(new Vector2(1, 0), S.Stick.Delta);
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            Touch(S.Stick.OnDrag, 250, 150);
        }
        // The thumb is clamped to the 60 radius: 150 + 60 = 210.
        Near(new Vector2(210, 150), Thumb);
        Assert.Equal(x + 0.5f, Pos.x, 2);
        Assert.Equal(1, Player.ani);
        Touch(S.Stick.OnPointerUp, 250, 150);
        Assert.Equal(0, Player.ani);
        Frames(1);
        // One frame after release, the thumb is back on the base and the player stops where it
        // was.
        Assert.Equal(new Vector2(150, 150), Thumb);
        Assert.Equal(x + 0.5f, Pos.x, 2);
    }

    [Fact]
    public void TouchStickDynamicModesPlaceBaseAndThumbAndIgnoreTouchesOutsideTheArea()
    {
        Ready();
        S.Stick.JoytickMode = JoytickMode.Dynamic1;
        // Dynamic1 puts the thumb on the touch and the base one radius behind it: 350 - 60 = 290.
        Touch(S.Stick.OnPointerDown, 350, 150);
        Assert.Equal(new Vector2(350, 150), Thumb);
        Assert.Equal(new Vector2(290, 150), Base);
        Touch(S.Stick.OnPointerUp, 350, 150);
        Frames(1);
        Assert.Equal(new Vector2(150, 150), Base);

        S.Stick.JoytickMode = JoytickMode.Dynamic2;
        // Dynamic2 moves the base to the touch point itself, so Delta starts at zero.
        Touch(S.Stick.OnPointerDown, 350, 150);
        Assert.Equal(new Vector2(350, 150), Base);
        Assert.Equal(Vector2.zero, S.Stick.Delta);
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            Touch(S.Stick.OnDrag, 350, 250);
        }
        Assert.Equal(new Vector2(350, 150), Base);
        // Dragging 100 up leaves the base in place and clamps the thumb at 150 + 60 = 210. The
        // angle reads 90 and the player aims up (ani 8).
        Near(new Vector2(350, 210), Thumb);
        Assert.Equal(90, S.Stick.GetAngle());
        Assert.Equal(8, Player.ani);
        Touch(S.Stick.OnPointerUp, 350, 250);
        Frames(1);

        S.Stick.JoytickMode = JoytickMode.Dynamic3;
        // In Dynamic3 the base trails the thumb: with the thumb at y 250, the base is pulled to
        // 250 - 60 = 190.
        Touch(S.Stick.OnPointerDown, 350, 150);
        Assert.Equal(new Vector2(350, 150), Base);
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            Touch(S.Stick.OnDrag, 350, 250);
        }
        Near(new Vector2(350, 250), Thumb);
        Near(new Vector2(350, 190), Base);
        // Above the stick's area (the lower-left quarter): the last point is kept.
        Touch(S.Stick.OnDrag, 350, 500);
        Frames(5);
        Near(new Vector2(350, 250), Thumb);
    }

    [Fact]
    public void XJumpsAndLandsAndDownWithGamepadJumpDropsThroughAPlatform()
    {
        Ready();
        // A jump sets ani 10 and an upward speed close to _jump.
        Tap(KeyCode.X);
        Assert.True(Player._isJumping);
        Assert.Equal(10, Player.ani);
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y > Player._jump - 1);
        Run(0.75f);
        Assert.True(Player._isJumping);
        // The jump flag clears between 0.75 s and 0.8 s, while the player is still above y 0.
        Run(0.05f);
        Assert.False(Player._isJumping);
        Assert.True(Pos.y > 0);
        Run(1.5f);
        Assert.Equal(-2.5f, Pos.y, 2);
        // On the stage floor, Down with X does not drop the player through.
        Press(KeyCode.DownArrow);
        Tap(KeyCode.X);
        Run(1);
        Assert.Equal(-2.5f, Pos.y, 2);

        CircleCollider2D foot = Player.boxdung.GetComponent<CircleCollider2D>();
        // A thin ground piece at y 0; the player rests on it at y 0.1.
        Box("Land", new Vector3(Pos.x, 0), 3, 0.2f, true);
        Player.transform.position = new Vector3(Pos.x, 0.5f);
        Run(1);
        Assert.Equal(0.1f, Pos.y, 2);
        Press(KeyCode.DownArrow);
        // Down with gamepad button 1 disables the foot collider and drops the player without a
        // jump. The collider is back on once the floor is reached.
        Tap(KeyCode.Joystick1Button1);
        Assert.False(foot.enabled);
        Assert.False(Player._isJumping);
        Run(1);
        Assert.True(foot.enabled);
        Assert.Equal(-2.5f, Pos.y, 2);
    }

    [Fact]
    public void JumpIsRefusedInTheAirAndOnWater()
    {
        Ready();
        Tap(KeyCode.X);
        Run(0.3f);
        // A second X in mid-air adds no lift: the vertical speed stays well below _jump.
        Tap(KeyCode.X);
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.y < Player._jump - 3);
        Run(2);
        Box("Water", new Vector3(Pos.x, 0), 3, 0.2f, true);
        Player.transform.position = new Vector3(Pos.x, 0.5f);
        Run(1);
        Assert.Equal(0.1f, Pos.y, 2);
        // The clip is cleared so the Null check shows that the refused jump on Water assigned no
        // jump sound.
        Player.audioSource.clip = null;
        Tap(KeyCode.X);
        Assert.False(Player._isJumping);
        Assert.Null(Player.audioSource.clip);
    }

    [Fact]
    public void ZFiresFromTheAimAnchorAndTheShotIsCulledAtTheViewEdge()
    {
        Ready();
        BulletMove b = Fire();
        // A plain shot leaves from AttackPos1[0] at angle 0 with Direct (Speed, 0).
        Assert.Equal(Player.AttackPos1[0].position, b.transform.position);
        Assert.Equal(0, Angle(b));
        Assert.Equal(new Vector3(b.Speed, 0), b.Direct);
        Assert.Equal(2, Player.ani);
        Assert.Equal("SoundDanP", S.Sound.EffectSound.OneShots.Last().name);
        float edge = Cam.x + CamW;
        // The run stops 0.05 s before the shot reaches the right view edge, where it is still
        // active; 0.1 s later it has been culled.
        Run((edge - b.transform.position.x) / b.Speed - 0.05f);
        Assert.True(b.gameObject.activeSelf);
        Run(0.1f);
        Assert.False(b.gameObject.activeSelf);
    }

    [Fact]
    public void AimSetsTheShotAngleAndAnchorAndFacingLeftMirrorsIt()
    {
        Ready();
        // AnItemR lifts the lock on rapid presses, so every Fire in the loop produces a shot.
        Player.AnItemR = true;
        (KeyCode[] keys, float angle, int anchor)[] aims =
        {
            (new[] { KeyCode.UpArrow, KeyCode.RightArrow }, 40, 1),
            (new[] { KeyCode.UpArrow }, 90, 2),
            (new[] { KeyCode.DownArrow, KeyCode.RightArrow }, 320, 3),
            (new[] { KeyCode.DownArrow }, 0, 4),
            (new[] { KeyCode.UpArrow, KeyCode.LeftArrow }, 145, 1),
            (new[] { KeyCode.DownArrow, KeyCode.LeftArrow }, 215, 3),
            (new[] { KeyCode.LeftArrow }, 180, 0),
        };
        foreach ((KeyCode[] keys, float angle, int anchor) in aims)
        {
            foreach (KeyCode k in keys) Input.PressKey(k);
            Frames(1);
            Transform a = Player.AttackPos1[anchor];
            // When facing left, the anchor's x is reflected through its parent by subtracting
            // twice its local x, and y is raised by 0.1.
            Vector3 from = Player.PlayerRender.flipX ? new Vector3(a.position.x - a.localPosition.x * 2, a.position.y + 0.1f) : a.position;
            BulletMove b = Fire();
            Assert.Equal(angle, Angle(b), 3);
            LeftFrom(from, b);
            foreach (KeyCode k in keys) Input.ReleaseKey(k);
            Frames(1);
        }
        // Left was the last direction held, so a plain shot now goes at 180.
        Assert.Equal(180, Angle(Fire()));
        Tap(KeyCode.X);
        // Down pressed during a jump uses anchor 5 and fires straight down, at 270.
        Press(KeyCode.DownArrow);
        Assert.Equal(5, Player.AttackPosIndex);
        Assert.Equal(270, Angle(Fire()), 3);
    }

    [Fact]
    public void WeaponsMHoldsFireFSpinsSFansFiveAndGamepadAFires()
    {
        Ready();
        Player.AnItemR = true;
        Player._bulletIndex = 1;
        // The M weapon (_bulletIndex 1) fires nothing on the press frame, then one shot every 0.2
        // s while held.
        Press(KeyCode.Z);
        Assert.Empty(Tagged("danM"));
        Run(0.2f);
        Assert.Single(Tagged("danM"));
        Run(0.2f);
        Assert.Equal(2, Tagged("danM").Length);
        Input.ReleaseKey(KeyCode.Z);
        Run(0.6f);
        // After release, one more shot still appears within 0.6 s, making three, and the last
        // sound is DanF.
        Assert.Equal(3, Tagged("danM").Length);
        Assert.Equal("DanF", S.Sound.EffectSound.OneShots.Last().name);
        // Press, release and press again within 0.2 s: one hold-fire loop, not two.
        foreach (GameObject g in Tagged("danM")) g.Recycle();
        Press(KeyCode.Z);
        Release(KeyCode.Z);
        Press(KeyCode.Z);
        Run(0.5f);
        // Two shots in 0.5 s means only one firing loop is running.
        Assert.Equal(2, Tagged("danM").Length);
        Release(KeyCode.Z);
        Run(0.2f);

        Player._bulletIndex = 3;
        Bullet4 f = (Bullet4)Fire("danF");
        Frames(3);
        // After three frames, the F shot's Direct is still horizontal while its BulletTransform
        // has turned to 270.
        Assert.Equal(new Vector3(f.Speed, 0), f.Direct);
        Assert.Equal(270, f.BulletTransform.eulerAngles.z, 3);

        Player._bulletIndex = 4;
        // Gamepad button 0 also fires; the S weapon makes five shots at 0, ±8 and ±16 degrees (344
        // and 352 are -16 and -8), each with speed 10.
        Fire("danS", KeyCode.Joystick1Button0);
        GameObject[] fan = Tagged("danS");
        Assert.Equal(new float[] { 0, 8, 16, 344, 352 }, fan.Select(s => (float)Math.Round(s.transform.eulerAngles.z)).OrderBy(a => a));
        Assert.All(fan, s => Assert.Equal(10, s.GetComponent<BulletMove>().Direct.magnitude, 3));
        Assert.Equal("DanS", S.Sound.EffectSound.OneShots.Last().name);
    }

    [Fact]
    public void WithoutRTheFourthPressInARowIsLockedForAShortWhileWithRNever()
    {
        Ready();
        // Without R, the fourth quick tap is locked: only three shot sounds. After 0.3 s a tap
        // fires again.
        for (int i = 0; i < 4; i++) Tap(KeyCode.Z);
        Assert.Equal(3, Player.audioSource.OneShots.Count);
        Run(0.3f);
        Tap(KeyCode.Z);
        Assert.Equal(4, Player.audioSource.OneShots.Count);
        Player.AnItemR = true;
        // With R, all six taps fire: 4 + 6 = 10 sounds.
        for (int i = 0; i < 6; i++) Tap(KeyCode.Z);
        Assert.Equal(10, Player.audioSource.OneShots.Count);
    }

    [Fact]
    public void PickupsChangeWeaponGiveRAndBlinkAndAreRecycled()
    {
        Ready();
        (GameObject item, int weapon)[] weapons = { (Game.ItemDanS, 4), (Game.ItemDanL, 2), (Game.ItemDanM, 1), (Game.ItemDanF, 3) };
        foreach ((GameObject prefab, int weapon) in weapons)
        {
            int sounds = S.Sound.EffectSound.OneShots.Count;
            GameObject item = prefab.Spawn(Pos);
            Frames(1);
            Assert.Equal(weapon, Player._bulletIndex);
            Assert.False(item.activeSelf);
            // Each weapon pickup sets _bulletIndex, is hidden and plays Nhatdan then Getprop, in
            // that order.
            Assert.Equal(new[] { "Nhatdan", "Getprop" }, S.Sound.EffectSound.OneShots.Skip(sounds).Select(c => c.name));
        }
        Game.ItemDanR.Spawn(Pos);
        Frames(1);
        Assert.True(Player.AnItemR);
        Assert.False(Player._baove);
        // The B pickup sets _baove, and R sets AnItemR.
        Game.ItemDanB.Spawn(Pos);
        Frames(1);
        Assert.True(Player._baove);

        // Once checkwin is set, a pickup is neither collected nor applied: the weapon stays 3,
        // from the last pickup in the loop.
        Game.checkwin = true;
        GameObject late = Game.ItemDanS.Spawn(Pos);
        Frames(1);
        Assert.True(late.activeSelf);
        Assert.Equal(3, Player._bulletIndex);
    }

    [Fact]
    public void EnemyContactCostsALifeThenRespawnAndTheLastLifeShowsLose()
    {
        Ready();
        Player._bulletIndex = 2;
        Player.AnItemR = true;
        // Walking right for 1.5 s reaches the trigger 2 units ahead.
        GameObject enemy = Box("enemy", Pos + new Vector3(2, 0.5f), 1, 2);
        Hold(1.5f, KeyCode.RightArrow);
        // One contact costs one life and hides one of the life icons.
        Assert.Equal(4, Game.Mang);
        Transform icons = Player.MangPlayer;
        Assert.Equal(4, Enumerable.Range(0, icons.childCount).Count(i => icons.GetChild(i).gameObject.activeSelf));
        Assert.True(Player.checkdie);
        Assert.Equal(11, Player.ani);
        Assert.Equal("Chet", S.Sound.EffectSound.OneShots.Last().name);
        Assert.Equal("Die", Player.audioSource.clip.name);
        // The player stays dead at 2.5 s and respawns by 3 s at Cam.x - 2, between y 2 and 3.1.
        // The respawn resets the weapon to 0, drops R and sets _baove.
        Run(2.5f);
        Assert.True(Player.checkdie);
        Run(0.5f);
        Assert.False(Player.checkdie);
        Assert.Equal(Cam.x - 2, Pos.x, 3);
        Assert.InRange(Pos.y, 2, -2.9f + 6);
        Assert.Equal(0, Player._bulletIndex);
        Assert.False(Player.AnItemR);
        Assert.True(Player._baove);
        // _baove lasts more than 3 s and less than 4 s after the respawn.
        Run(3);
        Assert.True(Player._baove);
        Run(1);
        Assert.False(Player._baove);

        Game.Mang = 1;
        // Losing the last life switches to non-looping SoundLose at once; the lose panel appears
        // between 1.9 and 2.1 s with score "0".
        enemy.transform.position = Pos;
        Frames(1);
        Assert.Equal(0, Game.Mang);
        Assert.Equal("SoundLose", S.Sound.BackgroundSound.clip.name);
        Assert.False(S.Sound.BackgroundSound.loop);
        Assert.False(Game.JoyStickControl.activeSelf);
        Run(1.9f);
        Assert.False(Game.PanelLose.activeSelf);
        Run(0.2f);
        Assert.True(Game.PanelLose.activeSelf);
        Assert.False(Game.Player.activeSelf);
        Assert.Equal("0", Game.TxtScoreLose.text);
    }

    [Fact]
    public void BlinkSparesThePlayerButBoxdieDoesNotAndADeathCountsOnce()
    {
        Ready();
        Game.ItemDanB.Spawn(Pos);
        Frames(1);
        // With _baove set, enemy contact costs nothing.
        Box("enemy", Pos + Vector3.up * 0.5f);
        Frames(1);
        Assert.Equal(5, Game.Mang);
        // A boxdie costs a life even with _baove set, and a second one during the death costs no
        // further life.
        Box("boxdie", Pos + Vector3.right, 0.5f, 0.5f);
        Hold(2, KeyCode.RightArrow);
        Assert.Equal(4, Game.Mang);
        Assert.True(Player.checkdie);
        Box("boxdie", Pos + Vector3.up * 0.5f);
        Frames(1);
        Assert.Equal(4, Game.Mang);
    }

    [Fact]
    public void OnOtherGroundDownShotsAreRefusedAndADeathFallsThroughButBedaCarriesThePlayer()
    {
        Ready();
        // A "beda" ground piece parents the player, so moving it 1 right carries the player from
        // -4 to -3.
        GameObject beda = Box("beda", new Vector3(-4, 0), 2, 0.2f, true);
        Player.transform.position = new Vector3(-4, 0.5f);
        Run(1);
        Assert.Same(beda.transform, Player.transform.parent);
        beda.transform.position += Vector3.right;
        Frames(1);
        Assert.Equal(-3, Pos.x, 3);

        Box("Untagged", new Vector3(2, 0), 2, 0.2f, true);
        Player.transform.position = new Vector3(2, 0.5f);
        Run(1);
        Assert.Equal(0.1f, Pos.y, 2);
        // On untagged ground, a shot with Down held is refused, while a standing shot fires.
        Press(KeyCode.DownArrow);
        Assert.Null(Fire());
        Release(KeyCode.DownArrow);
        Assert.NotNull(Fire());
        Player._bulletIndex = 1;
        Input.PressKey(KeyCode.Z);
        Run(0.3f);
        // With Down pressed part-way through an M hold, only two shots exist after 0.8 s.
        Input.PressKey(KeyCode.DownArrow);
        Run(0.5f);
        Assert.Equal(2, Tagged("danM").Length);
        Input.ReleaseKey(KeyCode.Z);
        Release(KeyCode.DownArrow);

        // Dying on this ground deactivates boxdung, and the player falls below the stage floor.
        Box("enemy", Pos + Vector3.up * 0.5f);
        Frames(1);
        Assert.False(Player.boxdung.activeSelf);
        Run(2);
        Assert.True(Pos.y < -2.5f);
    }

    [Fact]
    public void Stage2AimsAtTheCentreCutsShotsByStanceAndKeepsThePlayerOnScreen()
    {
        Ready();
        Next();
        Run(1);
        Player.transform.position = new Vector3(2.27f, -2.5f);
        Frames(1);
        // On stage 2, a shot from x 2.27 heads for the centre at 135 degrees, with speed 2.5, from
        // AttackPos4[0]'s height.
        BulletMove b = Fire();
        Assert.Equal(135, Angle(b), 2);
        Assert.Equal(2.5f, b.Direct.magnitude, 3);
        Assert.Equal(Player.AttackPos4[0].position.y, b.transform.position.y, 3);
        // A shot's last height depends on stance: 0.55–0.6 standing, 0.05–0.1 crouched and
        // 1.05–1.1 jumping.
        Assert.InRange(Peak(b), 0.55f, 0.6f);
        Run(0.3f);
        Press(KeyCode.DownArrow);
        Assert.InRange(Peak(Fire()), 0.05f, 0.1f);
        Input.ReleaseKey(KeyCode.DownArrow);
        Run(0.3f);
        Tap(KeyCode.X);
        Assert.InRange(Peak(Fire()), 1.05f, 1.1f);

        Player.transform.position = new Vector3(20, -2.5f);
        Frames(1);
        // The player is held at x 17.8 / 2 - 0.8 = 8.1, or at 9.2 once _manboss_bool is set.
        Assert.Equal(17.8f / 2 - 0.8f, Pos.x, 3);
        Game._manboss_bool = true;
        Player.transform.position = new Vector3(20, -2.5f);
        Frames(1);
        Assert.Equal(17.8f / 2 + 0.3f, Pos.x, 3);
    }

    [Fact]
    public void Stage4RefusesUpBeforeTheBossThenAimsInThreeWaysAndSFansNarrowly()
    {
        Ready();
        // Three Next calls from stage 1 reach stage 4, where aiming up is refused until
        // _manboss_bool is set.
        Next(); Next(); Next();
        Run(2);
        Player.AnItemR = true;
        Press(KeyCode.UpArrow);
        Assert.Null(Fire());

        Game._manboss_bool = true;
        Assert.Equal(90, Angle(Fire()));
        Press(KeyCode.RightArrow);
        BulletMove b = Fire();
        // Up with Right fires at 50 degrees at full Speed; Right alone fires at 0.
        Assert.Equal(50, Angle(b));
        Assert.Equal(b.Speed, b.Direct.magnitude, 3);
        Release(KeyCode.UpArrow);
        Assert.Equal(0, Angle(Fire()));

        Game._manboss_bool = false;
        Release(KeyCode.RightArrow);
        Player._bulletIndex = 4;
        Fire("danS");
        // Here the S fan has four shots at speed 2.5 and one at 2.8, spread -6, -4, 0, 4 and 6
        // degrees around the one named "BulletS(".
        float[] speeds = Tagged("danS").Select(s => (float)Math.Round(s.GetComponent<BulletMove>().Direct.magnitude, 2)).OrderBy(v => v).ToArray();
        Assert.Equal(new[] { 2.5f, 2.5f, 2.5f, 2.5f, 2.8f }, speeds);
        float mid = Tagged("danS").Single(s => s.name.StartsWith("BulletS(")).transform.eulerAngles.z;
        Assert.Equal(new[] { -6, -4, 0, 4, 6 }, Tagged("danS").Select(s => (int)Math.Round(s.transform.eulerAngles.z - mid)).OrderBy(a => a));
    }

    [Fact]
    public void Stage2CrouchOrJumpAvoidsEnemiesAndRespawnIsAboveTheCamera()
    {
        Ready();
        Next();
        Run(4);
        Assert.False(Player._baove);
        // Crouching under an enemy at +0.5 costs no life; a jump through the same spot costs none
        // either.
        Press(KeyCode.DownArrow);
        GameObject enemy = Box("enemy", Pos + Vector3.up * 0.5f);
        Frames(1);
        Input.ReleaseKey(KeyCode.DownArrow);
        enemy.SetActive(false);
        Frames(1);
        Tap(KeyCode.X);
        enemy.SetActive(true);
        Frames(1);
        Assert.Equal(5, Game.Mang);
        enemy.SetActive(false);
        Run(2);
        enemy.SetActive(true);
        // Contact at the player's own position costs a life, and 3.05 s later the player is back.
        enemy.transform.position = Pos;
        Frames(1);
        Assert.Equal(4, Game.Mang);
        enemy.SetActive(false);
        Run(3.05f);
        Assert.False(Player.checkdie);
        Assert.Equal(Cam.x, Pos.x, 3);
        // On stage 2, the respawn is at Cam.x, up to 0.2 below Cam.y + CamW.
        Assert.InRange(Pos.y, Cam.y + CamW - 0.2f, Cam.y + CamW);
    }

    [Fact]
    public void CameraFollowsRightNeverBackAndStopsAtTheEndMarker()
    {
        Ready();
        Player.transform.position = new Vector3(-1, -2.5f);
        Hold(2, KeyCode.RightArrow);
        // The camera keeps its x equal to the player's while walking right, but stays at 1 when
        // the player walks back left.
        Assert.Equal(1, Pos.x, 1);
        Assert.Equal(Pos.x, Cam.x, 2);
        Hold(2, KeyCode.LeftArrow);
        Assert.Equal(1, Cam.x, 1);
        Box("inboss1", Pos);
        Frames(1);
        // The inboss1 trigger no longer appears among active tagged objects after one frame.
        // Within 2 s the camera reaches marker 0 and the player is pushed to the left bound.
        Assert.Empty(Tagged("inboss1"));
        Run(2);
        Assert.Equal(S.Camera.CameraEndMove[0].position.x, Cam.x, 3);
        Assert.Equal(Cam.x - CamW + 0.5f, Pos.x, 2);
        Hold(10, KeyCode.RightArrow);
        // Ten seconds of walking right stop the camera near x 100 while the player keeps going
        // past it.
        Assert.InRange(Cam.x, 100, 100.02f);
        Assert.True(Pos.x > Cam.x + 1);
    }

    [Fact]
    public void CameraClimbsOnStage3StaysOnStage2AndWhilePaused()
    {
        Ready();
        // CameraPause keeps the camera at x 0 however far the player walks.
        Game.CameraPause = true;
        Hold(8, KeyCode.RightArrow);
        Assert.Equal(0, Cam.x);
        Game.CameraPause = false;
        Next();
        Hold(8, KeyCode.RightArrow);
        // On stage 2 the camera stays fixed at (0,0,-10).
        Assert.Equal(new Vector3(0, 0, -10), Cam);
        Next();
        Player.transform.position = new Vector3(5, 3);
        Frames(1);
        // On stage 3 the camera follows height: a player at y 3 puts it at y 3. It stays at 70
        // when the player moves on from 70 to 75.
        Near(new Vector3(0, 3, -10), Cam);
        Player.transform.position = new Vector3(0, 70);
        Frames(1);
        Player.transform.position = new Vector3(0, 75);
        Frames(1);
        Assert.Equal(70, Cam.y, 1);
    }

    [Fact]
    public void TriggersMoveTheCameraToTheirMarkersSpawnBossesStopSpawnsAndWin()
    {
        Ready();
        (string tag, int marker)[] areas = { ("inboss5", 2), ("inboss6", 3), ("inboss7", 4), ("inboss8", 5) };
        foreach ((string tag, int marker) in areas)
        {
            // Each marker is placed 5 ahead of the camera. Entering the matching inboss trigger
            // deactivates it and moves the camera to the marker within 2.1 s.
            S.Camera.CameraEndMove[marker].position = new Vector3(Cam.x + 5, 0);
            GameObject area = Box(tag, Pos);
            Frames(1);
            Assert.False(area.activeSelf);
            Run(2.1f);
            Assert.Equal(S.Camera.CameraEndMove[marker].position.x, Cam.x, 3);
        }
        // On stage 1 these triggers create no BossState5 object.
        Assert.DoesNotContain(Tagged("Untagged"), g => g.name.StartsWith("BossState5"));

        Game.botDie.SetActive(true);
        // inboss3 hides botDie and lifts the camera to marker 1 within 1 s. BossState3 appears
        // only in the second after that, at (0, 68.71001).
        Box("inboss3", Pos);
        Frames(1);
        Assert.False(Game.botDie.activeSelf);
        Run(1);
        Assert.Equal(S.Camera.CameraEndMove[1].position.y, Cam.y, 3);
        Assert.DoesNotContain(Tagged("Untagged"), g => g.name.StartsWith("BossState3"));
        Run(1);
        Assert.Equal(new Vector3(0, 68.71001f), Tagged("Untagged").Single(g => g.name.StartsWith("BossState3")).transform.position);

        ISpawnEnemy2._spawnenemy = true;
        // The endspawn trigger clears ISpawnEnemy2._spawnenemy.
        Box("endspawn", Pos);
        Frames(1);
        Assert.False(ISpawnEnemy2._spawnenemy);

        Box("nextmap", Pos);
        Frames(1);
        Assert.Equal(2, Game.level);
        Assert.True(Game.PanelWin.activeSelf);
        Assert.False(Game.Player.activeSelf);

        // Three more Next calls after the stage 2 win give level 5. There, inboss5 creates
        // BossState5 at (138.58, 2.19).
        Next(); Next(); Next();
        Assert.Equal(5, Game.level);
        Run(2);
        Box("inboss5", Pos);
        Run(2.1f);
        Assert.Equal(new Vector3(138.58f, 2.19f), Tagged("Untagged").Single(g => g.name.StartsWith("BossState5")).transform.position);
    }
}
