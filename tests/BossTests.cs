/*
 * Tests of the boss fights and stage endings, run against the scene that SceneTest builds. Each
 * test puts a boss together from GameObjects as its prefab would hold them and places it in a
 * stage layout or hands it to Game as a prefab. It then moves game time on with Frames and Run and
 * checks positions, animator states, clone counts, sounds and score. Spawned objects are found
 * again by their prefab's tag and the "(Clone)" name suffix. Later stages are reached by winning
 * the one before through CheckWin and the next button. Each Hit spends two frames per bullet, so
 * hits also move time on.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

// Bosses and stage ends: each boss is built as its prefab would be, then run.
public class BossTests : SceneTest
{
    // A prefab part with an animator and a sprite; under a parent it wakes with its root.
    static GameObject Obj(string name, Transform parent, float x, float y, params Type[] types)
    {
        // Animator and SpriteRenderer are always added, so any part can be checked for
        // CurrentState or sortingOrder.
        GameObject go = MainScene.Prefab(name, "Untagged", types.Concat(new[] { typeof(Animator), typeof(SpriteRenderer) }).ToArray());
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        // A part with no parent stays inactive, so nothing in it runs until a test places and
        // activates it.
        go.SetActive(parent != null);
        return go;
    }

    // A part that can be shot: the class, a trigger and its hit points.
    static T Foe<T>(string name, Transform parent, float x, float y, int hp = 0) where T : Component
    {
        GameObject go = Obj(name, parent, x, y, typeof(T), typeof(CircleCollider2D));
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        // Only IEnemyBasic parts get hit points. With the default 0 the tests show a single hit
        // kills, as Boss1(0) and the status-7 gate do.
        if (go.GetComponent<T>() is IEnemyBasic e)
        {
            e.MaxHpEnemy = hp;
        }
        return go.GetComponent<T>();
    }

    // Puts a built root into a stage, as the stage layout holds it, which wakes it.
    void InStage(int stage, Component root)
    {
        // Stages are numbered from 1, so stage 2 is State[1]. Passing false keeps the local
        // offsets given to Obj and Foe, making them relative to the stage object.
        root.transform.SetParent(Game.State[stage - 1].transform, false);
        root.gameObject.SetActive(true);
    }

    // A gate whose children are the pieces that fall.
    static NenCua Gate(string name, int status, int hp = 0)
    {
        // The gate starts parentless and inactive at (4, -1.5). Callers either place it with
        // InStage or hand it to Game as a prefab.
        NenCua gate = Foe<NenCua>(name, null, 4, -1.5f, hp);
        gate.status_map = status;
        // Pieces sit at local y -1, 0 and 1, so child 0 is the lowest piece, which the stage 2
        // test expects off after the gate dies.
        for (int i = 0; i < 3; i++)
        {
            gate.CuaMap.Add(Obj("Piece" + i, gate.transform, 0, i - 1));
        }
        return gate;
    }

    static void Land(Transform parent, float y)
    {
        // The floor is 30 by 1, tagged Land and on the ground layer, at height y under parent.
        GameObject floor = Obj("Floor", parent, 0, y, typeof(BoxCollider2D));
        floor.tag = "Land";
        floor.layer = MainScene.GroundLayer;
        floor.GetComponent<BoxCollider2D>().size = new Vector2(30, 1);
    }

    // A layout trigger where the player stands.
    void Trigger(string tag)
    {
        GameObject t = new GameObject(tag);
        t.tag = tag;
        // The trigger sits half a unit above the player's position at call time, so move the
        // player first.
        t.transform.position = P + Vector3.up / 2;
        t.AddComponent<BoxCollider2D>().isTrigger = true;
    }

    static GameObject[] Clones(GameObject prefab)
    {
        // The prefab itself is excluded, and so is any copy whose tag or name differs. Length
        // therefore counts only spawns of that prefab.
        return GameObject.FindGameObjectsWithTag(prefab.tag).Where(g => g.name == prefab.name + "(Clone)").ToArray();
    }

    static bool On(UnityEngine.Object o)
    {
        // This reads activeSelf, not activeInHierarchy, so a child of an inactive parent can still
        // read as on. A null argument throws.
        return (o as GameObject ?? ((Component)o).gameObject).activeSelf;
    }

    static GameObject One(GameObject prefab)
    {
        // Single throws unless exactly one clone matches, so this also asserts that count.
        return Clones(prefab).Single();
    }

    void BlastAt(Vector3 at, float by = 0.01f)
    {
        // Passes when any EffectNoCau clone lies within by of at.
        Assert.Contains(Clones(Game.EffectNoCau), e => Near(e.transform.position, at, by));
    }

    static bool Near(Vector3 a, Vector3 b, float by = 0.01f)
    {
        return Vector3.Distance(a, b) <= by;
    }

    // The shot has moved from `from` along `dir`.
    static void Went(GameObject shot, Vector3 from, Vector3 dir)
    {
        Vector3 went = shot.transform.position - from;
        // A shot that has not moved gives Atan2(0, 0) = 0, so the distance must exceed 0.01 before
        // the angle is checked.
        Assert.True(went.magnitude > 0.01f);
        // Only direction is compared, as an angle to 3 decimals. For example dir (1, -1.732) is
        // about -1.047 rad.
        Assert.Equal(Mathf.Atan2(dir.y, dir.x), Mathf.Atan2(went.y, went.x), 3);
    }

    void AtPlayer(GameObject shot, Vector3 from)
    {
        // The player's position is taken when this is called, not when the shot left.
        Went(shot, from, P - from);
    }

    Vector3 P
    {
        get { return Player.transform.position; }
    }

    int Played(AudioClip clip)
    {
        return S.Sound.EffectSound.OneShots.Count(c => c == clip);
    }

    // A player bullet placed on the target, as a shot that reached it; one the target lets
    // through is taken away, as it would fly on.
    void Hit(Component target, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // Each round spends two frames, one with the bullet on the target and one after
            // Recycle, so Hit(x, 10) runs twenty frames.
            GameObject b = Player.Bullets[0].Spawn(target.transform.position);
            Frames(1);
            b.Recycle();
            Frames(1);
        }
    }

    // The stage is won as the game does it: CheckWin, then the next button.
    void Next()
    {
        // CheckWin must come first, then one frame, before the next button is clicked.
        Game.CheckWin();
        Frames(1);
        MainScene.Click(S.NextButton);
        Run(1);
    }

    void ToStage(int n, float x)
    {
        StartStage1();
        // The level is set to n - 1 so that the win in Next moves on to stage n. Stage2Rules then
        // expects level 3 once stage 2 is won.
        Game.level = n - 1;
        Next();
        // The player is placed after the stage change, then two frames let the new position
        // settle.
        Player.transform.position = new Vector3(x, -2.5f);
        Frames(2);
    }

    // Stages 2 and 4: the scene's background runs the scene between segments.
    Animator Scene(int stage)
    {
        // Child 0 of the stage object carries the background animator whose states the tests
        // check.
        Animator a = Game.State[stage - 1].transform.GetChild(0).GetComponent<Animator>();
        Game.HoatCanhMap2 = Obj("HoatCanhMap2", null, 0, 0, typeof(HoatCanhMap2));
        // The ThanhDung child, at local (0, 1), is what the stage 2 ending is expected to switch
        // on.
        Game.HoatCanhMap2.GetComponent<HoatCanhMap2>().ThanhDung = Obj("ThanhDung", Game.HoatCanhMap2.transform, 0, 1);
        return a;
    }

    Boss1Controll Boss1(int hp)
    {
        GameObject root = MainScene.Prefab("Boss1");
        Boss1Controll boss = Foe<Boss1Controll>("Core", root.transform, 4, 0, hp);
        Boss_Gun1 gun = Foe<Boss_Gun1>("Gun1", root.transform, 5, 1, 3), gun2 = Foe<Boss_Gun1>("Gun2", root.transform, 5, -1, 3);
        gun.time = gun2.time = 0.5f;
        gun._post = new Vector3(-0.5f, 0.2f);
        boss.Boss_Gun1 = gun.gameObject;
        boss.Boss_Gun2 = gun2.gameObject;
        boss.BOSS_BG = Obj("BG", root.transform, 0, 0);
        boss.EndMap = Obj("EndMap", root.transform, 8, 0);
        for (int i = 0; i < 3; i++)
        {
            // Parts sit at y 2, 0 and -2 and are expected to switch off in list order.
            boss.Boss_1.Add(Obj("Part" + i, root.transform, 3, 2 - 2 * i));
        }
        InStage(1, root.transform);
        return boss;
    }

    [Fact]
    public void Stage1BossGunsLobShotsThenItFallsApart()
    {
        StartStage1();
        Boss1Controll boss = Boss1(2);
        Boss_Gun1 gun = boss.Boss_Gun1.GetComponent<Boss_Gun1>();
        SpriteRenderer bg = boss.BOSS_BG.GetComponent<SpriteRenderer>();
        Frames(1);
        Assert.Equal("Boss1_Gun1", gun.EnemyAni.CurrentState);
        Assert.Empty(Clones(Game.Boss1Bullet));
        // With a 0.5 s period each gun has fired once by now, giving two shots.
        Run(0.5f);
        GameObject[] shots = Clones(Game.Boss1Bullet);
        Assert.Equal(2, shots.Length);
        Assert.Contains(shots, s => Near(s.transform.position, gun.transform.position + gun._post));
        Assert.All(shots, s => Assert.InRange(s.GetComponent<Rigidbody2D>().velocity.x, -3.5f, -2f));
        Assert.All(shots, s => Assert.InRange(s.GetComponent<Rigidbody2D>().velocity.y, 2f, 3f));
        Run(1);
        Assert.Equal(4, Clones(Game.Boss1Bullet).Length);
        Run(0.7f);
        // By 2.2 s the first pair is gone while the second remains.
        Assert.Equal(2, Clones(Game.Boss1Bullet).Length);

        // Two hits bring HpEnemy from 2 to 0 without killing; the third hit, made at zero, kills.
        Hit(boss, 2);
        Assert.Equal(0, boss.HpEnemy);
        Assert.Equal(2, Played(S.Sound.EnemyTrungDan));
        Hit(boss);
        // On death the guns, EndMap and part 0 go off at once. Part 1 and then part 2 follow at
        // 0.3 s steps, each with a blast one unit below it.
        Assert.False(On(gun) || On(boss.Boss_Gun2) || On(boss.EndMap) || On(boss.Boss_1[0]));
        Assert.True(On(boss.Boss_1[1]));
        Assert.Equal(1, Played(S.Sound.BossNo));
        Run(0.3f);
        Assert.False(On(boss.Boss_1[1]));
        Assert.True(On(boss.Boss_1[2]));
        BlastAt(boss.Boss_1[1].transform.position + Vector3.down);
        Assert.Equal(0, bg.sortingOrder);
        Run(0.3f);
        Assert.False(On(boss.Boss_1[2]));
        // The background's sortingOrder stays 0 until the last part is gone, then reads 21.
        Assert.Equal(21, bg.sortingOrder);
    }

    [Fact]
    public void Stage2GatesScenesBossAndWalkOutWin()
    {
        // The player starts at x 2.
        ToStage(2, 2);
        Animator bg = Scene(2);
        Game.Nencua2 = Gate("Nencua2", 5).gameObject;
        GameObject boss = Game.BossMap2 = MainScene.Prefab("BossMap2");
        Land(boss.transform, -3);
        // Children 3 and 4 are the guns, which the boss's death switches off.
        Lightboss[] lights = { Foe<Lightboss>("L", boss.transform, -6, 3), Foe<Lightboss>("L", boss.transform, -2, 3), null, null };
        Gun_BossMap2[] guns = { Foe<Gun_BossMap2>("Gun", boss.transform, -7, 1), Foe<Gun_BossMap2>("Gun", boss.transform, 7, 1) };
        // These two lights are built after the guns so the guns stay children 3 and 4. The floor
        // is child 0 and the first two lights are children 1 and 2.
        lights[2] = Foe<Lightboss>("L", boss.transform, 2, 3);
        lights[3] = Foe<Lightboss>("L", boss.transform, 6, 3);
        guns[0].GunBossOpen = guns[1].GunBossOpen = "Open";
        guns[0].GunBossClose = guns[1].GunBossClose = "Close";
        Game.BossTronMap2 = Foe<BossMap2Control>("BossTron", null, 0, 2, 1).gameObject;

        // Status 1, 1 hit point: one hit brings it to 0 and the second kills it.
        NenCua gate = Gate("Gate", 1, 1);
        InStage(2, gate);
        Hit(gate);
        Assert.Equal(0, gate.HpEnemy);
        Hit(gate);
        Assert.True(Game.checkwin);
        Assert.False(On(gate.transform.GetChild(0)));
        Assert.Equal(1, Played(S.Sound.CuaNo));
        Run(0.15f);
        // Three blasts by 0.15 s, as many as the gate has pieces.
        Assert.Equal(3, Clones(Game.EffectNoCau).Length);
        Run(1.2f);
        Assert.False(On(gate));
        // After 1.35 s the gate is off and the player and joystick are hidden. A run effect walks
        // at y -2.25 instead.
        Assert.Equal("Background2", bg.CurrentState);
        Assert.False(On(Player) || On(Game.JoyStickControl));
        Transform run = One(Game.PlayerEffecrRun).transform;
        Assert.Equal(-2.25f, run.position.y);
        Run(8);
        // The run effect reaches x 0 by 8 s and jumps at 8.5 s. By 9.3 s it is gone, checkwin is
        // cleared and the player is back.
        Assert.Equal(0, run.position.x, 3);
        Run(0.5f);
        Assert.Equal("PlayerEffectJump", run.GetComponent<Animator>().CurrentState);
        Run(0.8f);
        Assert.False(On(run) || Game.checkwin);
        Assert.Equal("Background2Stand", bg.CurrentState);
        Assert.True(On(Player) && On(Game.JoyStickControl));
        // The Nencua2 clone is hit once and the stage status becomes its status_map of 5.
        Hit(One(Game.Nencua2).transform);
        Assert.Equal(5, Game.status_map2);

        Run(11);
        // The boss appears 11 s later, with looping boss music and stage 2's object switched off.
        Assert.True(On(boss) && Game._manboss_bool && S.Sound.BackgroundSound.loop && !On(Game.State[1]));
        Assert.Equal(S.Sound.SoundBoss2, S.Sound.BackgroundSound.clip);
        Run(3.6f);
        Assert.Equal("Open", guns[0].EnemyAni.CurrentState);
        // Six Boss1Bullet clones, two each at x velocities -3.2, 0 and 3.2.
        Assert.Equal(new[] { -3.2f, -3.2f, 0, 0, 3.2f, 3.2f }, Clones(Game.Boss1Bullet).Select(b => b.GetComponent<Rigidbody2D>().velocity.x).OrderBy(x => x));

        Hit(lights[0]);
        Hit(lights[1]);
        Hit(lights[2]);
        // sinhboss counts the lights destroyed. BossTron is spawned only after the fourth.
        Assert.Equal(3, Game.sinhboss);
        Assert.Empty(Clones(Game.BossTronMap2));
        Hit(lights[3]);
        Transform tron = One(Game.BossTronMap2).transform;
        Run(2.5f);
        AtPlayer(One(Game.BuletBossMap2), tron.position);
        // BossTron has 1 hit point, so two hits: to 0, then the killing hit.
        Hit(tron, 2);
        Assert.False(On(tron) || On(Player) || On(Game.JoyStickControl) || On(guns[0]) || On(guns[1]));
        Transform walk = One(Game.HoatCanhMap2).transform;
        Run(3);
        // The walk-out copy keeps 3 units left of the player and faces flipped.
        Assert.Equal(P.x - 3, walk.position.x, 1);
        Assert.True(walk.GetComponent<SpriteRenderer>().flipX);
        Run(3);
        Assert.Equal("HoatCanhMap2_2", walk.GetComponent<Animator>().CurrentState);
        Assert.True(On(walk.GetComponent<HoatCanhMap2>().ThanhDung));
        Run(4);
        Assert.False(On(walk));
        Run(2);
        // The win panel and the next stage's name appear 12 s after BossTron dies.
        Assert.True(On(Game.PanelWin));
        Assert.Equal("STAGE 3 WATERFALL", Game.TxtNameState.text);
    }

    [Fact]
    public void Stage4SegmentLightsAndBossState4Win()
    {
        ToStage(4, 2);
        Scene(4);
        Game.Cua8 = Gate("Cua8", 8).gameObject;
        GameObject boss = Game.BossState4 = MainScene.Prefab("BossState4");
        Land(boss.transform, -3);
        LightbossM4[] lights = { Foe<LightbossM4>("L", boss.transform, -4, 3), Foe<LightbossM4>("L", boss.transform, 0, 3), Foe<LightbossM4>("L", boss.transform, 4, 3) };
        // vt1 and vt2, at local (-1, -1) and (1, -1), are the points the tests expect its two
        // shots to start from.
        BossState4Control m4 = Foe<BossState4Control>("BossM4", null, 0, 2, 1);
        m4.vt1 = Obj("vt1", m4.transform, -1, -1).transform;
        m4.vt2 = Obj("vt2", m4.transform, 1, -1).transform;
        Game.BossStateM4 = m4.gameObject;

        // Status 7 and 0 hit points, so the single Hit kills it.
        NenCua gate = Gate("Gate", 7);
        InStage(4, gate);
        Hit(gate);
        Run(11);
        Hit(One(Game.Cua8).transform);
        Run(11);
        Assert.True(On(boss) && Game._manboss_bool && !On(Game.State[3]));

        Hit(lights[0]);
        Hit(lights[1]);
        Assert.Equal(2, Game.sinhboss);
        Assert.Empty(Clones(Game.BossStateM4));
        Hit(lights[2]);
        m4 = One(Game.BossStateM4).GetComponent<BossState4Control>();
        // One shot exists at 2.1 s. By 2.4 s a second exists, and each one aims at the player from
        // its own point.
        Run(2.1f);
        GameObject shot = One(Game.BuletBossState4);
        Run(0.3f);
        AtPlayer(shot, m4.vt1.position);
        AtPlayer(Clones(Game.BuletBossState4).Single(s => s != shot), m4.vt2.position);

        m4.DoStart();
        // Between DoStart and OnCompleteDoTween a hit leaves HpEnemy at its maximum of 1.
        // Afterwards two hits, to zero and then at zero, kill it.
        Hit(m4);
        Assert.Equal(1, m4.HpEnemy);
        m4.OnCompleteDoTween();
        Hit(m4, 2);
        Assert.False(On(m4) || On(Player) || On(Game.JoyStickControl));
        BlastAt(m4.vt2.position);
        Run(12);
        Assert.Equal("STAGE 5 SNOW FIELD", Game.TxtNameState.text);
    }

    [Fact]
    public void Stage3BossHandsAndFanShootJumpWins()
    {
        ToStage(3, 3);
        // A floor at y 63.5 with the player just above it, at (3, 64.2).
        Land(Game.State[2].transform, 63.5f);
        Player.transform.position = new Vector3(3, 64.2f);
        Run(1);
        GameObject root = Game.BossState3 = MainScene.Prefab("BossState3");
        BossState3 boss = root.AddComponent<BossState3>();
        boss.material = new Material();
        BanDanBossState3 fan = Foe<BanDanBossState3>("Mouth", root.transform, 0, 0, 1);
        fan.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { defaultState = "Attack" }.AddEvent("Attack", 1, "BanDan").Loop("Attack", 4);
        fan.gameObject.SetActive(false);
        // Both hands are built inactive. The ?? keeps the first hand (x -3) in TayBoss1, while
        // TayBoss2 ends as the last (x 3).
        foreach (float x in new[] { -3f, 3f })
        {
            TayQuai h = Foe<TayQuai>("Tay", root.transform, x, -1);
            h.gameObject.AddComponent<SkeletonAnimation>();
            h.Mo = "Mo";
            h.Luon = "Luon";
            h.x = 0.5f;
            h.gameObject.SetActive(false);
            boss.TayBoss2 = h.gameObject;
            boss.TayBoss1 = boss.TayBoss1 ?? h.gameObject;
        }
        Game.HoatCanhMap3 = Obj("HoatCanhMap3", null, 0, 0, typeof(Rigidbody2D), typeof(BoxCollider2D));

        Trigger("inboss3");
        Run(2.05f);
        // The trigger spawns a copy of the root, so root, boss and fan are re-read from that
        // single clone. The fan is its child 0.
        root = One(root);
        boss = root.GetComponent<BossState3>();
        fan = root.transform.GetChild(0).GetComponent<BanDanBossState3>();
        // At 2.05 s the fan is on, the material is nearly black (red below 0.1) and the hands are
        // still off.
        Assert.True(On(fan) && boss.material.color.r < 0.1f);
        Assert.False(On(boss.TayBoss1));

        Run(1.1f);
        GameObject[] fanShots = Clones(Game.BuletBossState3);
        // The fan fires three shots at 240, 270 and 300 degrees.
        Assert.Equal(new[] { 240f, 270f, 300f }, fanShots.Select(b => b.transform.eulerAngles.z).OrderBy(z => z));
        Run(1);
        Vector3 mouth = fan.transform.position + new Vector3(0, -1.8f);
        // 300 degrees is -60 degrees, the direction (1, -1.732). After a second each shot lies 2
        // to 2.4 units from a mouth 1.8 below the fan.
        Went(fanShots.Single(b => b.transform.eulerAngles.z == 300), mouth, new Vector3(1, -1.732f));
        Assert.All(fanShots, b => Assert.InRange(Vector3.Distance(b.transform.position, mouth), 2f, 2.4f));

        Run(3);
        // The clip loops: 4 s after the first fan, the next one leaves the mouth.
        Assert.Equal(3, Clones(Game.BuletBossState3).Count(b => Vector3.Distance(b.transform.position, mouth) < 0.5f));
        // By now the material is white again and both hands are on, playing Mo.
        Assert.Equal(Color.white, boss.material.color);
        TayQuai hand = boss.TayBoss1.GetComponent<TayQuai>();
        SkeletonAnimation skeleton = hand.GetComponent<SkeletonAnimation>();
        Assert.True(On(hand) && On(boss.TayBoss2));
        Assert.Equal("Mo", skeleton.AnimationName);
        Run(3.1f);
        Assert.Single(Clones(Game.BuletBossState3), b => b.transform.position.x < 0);
        Run(1);
        Assert.Equal("Luon", skeleton.AnimationName);
        Assert.True(skeleton.loop);
        // Ten hits leave the hand on and the eleventh switches it off, whatever MaxHpEnemy was
        // given.
        Hit(hand, 10);
        Assert.True(On(hand));
        Hit(hand);
        Assert.False(On(hand));

        // The fan has 1 hit point, so two hits. Its death also hides the player and starts the
        // jump copy.
        Hit(fan, 2);
        Assert.False(On(fan) || On(Player));
        Transform jump = One(Game.HoatCanhMap3).transform;
        Run(1.5f);
        // The jump copy reaches x 0 by 1.5 s and plays HoatCanhJump. It and the boss root are off
        // by 2.3 s.
        Assert.Equal(0, jump.position.x, 3);
        Assert.Equal("HoatCanhJump", jump.GetComponent<Animator>().CurrentState);
        Run(0.8f);
        Assert.False(On(jump) || On(root));
        Run(2);
        Assert.Equal("STAGE 4 BASE 2", Game.TxtNameState.text);
    }

    [Fact]
    public void Stage5BossVolleysMovesAndBlastsTheDoor()
    {
        ToStage(5, 128);
        Game.BossState5 = Foe<Boss_St5>("Boss5", null, 0, 0, 2).gameObject;
        Game.CuaState5 = Obj("Door5", Game.State[4].transform, 141, -1);
        Trigger("inboss5");
        Run(2.05f);
        Boss_St5 boss = One(Game.BossState5).GetComponent<Boss_St5>();
        // The spot the boss fires from and returns to.
        Vector3 spot = new Vector3(138.58f, 2.19f);

        Run(0.8f);
        Transform even = One(Game.Bulet_BossSt5).transform;
        Run(0.8f);
        GameObject odd = Clones(Game.Bulet_BossSt5).Single(b => b.transform != even);
        // The path tween eases out (the library's default): 4 left by 0.93 s, 3.5 down by 1.83 s.
        Run(0.3f);
        Went(odd, spot, Vector3.right);
        Assert.Equal(spot.x - 4, even.position.x, 3);
        Run(1);
        Assert.Equal(spot.x + 4, odd.transform.position.x, 3);
        Assert.Equal(spot.y - 3.5f, even.position.y, 3);
        Run(3.4f);
        Assert.False(On(even));

        Run(2.8f);
        // The boss shrinks to scale 0, then reappears at full scale, open, 2.5 units right of the
        // spot. It is back on the spot 12 s later.
        Assert.Equal(Vector3.zero, boss.transform.localScale);
        Run(3);
        Assert.Equal(Vector3.one, boss.transform.localScale);
        Assert.Equal("Open", boss.EnemyAni.CurrentState);
        Assert.True(Near(boss.transform.position, spot + new Vector3(2.5f, 0)));
        Run(12);
        Assert.True(Near(boss.transform.position, spot));

        // 2 hit points, so three hits kill it, switch the door off and blast at the door.
        Hit(boss, 3);
        Assert.False(On(boss) || On(Game.CuaState5));
        Assert.Equal(1, Played(S.Sound.BossNo));
        BlastAt(Game.CuaState5.transform.position);
    }

    [Fact]
    public void Stages6To8BossesAttackAndDie()
    {
        ToStage(6, 85);
        BossState6Controll b6 = Foe<BossState6Controll>("Boss6", null, 0, 0, 1);
        // The private speed is set to 2 by reflection, so one second of running moves the boss
        // from x 90.97 to about 88.97.
        typeof(BossState6Controll).GetField("speed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(b6, 2f);
        // The Attack state fires EventNemdan 0.1 s in.
        b6.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddEvent("Attack", 0.1f, "EventNemdan");
        b6.DanBoss6 = MainScene.Shot("DanBoss6", "enemy", 0, typeof(Rigidbody2D));
        b6.DanBoss6.GetComponent<Rigidbody2D>().isKinematic = true;
        InStage(6, b6);
        Assert.True(Near(b6.transform.position, new Vector3(90.97f, -1.61f)));
        Run(1);
        Assert.Equal("Run", b6.EnemyAni.CurrentState);
        Assert.Equal(90.97f - 2, b6.transform.position.x, 1);
        Run(4.1f);
        // After 5.1 s it faces the other way, with x scale -1.
        Assert.Equal(-1, b6.transform.localScale.x);
        Run(0.65f);
        Assert.Equal("Attack", b6.EnemyAni.CurrentState);
        GameObject[] thrown = Clones(b6.DanBoss6);
        Assert.Equal(2, thrown.Length);
        // Two thrown shots, each at velocity (5, 0), one starting within 0.35 of the boss plus (1,
        // 2, 1).
        Assert.All(thrown, t => Assert.Equal(new Vector2(5, 0), t.GetComponent<Rigidbody2D>().velocity));
        Assert.Contains(thrown, t => Near(t.transform.position, b6.transform.position + new Vector3(1, 2, 1), 0.35f));
        Run(0.5f);
        Assert.True(b6.transform.position.x > 80.97f + 0.5f);
        Hit(b6, 2);
        Assert.False(On(b6));
        Assert.Equal(1, Played(S.Sound.BossNo));
        Run(0.3f);
        // After death and 0.3 s, CuaMap6 is flattened to y scale 0.
        Assert.Equal(0, Game.CuaMap6.transform.localScale.y);

        Next();
        Player.transform.position = new Vector3(60, -2.5f);
        GameObject r7 = MainScene.Prefab("Boss7");
        BossState7Controll b7 = Foe<BossState7Controll>("Boss7", r7.transform, 64, 0, 1);
        b7.CuaMap7 = Obj("Door7", r7.transform, 64, -1).GetComponent<Animator>();
        b7.EnemyPrefab = MainScene.Prefab("Runner", "enemy");
        BoxBoss7Attk box = Foe<BoxBoss7Attk>("Box1", r7.transform, 62, 2, 1), far = Foe<BoxBoss7Attk>("Box2", r7.transform, 66, 2, 1);
        b7.Gun1 = box.gameObject;
        b7.Gun2 = far.gameObject;
        InStage(7, r7.transform);
        Run(4.05f);
        // Box1's shot leaves half a unit above the box, toward the player.
        Went(One(Game.Boss2bullet), box.transform.position + Vector3.up / 2, P - box.transform.position);
        Run(4);
        Assert.Equal("Attack", b7.CuaMap7.CurrentState);
        Run(1.6f);
        GameObject[] runners = Clones(b7.EnemyPrefab);
        Assert.InRange(runners.Length, 1, 3);
        // One to three runners, each at the boss plus (-0.5, -1).
        Assert.All(runners, r => Assert.True(Near(r.transform.position, b7.transform.position + new Vector3(-0.5f, -1))));
        Hit(b7);
        // Score is unchanged by a non-lethal hit. The kill adds 100 and also switches off both
        // boxes.
        Assert.Equal(0, Game.Score);
        Hit(b7);
        Assert.False(On(b7) || On(box) || On(far));
        Assert.Equal(100, Game.Score);

        Next();
        BossState8Controller b8 = Foe<BossState8Controller>("Boss8", null, 5, 0, 1);
        b8.TimObj = Obj("Tim", b8.transform, 0, 1);
        InStage(8, b8);
        Hit(b8, 2);
        Assert.False(On(b8) || On(b8.TimObj));
        // Scores add up across stages: 100 from boss 7, then 200 after boss 8.
        Assert.Equal(200, Game.Score);
    }

    [Fact]
    public void Stage1Rules_FallRunsOnceUnderFireShotsBurst()
    {
        StartStage1();
        Boss1Controll boss = Boss1(0);
        // With 0 hit points one hit kills. The second hit, 0.2 s later, must not restart the fall.
        Hit(boss);
        Run(0.2f);
        Hit(boss);
        Run(0.2f);
        // Had the fall restarted, part 1 would still be on at 0.4 s, and BossNo would have played
        // twice.
        Assert.False(On(boss.Boss_1[1]));
        Assert.Equal(1, Played(S.Sound.BossNo));

        // Shots burst on the player and on LandBottom; above the view they stay.
        Vector3 at = P + Vector3.up / 2;
        GameObject shot = Game.Boss1Bullet.Spawn(at);
        Frames(1);
        // A shot on the player bursts within a frame, leaving a blast within 0.1 and one EnemyDie
        // sound.
        Assert.False(On(shot));
        BlastAt(at, 0.1f);
        Assert.Equal(1, Played(S.Sound.EnemyDie));
        GameObject bottom = Obj("Bottom", null, -4, -4, typeof(BoxCollider2D));
        bottom.tag = "LandBottom";
        bottom.SetActive(true);
        // A shot on a LandBottom collider bursts too, while one at (0, 6) stays.
        shot = Game.Boss1Bullet.Spawn(bottom.transform.position);
        GameObject high = Game.Boss1Bullet.Spawn(new Vector3(0, 6));
        Frames(1);
        Assert.False(On(shot));
        Assert.True(On(high));
    }

    [Fact]
    public void Stage2Rules_CrouchTargetsShellCracksStatusZeroWins()
    {
        ToStage(2, 0);
        Scene(2);
        // cuathap targets ignore the player's shots unless the player crouches. Standing hits
        // leave them on with no EnemyTrungDan sound.
        NenCua low = Gate("Low", 0);
        low.cuathap = true;
        InStage(2, low);
        MatTronDuoi eye = Foe<MatTronDuoi>("Eye", null, -3, -1.5f);
        eye.cuathap = true;
        InStage(2, eye);
        Hit(low);
        Hit(eye);
        Assert.True(On(low.transform.GetChild(0)) && On(eye));
        Assert.Equal(0, Played(S.Sound.EnemyTrungDan));
        Input.PressKey(KeyCode.DownArrow);
        // One frame after the press the DownArrow is held, so the next hits count as crouched.
        Frames(1);
        Hit(eye);
        Hit(low);
        Input.ReleaseKey(KeyCode.DownArrow);
        Assert.False(On(low.transform.GetChild(0)) || On(eye));

        MatTronState4 shell = Foe<MatTronState4>("Shell", null, 2, 0, 20);
        shell.MatTron = Obj("MatTron", shell.transform, 0, 0);
        InStage(2, shell);
        Animator look = shell.MatTron.GetComponent<Animator>();
        // 20 hit points. The look turns Vo1 at the 5th hit, Vo2 at the 10th and MatTron at the
        // 15th, leaving 5.
        Hit(shell, 4);
        Assert.Null(look.CurrentState);
        Hit(shell);
        Assert.Equal("Vo1", look.CurrentState);
        Hit(shell, 5);
        Assert.Equal("Vo2", look.CurrentState);
        Hit(shell, 5);
        Assert.Equal("MatTron", look.CurrentState);
        Assert.Equal(5, shell.HpEnemy);
        shell.checkAn = true;
        // With checkAn set each hit takes 2: 5 to 3 to 1. The next hit kills from 1.
        Hit(shell, 2);
        Assert.Equal(1, shell.HpEnemy);
        Hit(shell);
        Assert.False(On(shell));

        // The low gate, with status 0, won stage 2, so level is 3 after 11 s.
        Run(11);
        Assert.Equal(3, Game.level);
    }
}
