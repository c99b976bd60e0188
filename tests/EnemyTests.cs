/*
 * Drives the game's enemies, spawners, traps and item carriers inside a running stage-1 scene,
 * with one fact for each behaviour. The constructor starts the stage, advances 2.5 s and records
 * the player's resting position P, and most facts place enemies at offsets from P. The helpers
 * build enemy prefabs with a trigger body and optional legs, spawn them through Spawn/Recycle, and
 * fire the player's bullet prefabs at a collider's centre. They also find live objects by tag and
 * clone name. Each fact steps time with Run and Frames, then asserts animator states, positions,
 * bullet directions, drops, score and PlayerPrefs values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Enemies, on stage 1 with the player standing at P, the start's blink over.</summary>
public class EnemyTests : SceneTest
{
    /// <summary>
    /// Read once in the constructor, after the 2.5 s run, so the offsets in every fact are measured
    /// from where the player actually stands.
    /// </summary>
    readonly Vector3 P;

    /// <summary>
    /// xUnit creates a new instance for every fact, so each fact starts stage 1 afresh instead of
    /// inheriting enemies or score from another fact.
    /// </summary>
    public EnemyTests()
    {
        StartStage1();
        Run(2.5f);
        P = Player.transform.position;
    }

    // An enemy prefab: the class, animator, sprite, a trigger body 1 tall above its feet; legs: body and solid foot.
    static GameObject Prefab<T>(int hp = 0, Action<T> set = null, bool legs = false, bool circle = false) where T : Component
    {
        // The prefab is named after the type and tagged "enemy". Live and Shots match its clones
        // as "<name>(Clone)", so the type name is what the facts search for.
        GameObject go = MainScene.Prefab(typeof(T).Name, "enemy", typeof(Animator), typeof(SpriteRenderer), typeof(T));
        Collider2D c = circle ? go.AddComponent<CircleCollider2D>() : go.AddComponent<BoxCollider2D>();
        c.isTrigger = true;
        // Offsetting the 1-tall body by .5 puts its centre half a unit above the pivot. Shoot aims
        // at pivot plus this offset, so shots land in the middle of the body.
        c.offset = new Vector2(0, .5f);
        if (legs)
        {
            go.AddComponent<Rigidbody2D>();
            CircleCollider2D foot = go.AddComponent<CircleCollider2D>();
            // Radius and offset.y are both .05, so the foot spans 0 to .1 above the pivot and its
            // bottom touches the feet. It is not a trigger, so it can stand on Land blocks.
            foot.radius = foot.offset.y = .05f;
        }
        // Only components that are IEnemyBasic receive MaxHpEnemy and the animator. Any other type
        // keeps whatever its own fields hold.
        if (go.GetComponent<T>() is IEnemyBasic e)
        {
            e.MaxHpEnemy = hp;
            e.EnemyAni = go.GetComponent<Animator>();
        }
        // The callback runs after hp and animator are set, so it can override them or reach
        // sibling components through s.GetComponent.
        set?.Invoke(go.GetComponent<T>());
        return go;
    }

    /// <summary>
    /// The component is read from the spawned object, not from the prefab, so fields set afterwards
    /// affect only that instance.
    /// </summary>
    static T At<T>(GameObject prefab, float x, float y) => prefab.Spawn(new Vector3(x, y)).GetComponent<T>();

    /// <summary>
    /// Each call builds a new prefab and so a separate pool. Facts that need one pool reused, such
    /// as the tank and runner facts, call Prefab once and then At.
    /// </summary>
    static T Add<T>(float x, float y, int hp = 0, Action<T> set = null, bool legs = false, bool circle = false) where T : Component
        => At<T>(Prefab(hp, set, legs, circle), x, y);

    GameObject Shoot(Component target, int weapon = 0)
    {
        // The shot is spawned directly on the target's collider centre. The following frame lets
        // the hit resolve, so the returned shot shows whether it was used up (inactive) or passed
        // through (still active).
        GameObject shot = Player.Bullets[weapon].Spawn(Pos(target) + (Vector3)target.GetComponent<Collider2D>().offset);
        Frames(1);
        return shot;
    }

    static GameObject[] Live(string tag, string name)
        => GameObject.FindGameObjectsWithTag(tag).Where(g => name == null || g.name == name + "(Clone)").ToArray();

    // The one item dropped (tag, launch velocity) or none; then clears them.
    static void Dropped(string tag, Vector2 v)
    {
        // Each character of the string is used as a tag. Concatenating the tags of everything
        // found makes "" mean nothing dropped and "m" mean exactly one item tagged m.
        GameObject[] items = "mfsrlb".SelectMany(t => Live(t.ToString(), null)).ToArray();
        Assert.Equal(tag, string.Concat(items.Select(g => g.tag)));
        foreach (GameObject g in items)
        {
            // Every dropped item must have exactly this launch velocity. Recycling it leaves the
            // next Dropped call starting from an empty set.
            Assert.Equal(v, g.GetComponent<Rigidbody2D>().velocity);
            g.Recycle();
        }
    }

    static Vector3 Pos(Component c) => c.transform.position;

    static void Near(Vector3 want, Vector3 got, float by = .05f) => Assert.True(Vector3.Distance(want, got) < by);

    static void Move(Component c, float x, float y) => c.transform.position = new Vector3(x, y);

    static bool On(Component c) => c.gameObject.activeSelf;

    static string Anim(Component c) => c.GetComponent<Animator>().CurrentState;

    /// <summary>
    /// The angle is in degrees, counterclockwise from +x. For example, Deg(180, 4) is (-4, 0) and
    /// Deg(90, 4) is (0, 4).
    /// </summary>
    static Vector2 Deg(float angle, float speed) => new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * speed;

    /// <summary>
    /// Uses the 2D direction from 'from' to 'to', ignoring z, scaled to speed. If the two points
    /// are 4 apart and speed is 4, the result equals to - from.
    /// </summary>
    static Vector2 Aim(Vector3 from, Vector3 to, float speed) => ((Vector2)(to - from)).normalized * speed;

    static void Fired(string name, Vector2 v)
        => Assert.Contains(Live("enemy", name), g => ((Vector2)g.GetComponent<BulletMove>().Direct - v).magnitude < .01f);

    static int Shots(string name) => Live("enemy", name).Length;

    static GameObject Block(string tag, float x, float y, float w, float h, bool trigger = false)
    {
        // A plain object that is not pooled, on the ground layer, with a w×h box centred at (x,
        // y). The trigger form is used for water and endspawn zones.
        GameObject go = new GameObject(tag) { tag = tag, layer = MainScene.GroundLayer };
        go.transform.position = new Vector3(x, y);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return go;
    }

    static Transform Point(float x, float y)
    {
        // The point is created without a parent, so its local position is also its world position
        // at creation.
        Transform t = new GameObject("Point").transform;
        t.localPosition = new Vector3(x, y);
        return t;
    }

    static RuntimeAnimatorController Event(string state, float time, string method)
        => new RuntimeAnimatorController().AddEvent(state, time, method);

    [Fact]
    public void KillsScoreKeepBestAndEvery30GiveALife()
    {
        GameObject prefab = Prefab<IEnemyBasic>(1);
        IEnemyBasic e = At<IEnemyBasic>(prefab, 2, -2.4f);
        // With hp 1, the first hit uses up the bullet and brings HpEnemy to 0, but the enemy stays
        // active. The second hit kills it.
        Assert.False(Shoot(e).activeSelf);
        Assert.Equal(0, e.HpEnemy);
        Assert.Contains(S.Sound.EnemyTrungDan, S.Sound.EffectSound.OneShots);
        Assert.Single(Live("remove", "EffectDanban"));
        Assert.True(On(e));
        Shoot(e);
        Assert.False(On(e));
        // One kill scores 100. MaxScore rises to match because nothing higher was stored.
        Assert.Equal(100, Game.Score);
        Assert.Equal(100, PlayerPrefs.GetInt("MaxScore"));
        // Indexes 1 to 29 add 29 more kills, 30 in all, for 3000 points. i % 5 and (i + 2) % 5
        // cycle the hits through every weapon index from 0 to 4.
        for (int i = 1; i < 30; i++)
        {
            e = At<IEnemyBasic>(prefab, 2, -2.4f);
            Shoot(e, i % 5);
            Shoot(e, (i + 2) % 5);
        }
        Assert.Equal(3000, Game.Score);
        // At 3000 points, Mang ends at 6, the TangMang counter is back to 0 and the extra-life
        // sound plays.
        Assert.Equal(6, Game.Mang);
        Assert.Equal(0, PlayerPrefs.GetInt("TangMang"));
        Assert.Contains(S.Sound.ThemMang, S.Sound.EffectSound.OneShots);
    }

    [Fact]
    public void OtherShotsDoNotHitBestScoreKeptNoLifeAboveFive()
    {
        // A stored best of 5000 beats the single kill's 100, so it must stay unchanged.
        PlayerPrefs.SetInt("MaxScore", 5000);
        // 2900 plus one 100-point kill reaches 3000. With Mang already at 6, no life is added and
        // the counter is left at 3000 instead of returning to 0.
        PlayerPrefs.SetInt("TangMang", 2900);
        Game.Mang = 6;
        IEnemyBasic e = Add<IEnemyBasic>(2, -2.4f);
        // A Game.Bullet shot, rather than one of Player.Bullets, must leave the enemy active.
        Game.Bullet.Spawn(Pos(e));
        Frames(1);
        Assert.True(On(e));
        // Add defaults hp to 0, so a single player shot kills.
        Shoot(e);
        Assert.False(On(e));
        Assert.Equal(100, Game.Score);
        Assert.Equal(5000, PlayerPrefs.GetInt("MaxScore"));
        Assert.Equal(6, Game.Mang);
        Assert.Equal(3000, PlayerPrefs.GetInt("TangMang"));
    }

    [Fact]
    public void Gun1OpensFiresAndClosesOncePassed()
    {
        Gun1 g = Add<Gun1>(P.x + 5, P.y + 1.5f, 1, s => s.time = 1);
        Frames(1);
        Assert.Equal("Gun1_Open", Anim(g));
        // After 1.25 s the turret is in Gun1_0, which goes with a shot flying straight left at
        // speed 4.
        Run(1.25f);
        Assert.Equal("Gun1_0", Anim(g));
        Fired("Bullet", new Vector2(-4, 0));
        Run(1);
        Assert.Equal(2, Shots("Bullet"));
        // Moving the gun 9 units behind the player for a single frame is enough. After it is moved
        // back in front, it ends in Gun1_Close and its bullets are gone within 3 s.
        Move(g, P.x - 9, P.y + 1.5f);
        Frames(1);
        Move(g, P.x + 5, P.y + 1.5f);
        Run(3);
        Assert.Equal("Gun1_Close", Anim(g));
        Assert.Equal(0, Shots("Bullet"));
        // With hp 1 it takes two hits, and only the kill adds 100 to the score.
        Shoot(g);
        Shoot(g);
        Assert.False(On(g));
        Assert.Equal(100, Game.Score);
    }

    [Fact]
    public void TurretSectorsAndGun2OnlyLeft()
    {
        // right sits 2 left of the player and .5 above, so its shot is Deg(0, 4), straight right.
        // up sits .1 right and 1.5 below, so its shot is Deg(90, 4), straight up.
        Gun1 right = Add<Gun1>(P.x - 2, P.y + .5f, 0, s => s.time = .5f);
        Gun1 up = Add<Gun1>(P.x + .1f, P.y - 1.5f, 0, s => s.time = .5f);
        // The offset (3.4641, 2) puts the gun 4 units from P at 30 degrees, so Aim gives exactly
        // (-3.4641, -2) at speed 4, and the gun shows Gun1_11.
        Gun1 raw = Add<Gun1>(P.x + 3.4641f, P.y + 2, 0, s => s.time = .5f);
        // upLeft has the player up and to its left, so it uses Gun2_2 and fires at 120 degrees,
        // about (-2, 3.46). behind has the player to its right, and its animator never gets a
        // state.
        Gun2 upLeft = Add<Gun2>(P.x + 1, P.y - 1.5f), behind = Add<Gun2>(P.x - 3, P.y + 1.5f);
        Run(.75f);
        Assert.Equal(new[] { "Gun1_6", "Gun1_3", "Gun1_11" }, new[] { Anim(right), Anim(up), Anim(raw) });
        Fired("Bullet", Deg(0, 4));
        Fired("Bullet", Deg(90, 4));
        Fired("Bullet", Aim(Pos(raw), P, 4));
        Run(2.4f);
        Assert.Equal("Gun2_2", Anim(upLeft));
        Fired("Bullet", Deg(120, 4));
        Assert.Null(Anim(behind));
    }

    [Fact]
    public void Gun2GrowsFiresBurstsAndHides()
    {
        Gun2 g = Add<Gun2>(P.x + 8, P.y + 1.5f);
        // The gun starts flat, with y scale 0, and reaches full height by .55 s.
        Assert.Equal(0, g.transform.localScale.y);
        Run(.55f);
        Assert.Equal(1, g.transform.localScale.y);
        Run(2.55f);
        Assert.Equal("Gun2", Anim(g));
        // By 3.1 s it has fired three shots, all straight left at speed 4.
        Assert.Equal(3, Shots("Bullet"));
        Fired("Bullet", Deg(180, 4));
        // Moving it 7.9 units behind the player deactivates it within .55 s.
        Move(g, P.x - 7.9f, P.y + 1.5f);
        Run(.55f);
        Assert.False(On(g));
    }

    [Fact]
    public void SoldiersFireAtThePlayerAndDie()
    {
        // The crouching shooter's body is below its muzzle.
        EnemyNupBan nup = Add<EnemyNupBan>(P.x + 6.5f, P.y + 1.5f, 0, s => s.GetComponent<Collider2D>().offset = Vector2.down / 2);
        // hp 1 means this soldier needs two hits. Its three attack points are at x -.7 and heights
        // .9, .5 and .1, yet the expected shot is aimed at P from the soldier's pivot.
        IEnemy1Attack man = Add<IEnemy1Attack>(P.x + 5, P.y + 1.5f, 1, s =>
            s.AttackPositions.AddRange(new[] { .9f, .5f, .1f }.Select(y => Point(-.7f, y))));
        Run(2.6f);
        Assert.Equal("StatusDungBan", Anim(nup));
        Fired("Bullet", Deg(180, 4));
        Run(1.3f);
        // Four bullets in total, counting the crouching shooter's straight-left shots and the
        // standing soldier's aimed shot.
        Assert.Equal(4, Shots("Bullet"));
        Assert.Equal("1", Anim(man));
        Fired("Bullet", Aim(Pos(man), P, 4));
        Shoot(nup);
        Assert.False(On(nup));
        Shoot(man);
        Shoot(man);
        Assert.False(On(man));
        // One EffectEnemy2Die effect for each dead soldier.
        Assert.Equal(2, Live("remove", "EffectEnemy2Die").Length);
    }

    [Fact]
    public void CannonAndEyeFire()
    {
        enemyPhaoSt5 cannon = Add<enemyPhaoSt5>(P.x + 6, P.y + 1.5f);
        MatthanBanDan eye = Add<MatthanBanDan>(P.x + 3, P.y + 3);
        Run(2.2f);
        Assert.Equal("Ban", Anim(cannon));
        // The cannon fires BuletDo straight left at 4. A tenth of a second later, the eye fires a
        // Bullet aimed at P at the slower speed of 2.5.
        Fired("BuletDo", Deg(180, 4));
        Run(.1f);
        Fired("Bullet", Aim(Pos(eye), P, 2.5f));
        Shoot(cannon);
        Assert.False(On(cannon));
        Assert.Equal(100, Game.Score);
    }

    [Fact]
    public void HoaNhadanEventFires()
    {
        HoaNhadanMap8 e = Add<HoaNhadanMap8>(P.x + 3, P.y + 2, 0, s =>
            s.GetComponent<Animator>().runtimeAnimatorController = Event("Attack", .3f, "CreateBullet"));
        Run(1.5f);
        Assert.Equal("Idle", Anim(e));
        Run(.9f);
        Assert.Equal("Attack", Anim(e));
        Fired("buletHoaNhaDan", Aim(Pos(e), P, 4));
    }

    [Fact]
    public void DragonSpitsAndItsDeathOpensTheWall()
    {
        GameObject wall = Block("Wall", P.x + 8, 0, 1, 6);
        // The wall starts inactive. At the end of the fact, re-enabling the head turns the wall on
        // again.
        wall.SetActive(false);
        DauRongControll head = Add<DauRongControll>(P.x + 6, 3, 0, s =>
        {
            s.TuongChan = wall;
            s.GetComponent<Animator>().runtimeAnimatorController = Event("Attack", .5f, "SinhDan");
        });
        Run(2.55f);
        Assert.Equal("Attack", Anim(head));
        Transform spit = Live("enemy", "buletDragon").Single().transform;
        // from is the launch point the fact expects, head + (-2, -3). at is the spit's position at
        // the moment it is found.
        Vector3 from = Pos(head) + new Vector3(-2, -3), at = spit.position;
        Run(1);
        Assert.Equal("Idle", Anim(head));
        // Over the following second, the spit must move by half the vector from that launch point
        // to P, within .01.
        Near((P - from) * .5f, spit.position - at, .01f);
        Shoot(head);
        Assert.False(On(head) || wall.activeSelf);
        // Killing the head leaves three EffectNoCau effects at the wall's x.
        Assert.Equal(3, Live("remove", "EffectNoCau").Count(g => g.transform.position.x == wall.transform.position.x));
        head.gameObject.SetActive(true);
        Assert.True(wall.activeSelf);
    }

    [Fact]
    public void WaterEnemySurfacesAndItsShotBursts()
    {
        Sprite under = new Sprite("Under", Vector2.up), up = new Sprite("Up", Vector2.up);
        EnemyWater w = Add<EnemyWater>(P.x + 4, P.y, 1, s => s.Sprites = new[] { under, up }, circle: true);
        // Underwater until 4.9 s. By 5.1 s it shows the Up sprite and its collider is on.
        Run(4.9f);
        Assert.Same(under, w.sprite.sprite);
        Run(.2f);
        Assert.Same(up, w.sprite.sprite);
        Assert.True(w.Collider2D.enabled);
        Run(.5f);
        Assert.Equal(1, Shots("BuletEnemyWater"));
        Run(1);
        // The single BuletEnemyWater is gone a second later, replaced by three Boss1Bullet clones
        // moving at x velocities -3.2, 0 and 3.2.
        Assert.Equal(0, Shots("BuletEnemyWater"));
        Assert.Equal(new[] { -3.2f, 0, 3.2f }, Live("enemy", "Boss1Bullet").Select(b => b.GetComponent<Rigidbody2D>().velocity.x).OrderBy(x => x));
        Run(1);
        Assert.Same(under, w.sprite.sprite);
        // By 7.6 s it is under again with its collider off. At 10.2 s a single shot kills it.
        Assert.False(w.Collider2D.enabled);
        Run(2.6f);
        Shoot(w);
        Assert.False(On(w));
        Assert.Single(Live("remove", "EnemyDieEffect"));
    }

    [Fact]
    public void TankRollsInFiresAndFreesTheCamera()
    {
        Game.CameraPause = true;
        GameObject prefab = Prefab<TankSt5>();
        TankSt5 t = At<TankSt5>(prefab, 9, P.y + .1f);
        Assert.Equal("TankSt5", Anim(t));
        Run(3.5f);
        // The tank rolls 10 units in 7 s, about 1.43 units per second, so at 3.5 s it is at x 4,
        // and at 7.05 s it stops at -1 and attacks.
        Assert.Equal(4, Pos(t).x, .01f);
        Run(3.55f);
        Assert.Equal(-1, Pos(t).x);
        Assert.Equal("Attack", Anim(t));
        Run(.8f);
        // Deg(-150, 4) is about (-3.46, -2): down and to the left.
        Fired("BuletDo", Deg(-150, 4));
        Run(.8f);
        Assert.Equal(2, Shots("BuletDo"));
        Shoot(t);
        // Killing the tank clears CameraPause. Its bullets are gone within 2 s.
        Assert.False(On(t) || Game.CameraPause);
        Run(2);
        Assert.Equal(0, Shots("BuletDo"));

        // Killed on its way in and taken again from the pool: it rolls the full 7 s again.
        At<TankSt5>(prefab, 9, P.y + .1f);
        Run(1);
        Shoot(t);
        Assert.Same(t, At<TankSt5>(prefab, 9, P.y + .1f));
        // Still rolling at 6.5 s and attacking by 7.9 s with one shot, so the roll timer restarted
        // instead of continuing from before the kill.
        Run(6.5f);
        Assert.Equal("TankSt5", Anim(t));
        Run(1.4f);
        Assert.Equal("Attack", Anim(t));
        Assert.Equal(1, Shots("BuletDo"));
    }

    [Fact]
    public void RunnerJumpsOrTurnsAtLedgesTurnsAtWallsDiesOnHitsAndInWater()
    {
        // The ground spans x 0 to 6 with its top at y .5. The second block covers x 5.6 to 6 and
        // rises to 2.5, forming a wall at the right end.
        Block("Land", 3, 0, 6, 1);
        Block("Land", 5.8f, 1.5f, .4f, 2);
        Block("Water", -3, -2.5f, 2, 1, true);
        GameObject prefab = Prefab<IEnemy2>(0, s => s.EnemyTransform = s.transform, legs: true);
        UnityEngine.Random.InitState(1); // rd 12: jumps at ledges
        IEnemy2 jumper = At<IEnemy2>(prefab, 1.5f, .5f);
        Run(.2f);
        Assert.Equal("Run", Anim(jumper));
        // The runner heads left, reaching x 1 at .2 s and jumping off the ledge at x 0 with an x
        // velocity between -2.5 and -1.5.
        Assert.Equal(1, Pos(jumper).x, .05f);
        Run(.3f);
        Assert.Equal("Jump", Anim(jumper));
        Assert.InRange(jumper.GetComponent<Rigidbody2D>().velocity.x, -2.5f, -1.5f);
        // The weapon 2 shot kills the runner and stays active, so it has to be recycled by hand.
        GameObject laser = Shoot(jumper, 2);
        Assert.False(On(jumper));
        Assert.True(laser.activeSelf);
        laser.Recycle();
        UnityEngine.Random.InitState(2); // rd 38: turns at the first ledge, jumps at the next
        IEnemy2 turner = Add<IEnemy2>(1.5f, .5f, 0, s => s.EnemyTransform = s.transform, legs: true);
        Run(.6f);
        // This runner turns at the left ledge (flipX), then turns back at the wall at x 5.6, then
        // jumps at the left ledge.
        Assert.True(turner.sprite.flipX);
        Run(2);
        Assert.False(turner.sprite.flipX);
        Run(2);
        Assert.Equal("Jump", Anim(turner));
        Assert.True(turner.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.False(Shoot(turner).activeSelf);
        // A normal shot is used up. The death effect launches at (1, 4).
        Assert.Contains(Live("remove", "EffectEnemy1Die"), g => g.GetComponent<Rigidbody2D>().velocity.Equals(new Vector2(1, 4)));
        // One runner is spawned inside the water trigger and one at x 13, beyond the right end of
        // the ground. Both are gone after one frame, with a single EnemyDieWater effect.
        IEnemy2 drowned = At<IEnemy2>(prefab, -3, -2.5f), gone = At<IEnemy2>(prefab, 13, .5f);
        Frames(1);
        Assert.False(On(drowned) || On(gone) || On(turner));
        Assert.Single(Live("remove", "EnemyDieWater"));
    }

    [Fact]
    public void SpawnerRunsUntilEndspawn()
    {
        GameObject go = MainScene.Prefab("Spawner", "Untagged", typeof(ISpawnEnemy2));
        go.GetComponent<ISpawnEnemy2>().EnemyPrefab = MainScene.Prefab("Runner", "enemy");
        go.SetActive(true);
        Run(1.05f);
        Vector3 r = Live("enemy", "Runner").Single().transform.position;
        // edge is half the width of the orthographic view. The first runner must appear 2 to 3
        // units beyond it.
        float edge = Camera.main.orthographicSize * Camera.main.aspect;
        Assert.InRange(r.x, edge + 2, edge + 3);
        Assert.InRange(r.y, -5, 5);
        Run(2);
        Assert.Equal(3, Shots("Runner"));
        // An endspawn trigger placed on the player deactivates the spawner within two frames, and
        // the runner count stays at three.
        Block("endspawn", P.x, P.y, 1, 1, true);
        Frames(2);
        Assert.False(go.activeSelf);
        Run(2);
        Assert.Equal(3, Shots("Runner"));
    }

    [Fact]
    public void Map2SpawnerCapsWavesAndRestarts()
    {
        GameObject go = MainScene.Prefab("Spawner2", "Untagged", typeof(ISpawnEnemyMap2));
        go.transform.position = new Vector3(1, 2);
        ISpawnEnemyMap2 sp = go.GetComponent<ISpawnEnemyMap2>();
        sp.EnemyPrefab = MainScene.Prefab("Xanh", "enemy");
        sp.EnemyPrefab2 = MainScene.Prefab("Do", "enemy");
        Game.EnemyDoMap2Nhay = MainScene.Prefab("Nhay", "enemy");
        Game.EnemyDoMap2Run = MainScene.Prefab("Chay", "enemy");
        go.SetActive(true);
        Run(3.4f);
        Assert.NotEqual(0, Shots(null));
        // Every spawned enemy appears at the spawner's own position, (1, 2).
        Assert.All(Live("enemy", null), g => Assert.Equal(new Vector3(1, 2), g.transform.position));
        Run(90);
        int n = Shots(null);
        // By 93.4 s the count has levelled off between 30 and 33, and ten more seconds add none.
        Assert.InRange(n, 30, 33);
        Run(10);
        Assert.Equal(n, Shots(null));
        // Turning the spawner off and on again restarts it, so new enemies appear within 3.5 s.
        go.SetActive(false);
        go.SetActive(true);
        Run(3.5f);
        Assert.True(Shots(null) > n);
    }

    [Fact]
    public void Map2JumperHopsFiresScoresLeaves()
    {
        // Boxdung is set to the enemy's own transform. A single shot kills the enemy and scores
        // 100.
        enemyM2xanh k = Add<enemyM2xanh>(0, P.y, 0, s => s.Boxdung = s.transform, legs: true);
        Shoot(k).Recycle();
        Assert.False(On(k));
        Assert.Equal(100, Game.Score);
        enemyM2xanh e = Add<enemyM2xanh>(.5f, P.y, 0, s => s.Boxdung = s.transform, legs: true);
        Frames(1);
        Assert.Equal("ngoi", Anim(e));
        // In its first frame it crouches (ngoi) and fires left at 2.5. By .3 s it is in nhay with
        // x velocity -.5, by .9 s it is back in ngoi, and by 4.9 s it is gone.
        Fired("Bullet", Deg(180, 2.5f));
        Run(.3f);
        Assert.Equal("nhay", Anim(e));
        Assert.Equal(-.5f, e.GetComponent<Rigidbody2D>().velocity.x);
        Run(.6f);
        Assert.Equal("ngoi", Anim(e));
        Run(4);
        Assert.False(On(e));
    }

    [Fact]
    public void Map2RunnerCrossesAndDropsByStatus()
    {
        enemyM2XanhRun run = Add<enemyM2XanhRun>(-1, P.y, 0, s => s.speed = 1, legs: true);
        // With speed 1 it faces right (flipX), moves from x -1 to 0 in a second and is gone by 2.3
        // s.
        Assert.True(run.sprite.flipX);
        Assert.Equal("run", Anim(run));
        Run(1);
        Assert.Equal(0, Pos(run).x, .05f);
        Run(1.3f);
        Assert.False(On(run));
        GameObject prefab = Prefab<enemyM2XanhRun>(0, s => s.ID = 1, legs: true);
        // Each pair is a status_map2 value and the tag expected from a kill. Status 3 drops
        // nothing, and every drop launches at (.5, 4).
        foreach ((int status, string tag) in new[] { (1, "r"), (2, "m"), (4, "m"), (5, "f"), (3, "") })
        {
            Game.status_map2 = status;
            Shoot(At<enemyM2XanhRun>(prefab, .5f, P.y));
            Dropped(tag, new Vector2(.5f, 4));
        }
        // Neither leaving nor these ID 1 kills add to the score.
        Assert.Equal(0, Game.Score);
    }

    [Fact]
    public void Stage4WalkersActAndReturn()
    {
        enemyState4 a = Add<enemyState4>(3, -1, 0, s => { s.Time = .5f; s.Run = "run"; s.Attack = "attack"; });
        enemyBossState4Xanh b = Add<enemyBossState4Xanh>(-3, 1, 0, s => { s.Time = .5f; s.Run = "run"; s.Attack = "attack"; });
        Run(.3f);
        // b starts with zero scale and has grown to full size by 1.6 s, by which time a has walked
        // to x 2 and is attacking.
        Assert.Equal(Vector3.zero, b.transform.localScale);
        Run(1.3f);
        Assert.Equal(Vector3.one, b.transform.localScale);
        Assert.Equal(2, Pos(a).x);
        Assert.Equal("attack", Anim(a));
        Run(1.5f);
        // By 3.1 s b has walked to x -.5, faces the other way and is attacking.
        Assert.Equal(-.5f, Pos(b).x);
        Assert.True(b.sprite.flipX);
        Assert.Equal("attack", Anim(b));
        Run(.5f);
        // atan2(P.y + 1, P.x - 2) is the angle from a's stop point (2, -1) to P. The shot is
        // rotated 10 degrees counterclockwise from that line.
        Fired("Bullet", Deg(Mathf.Atan2(P.y + 1, P.x - 2) * Mathf.Rad2Deg + 10, 2.5f));
        Run(2.5f);
        Assert.False(On(b));
        // Each walker deactivates back at its spawn point: b by 6.1 s and a by 11.6 s.
        Assert.Equal(new Vector3(-3, 1), Pos(b));
        Run(5.5f);
        Assert.False(On(a));
        Assert.Equal(new Vector3(3, -1), Pos(a));
    }

    [Fact]
    public void Boss8MinionsPopSlideAndRecycle()
    {
        EnemyBoss8 top = Add<EnemyBoss8>(5, 3, 0, s => s.isTop = true), bottom = Add<EnemyBoss8>(5, -1);
        // isTop turns the minion upside down, 180 degrees about z.
        Assert.Equal(180, top.transform.eulerAngles.z, .001f);
        Run(.4f);
        // At .4 s both have moved 1.5 units toward the middle, top from 3 to 1.5 and bottom from
        // -1 to .5. By .75 s they are back at their start heights.
        Assert.Equal(new[] { 1.5f, .5f }, new[] { Pos(top).y, Pos(bottom).y });
        Run(.35f);
        Assert.Equal(new[] { 3f, -1 }, new[] { Pos(top).y, Pos(bottom).y });
        Run(6);
        Assert.False(On(top) || On(bottom));
        // After sliding they are deactivated at x -7, 12 units left of where they spawned.
        Assert.Equal(new[] { -7f, -7 }, new[] { Pos(top).x, Pos(bottom).x });
    }

    [Fact]
    public void RockShakesFallsBouncesIsCulled()
    {
        Game.DaLan = Prefab<DaLan>(0, s => s.gameObject.AddComponent<Rigidbody2D>(), circle: true);
        DaLan d = At<DaLan>(Game.DaLan, 0, 2);
        Rigidbody2D body = d.GetComponent<Rigidbody2D>();
        Collider2D col = d.GetComponent<Collider2D>();
        Animator anim = d.GetComponent<Animator>();
        Run(1.6f);
        // While shaking for 1.6 s it stays within .021 of its spawn point, kinematic, with
        // collider and animator off.
        Near(new Vector3(0, 2), Pos(d), .021f);
        Assert.True(body.isKinematic && !col.enabled && !anim.enabled);
        Run(.15f);
        Assert.Equal(0, Pos(d).x);
        // By 1.75 s it is back at x 0 exactly and falls with its collider and animator on.
        Assert.True(!body.isKinematic && col.enabled && anim.enabled);
        // Steps until the first upward velocity, which is the bounce.
        while (body.velocity.y <= 0)
        {
            Frames(1);
        }
        // The bounce sets y velocity to exactly 3 and turns the collider off, at a height between
        // -3 and -2.5.
        Assert.Equal(3, body.velocity.y);
        Assert.False(col.enabled);
        Assert.InRange(Pos(d).y, -3, -2.5f);
        Run(3);
        Assert.False(On(d));
    }

    [Fact]
    public void BridgeCollapsesAndRebuilds()
    {
        GameObject bridge = MainScene.Prefab("CayCau", "Untagged", typeof(CayCau));
        // The bridge's trigger sits at P, so the player is inside it from the start. The three
        // Land segments run from P.x + 3 to P.x + 5.
        bridge.transform.position = P;
        bridge.AddComponent<BoxCollider2D>().isTrigger = true;
        CayCau c = bridge.GetComponent<CayCau>();
        for (int i = 0; i < 3; i++)
        {
            c.Listchild.Add(Block("Land", P.x + 3 + i, 0, 1, .5f));
            c.Listchild[i].transform.SetParent(bridge.transform);
        }
        bridge.SetActive(true);
        Run(.65f);
        Assert.False(c.Listchild[0].activeSelf);
        // Each segment that falls leaves three EffectNoCau effects: three after the first segment
        // and nine once the bridge is gone.
        Assert.Equal(3, Live("remove", "EffectNoCau").Length);
        Run(1.25f);
        Assert.False(bridge.activeSelf);
        Assert.Equal(9, Live("remove", "EffectNoCau").Length);
        bridge.SetActive(true);
        // Reactivating the bridge brings all of its segments back.
        Assert.All(c.Listchild, g => Assert.True(g.activeSelf));
    }

    [Fact]
    public void TrapsAttackNearAndTheWallBreaks()
    {
        DinhbaControll spikes = Add<DinhbaControll>(P.x + 10, P.y + 3, 0, s => s.SpeedAtk = 2);
        TuongGaiControll wall = Add<TuongGaiControll>(P.x + 4, P.y + .1f, 1);
        luaphun fire = Add<luaphun>(P.x + 7, P.y + .1f);
        Run(2.5f);
        // Placed out of reach, the traps idle. Moved within 2.5, 1.5 and 4.5 units of the player,
        // they attack on the next frame.
        Assert.Equal(new[] { "Idle", "Idle", "luamap6stop" }, new[] { Anim(spikes), Anim(wall), Anim(fire) });
        Move(spikes, P.x + 2.5f, P.y + 3);
        Move(wall, P.x + 1.5f, P.y + .1f);
        Move(fire, P.x + 4.5f, P.y + .1f);
        Frames(1);
        Assert.Equal(new[] { "Attack", "Attack", "luamap6" }, new[] { Anim(spikes), Anim(wall), Anim(fire) });
        Shoot(wall);
        Assert.True(On(wall));
        Shoot(wall);
        Assert.False(On(wall));
        // The wall needs two hits. It breaks into three EffectNoCau effects at 0, 1 and 2 units
        // above its position.
        Assert.Equal(new[] { 0f, 1, 2 }, Live("remove", "EffectNoCau").Select(g => g.transform.position.y - Pos(wall).y).OrderBy(y => y));
    }

    [Fact]
    public void LoadingASectionRestoresEnemies()
    {
        GameObject section = MainScene.Prefab("Section", "Untagged", typeof(LoadMapControll));
        GameObject enemy = Prefab<IEnemyBasic>();
        enemy.transform.SetParent(section.transform);
        section.SetActive(true);
        Assert.True(enemy.activeInHierarchy);
        enemy.SetActive(false);
        section.SetActive(false);
        section.SetActive(true);
        Assert.True(enemy.activeSelf);
    }

    [Fact]
    public void CapsuleZigzagsBoxOpensAndBothDropTheirTypeWhenShot()
    {
        ItemBay bay = At<ItemBay>(Game.ItemBay, 0, 0);
        Run(.6f);
        // It moves 1.5 units per second to the right while rising and then falling .9 units every
        // .6 s, and is gone once moved to x 10.
        Near(new Vector3(.9f, .9f), Pos(bay));
        Run(.6f);
        Near(new Vector3(1.8f, 0), Pos(bay));
        Move(bay, 10, 0);
        Frames(1);
        Assert.False(On(bay));
        GameObject boxes = Prefab<BoxSinhDan>(1, s =>
            s.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { defaultState = "BoxDanDong" }
                .AddEvent("BoxDanDong", 1, "OpenBox").AddEvent("BoxDan", 1, "CloseBox"));
        BoxSinhDan box = At<BoxSinhDan>(boxes, 4, -2.4f);
        Run(1.05f);
        Assert.Equal("BoxDan", Anim(box));
        Run(1);
        Assert.Equal("BoxDanDong", Anim(box));
        for (int k = 1; k <= 7; k++)
        {
            bay = At<ItemBay>(Game.ItemBay, 2, 1);
            bay.loaiDan = (byte)k;
            GameObject laser = Shoot(bay, 2);
            Assert.True(laser.activeSelf && !On(bay));
            laser.Recycle();
            // Character k - 1 of the string is the expected tag. The trailing space makes k = 7
            // drop nothing. A capsule shot by the laser launches its item at (2, 6).
            Dropped("mfsrlb ".Substring(k - 1, 1).Trim(), new Vector2(2, 6));
            box = At<BoxSinhDan>(boxes, -2, -2.4f);
            box.loaiDan = (byte)k;
            Shoot(box);
            Assert.False(On(box));
            // The box drops an item only for types 1 to 4, launched at (1, 8).
            Dropped("mfsl   ".Substring(k - 1, 1).Trim(), new Vector2(1, 8));
        }
        // A dropped item lands and stays where it fell, so the player can reach it.
        bay = At<ItemBay>(Game.ItemBay, 2, 1);
        bay.loaiDan = 1;
        Shoot(bay, 2).Recycle();
        Run(2.5f);
        GameObject m = Live("m", null).Single();
        Assert.Equal(Vector2.zero, m.GetComponent<Rigidbody2D>().velocity);
        // Launched from x 2 at (2, 6), the item comes to rest between x 5 and 5.6 with zero
        // velocity.
        Assert.InRange(m.transform.position.x, 5, 5.6f);
    }

    [Fact]
    public void Stage3RangesAlongYCapsuleClimbs()
    {
        enemyPhaoSt5 cannon = Add<enemyPhaoSt5>(P.x + 8, P.y + 1);
        Run(2.2f);
        // At this position on the default level, the cannon never gets a state, even after 2.2 s.
        Assert.Null(Anim(cannon));
        Game.level = 3;
        ItemBay bay = At<ItemBay>(Game.ItemBay, 0, 0);
        Run(1.2f);
        // With level 3 the capsule climbs instead of drifting right, reaching (0, 1.8) by 1.2 s.
        // The same cannon now fires straight left.
        Near(new Vector3(0, 1.8f), Pos(bay));
        Run(1);
        Assert.Equal("Ban", Anim(cannon));
        Fired("BuletDo", Deg(180, 4));
    }
}
