/*
 * Builds the whole game world in code and returns handles to its key parts. Build first clears the
 * engine, then makes each top-level object through Root, which leaves it inactive, so that
 * prefabs, panels, buttons and listeners can all be wired before any component wakes; only the
 * last loop activates the five roots. Prefab, Shot and Item make inactive templates for the pool
 * to copy, Child parents new objects while keeping their local values, and the other helpers add
 * the components each role needs. Click then drives the returned buttons the way input events
 * would.
 */
using System.Reflection;
using AnnulusGames.LucidTools.RandomKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the game's main scene in code, as the engine would load it: the camera, the sound
/// manager, the game controller with the prefabs it spawns, the player, the UI, the stick, the
/// cheat-code listener and one floor per stage. Art and stage content are blank placeholders.
/// </summary>
public sealed class MainScene
{
    /// <summary>
    /// User layer 8 holds the stage floors, and the player's ground masks are built from it as 1
    /// &lt;&lt; 8 = 256.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>
    /// Canvas size in UI units; the canvas is centred at half of each, (640, 360), and the stick
    /// area is shifted back by the same half.
    /// </summary>
    public const float ScreenWidth = 1280, ScreenHeight = 720;

    /// <summary>
    /// Filled by Build so a driver can inspect the scene and press its buttons; each points at a
    /// component inside the built objects.
    /// </summary>
    public IGameController Game;
    public IPlayerController Player;
    public SoundManagerController Sound;
    public CameraMove Camera;
    public JoytickControl Stick;
    public KonamiCodeController Konami;
    /// <summary>
    /// The on-screen buttons, each wired by Button to one IGameController handler and pressed
    /// through Click.
    /// </summary>
    public ButtonControl StartButton, SoundButton, ShareButton, PauseButton, ContinueButton, PauseHomeButton, WinHomeButton, NextButton;
    /// <summary>
    /// The lose panel's home control is a HomeButton, not a ButtonControl, so Click reaches it with
    /// an OnMouseDown message instead.
    /// </summary>
    public HomeButton LoseHomeButton;

    /// <summary>Clears the world and loads the scene; objects that start active wake now.</summary>
    public static MainScene Build()
    {
        // Reset comes first so that a second Build starts from an empty world instead of adding to
        // the previous scene.
        EngineHost.Reset();
        MainScene s = new MainScene();

        GameObject cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        s.Camera = cam.AddComponent<CameraMove>();
        // One camera stop per entry, each a parentless object carrying its value on one axis; for
        // example, entry 0 gives (100, 0) and entry 2 gives (136, 0).
        float[] ends = { 100, 68, 136, 95, 100, 100 };
        for (int i = 0; i < ends.Length; i++)
        {
            // Index 1 is the height at which stage 3 stops scrolling up; the others are x stops.
            s.Camera.CameraEndMove.Add(Child("CameraEnd" + i, null).transform);
            s.Camera.CameraEndMove[i].position = i == 1 ? new Vector3(0, ends[i]) : new Vector3(ends[i], 0);
        }

        GameObject sound = Root("SoundManager");
        s.Sound = sound.AddComponent<SoundManagerController>();
        // Two separate sources let music and effects play and stop independently of each other.
        s.Sound.BackgroundSound = sound.AddComponent<AudioSource>();
        s.Sound.EffectSound = sound.AddComponent<AudioSource>();
        // Each public AudioClip field of the manager gets a clip named after that field, so none
        // is left null; fields of other types are skipped.
        foreach (FieldInfo f in typeof(SoundManagerController).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(s.Sound, new AudioClip(f.Name));
            }
        }
        // With equal weights of 1, each enemy-death clip has the same chance when the weighted
        // list picks one.
        s.Sound.weightedListEnemyDie.Add(new AudioClip("EnemyDie1"), 1);
        s.Sound.weightedListEnemyDie.Add(new AudioClip("EnemyDie2"), 1);
        // The music source holds the home music, as the scene's audio source does.
        s.Sound.BackgroundSound.clip = s.Sound.SoundHome;

        GameObject gc = Root("GameController");
        // Added while GameController is still inactive, so its wake-up code cannot run until every
        // field below has been assigned.
        IGameController g = s.Game = gc.AddComponent<IGameController>();
        g.CameraObj = cam;

        // Effects: blasts stay where they are spawned; death effects fall. They are cleared with
        // the "remove" tag between stages.
        g.EffectNoCau = Prefab("EffectNoCau", "remove");
        g.EffectDanban = Prefab("EffectDanban", "remove");
        g.EnemyDieWater = Prefab("EnemyDieWater", "remove");
        g.EnemyDieEffect = Prefab("EnemyDieEffect", "remove", typeof(Rigidbody2D));
        g.EffectEnemy1Die = Prefab("EffectEnemy1Die", "remove", typeof(Rigidbody2D));
        g.EffectEnemy2Die = Prefab("EffectEnemy2Die", "remove", typeof(Rigidbody2D));
        g.PlayerEffecrRun = Prefab("PlayerEffectRun", "Untagged", typeof(Animator), typeof(Rigidbody2D));
        // The run effect gets a body, but it is kinematic, so gravity does not pull it.
        g.PlayerEffecrRun.GetComponent<Rigidbody2D>().isKinematic = true;

        // Enemy shots hurt the player through the "enemy" tag.
        g.Bullet = Shot("Bullet", "enemy", 4, typeof(BulletMove));
        g.Boss2bullet = Shot("Boss2bullet", "enemy", 4, typeof(BulletMove));
        g.BuletDo = Shot("BuletDo", "enemy", 4, typeof(BulletMove));
        g.buletHoaNhaDan = Shot("buletHoaNhaDan", "enemy", 4, typeof(BulletMove));
        // The boss shots pass 0 as speed; Shot writes the speed only when GetComponent<BulletMove>
        // finds a component.
        g.Boss1Bullet = Shot("Boss1Bullet", "enemy", 0, typeof(BulletBoss1), typeof(Rigidbody2D));
        g.BuletBossMap2 = Shot("BuletBossMap2", "enemy", 0, typeof(BuletBoss2));
        g.BuletBossState3 = Shot("BuletBossState3", "enemy", 0, typeof(BuletBoss2));
        g.BuletBossState4 = Shot("BuletBossState4", "enemy", 0, typeof(BuletBoss2));
        g.buletDragon = Shot("buletDragon", "enemy", 0, typeof(BuletBoss2));
        g.Bulet_BossSt5 = Shot("Bulet_BossSt5", "enemy", 0, typeof(BuletBossSt5));
        // This shot has no mover component, only the sprite and trigger collider that Shot adds.
        g.BuletEnemyWater = Shot("BuletEnemyWater", "enemy", 0);

        // Pickups are told apart by a one-letter tag per weapon; each is a physics body with a box
        // whose bottom edge rests on its pivot.
        g.ItemDanR = Item("ItemDanR", "r");
        g.ItemDanM = Item("ItemDanM", "m");
        g.ItemDanL = Item("ItemDanL", "l");
        g.ItemDanF = Item("ItemDanF", "f");
        g.ItemDanS = Item("ItemDanS", "s");
        g.ItemDanB = Item("ItemDanB", "b");
        // ItemBay is built through Shot to get the trigger collider, and its own speed field is
        // set directly here.
        g.ItemBay = Shot("ItemBay", "Untagged", 0, typeof(ItemBay));
        g.ItemBay.GetComponent<ItemBay>().speed = 1.5f;

        // Stage content (gates, bosses, scenes between segments) is not written: placeholders.
        g.Nencua2 = Prefab("Nencua2"); g.Nencua3 = Prefab("Nencua3"); g.Nencua4 = Prefab("Nencua4"); g.Nencua5 = Prefab("Nencua5");
        g.Cua2 = Prefab("Cua2"); g.Cua3 = Prefab("Cua3"); g.Cua4 = Prefab("Cua4"); g.Cua5 = Prefab("Cua5");
        g.Cua6 = Prefab("Cua6"); g.Cua7 = Prefab("Cua7"); g.Cua8 = Prefab("Cua8");
        g.BossMap2 = Prefab("BossMap2"); g.BossState4 = Prefab("BossState4"); g.BossTronMap2 = Prefab("BossTronMap2");
        g.BossStateM4 = Prefab("BossStateM4"); g.BossState3 = Prefab("BossState3"); g.BossState5 = Prefab("BossState5");
        g.HoatCanhMap2 = Prefab("HoatCanhMap2"); g.HoatCanhMap3 = Prefab("HoatCanhMap3"); g.DaLan = Prefab("DaLan");
        g.botDie = Prefab("botDie"); g.EnemyDoMap2Run = Prefab("EnemyDoMap2Run"); g.EnemyDoMap2Nhay = Prefab("EnemyDoMap2Nhay");
        g.CuaState5 = Prefab("CuaState5"); g.CuaMap6 = Prefab("CuaMap6");

        // Holds the first fixed-screen background; BuildPlayer takes it, so it must be set before
        // the player is built.
        SpriteRenderer background2 = null;
        // Stages 1 to 8 go to State[0..7] and DataState[0..7] in that order, and each one gets the
        // same floor.
        for (int i = 1; i <= 8; i++)
        {
            GameObject state = Prefab("State" + i);
            if (i == 2 || i == 4)
            {
                // The fixed-screen stages: child 0 is the background whose animation events
                // (StartAni, EndAni) run the scene between segments.
                GameObject bg = Child("Background", state.transform);
                SpriteRenderer r = bg.AddComponent<SpriteRenderer>();
                r.sprite = new Sprite("Background" + i, new Vector2(17.8f, 10));
                // The Background2 clip: the run-in starts with it and ends after HoatCanh's 8 s tweens.
                bg.AddComponent<Animator>().runtimeAnimatorController =
                    new RuntimeAnimatorController().AddEvent("Background2", 0, "StartAni").AddEvent("Background2", 8.5f, "EndAni");
                bg.AddComponent<HoatCanh>();
                // Only the first match is kept: stage 2's renderer, because ?? leaves it in place
                // when stage 4 comes round.
                background2 = background2 ?? r;
            }
            GameObject floor = Child("Floor", state.transform);
            // Tagged Land and placed on the ground layer, so both tag checks and the 1 << 8 masks
            // find it.
            floor.tag = "Land";
            floor.layer = GroundLayer;
            // Thinner than the 0.5 below the feet where a drop looks for ground, so down + jump
            // does not drop through the stage floor.
            floor.transform.localPosition = new Vector3(190, -2.7f);
            // At 400 by 0.4, the floor's local x runs from 190 - 200 = -10 to 390, and its top
            // sits at -2.7 + 0.2 = -2.5.
            floor.AddComponent<BoxCollider2D>().size = new Vector2(400, 0.4f);
            g.State.Add(state);
            g.DataState.Add(Prefab("DataState" + i));
        }

        // After the last stage, btnNextLv shows State[8] with no player: the ending (blank).
        g.State.Add(Prefab("State9"));

        // Built after the stages because it needs background2, and it registers itself as
        // g.Player.
        s.Player = BuildPlayer(g, background2);

        GameObject canvasObj = Root("Canvas", true);
        // With its centre at (640, 360) and a size of 1280 by 720, the canvas covers 0..1280 by
        // 0..720.
        canvasObj.transform.position = new Vector3(ScreenWidth / 2, ScreenHeight / 2);
        ((RectTransform)canvasObj.transform).sizeDelta = new Vector2(ScreenWidth, ScreenHeight);
        canvasObj.AddComponent<Canvas>();
        Transform canvas = canvasObj.transform;

        // Of the panels, only PanelHome and PanelMenu stay active; the win, lose and pause panels
        // are hidden right after creation.
        g.PanelHome = Child("PanelHome", canvas, true);
        s.StartButton = Button("StartButton", g.PanelHome.transform, g.btnHomeStartGame);
        s.SoundButton = Button("SoundButton", g.PanelHome.transform, g.BtnSettingSound);
        s.ShareButton = Button("ShareButton", g.PanelHome.transform, g.BtnShare);
        // The controller gets the sound button's object and two sprites, in the order on, off, for
        // changing its look.
        g.BtnSound = s.SoundButton.gameObject;
        g.SpritesSound = new[] { new Sprite("SoundOn", new Vector2(1, 1)), new Sprite("SoundOff", new Vector2(1, 1)) };

        g.PanelWin = Child("PanelWin", canvas, true);
        g.PanelWin.SetActive(false);
        g.TxtNameState = Label("TxtNameState", g.PanelWin.transform);
        g.TxtScoreWin = Label("TxtScoreWin", g.PanelWin.transform);
        g.TxtMangWin = Label("TxtMangWin", g.PanelWin.transform);
        g.TxtHiScoreWin = Label("TxtHiScoreWin", g.PanelWin.transform);
        s.WinHomeButton = Button("btnHomeWin", g.PanelWin.transform, g.btnHome);
        s.NextButton = Button("btnNextWin", g.PanelWin.transform, g.btnNextLv);
        // These buttons are also stored as objects; Status reads btnNextWin's active flag to tell
        // a stage win from the title card.
        g.btnHomeWin = s.WinHomeButton.gameObject;
        g.btnNextWin = s.NextButton.gameObject;

        g.PanelLose = Child("PanelLose", canvas, true);
        g.PanelLose.SetActive(false);
        g.TxtScoreLose = Label("TxtScoreLose", g.PanelLose.transform);
        g.TxtMangLose = Label("TxtMangLose", g.PanelLose.transform);
        g.TxtHiScoreLose = Label("TxtHiScoreLose", g.PanelLose.transform);
        // Built by hand rather than through Button: a trigger collider plus a HomeButton, which
        // Click reaches with OnMouseDown.
        GameObject loseHome = Child("HomeButton", g.PanelLose.transform, true);
        loseHome.AddComponent<BoxCollider2D>().isTrigger = true;
        s.LoseHomeButton = loseHome.AddComponent<HomeButton>();

        g.PanelPause = Child("PanelPause", canvas, true);
        g.PanelPause.SetActive(false);
        s.ContinueButton = Button("ContinueButton", g.PanelPause.transform, g.btnContinues);
        // The pause panel's home button and the win panel's home button both call the same btnHome
        // handler.
        s.PauseHomeButton = Button("HomeButton", g.PanelPause.transform, g.btnHome);

        g.PanelMenu = Child("PanelMenu", canvas, true);
        s.PauseButton = Button("BtnPause", g.PanelMenu.transform, g.btnPause);
        g.BtnPause = s.PauseButton.gameObject;
        // The lives display sits under PanelMenu and has one LifeIcon child holding an Image.
        s.Player.MangPlayer = Child("Lives", g.PanelMenu.transform, true).transform;
        Child("LifeIcon", s.Player.MangPlayer, true).AddComponent<Image>();

        // The stick's area is centred on the screen's lower-left corner, so its children's
        // anchored positions are measured from that corner, as ConvertToCanvasPoint returns them.
        g.JoyStickControl = Child("JoyStick", canvas, true);
        // For example, Base at anchored (150, 150) lands 150 units right of and 150 units above
        // the screen's lower-left corner.
        g.JoyStickControl.transform.localPosition = new Vector3(-ScreenWidth / 2, -ScreenHeight / 2);
        ((RectTransform)g.JoyStickControl.transform).sizeDelta = new Vector2(ScreenWidth, ScreenHeight);
        s.Stick = g.JoyStickControl.AddComponent<JoytickControl>();
        s.Stick.MyCanvas = canvasObj.GetComponent<Canvas>();
        s.Stick.Joytick = Panel("Base", g.JoyStickControl.transform, new Vector2(150, 150), new Vector2(200, 200));
        s.Stick.Thumb = Panel("Thumb", g.JoyStickControl.transform, new Vector2(150, 150), new Vector2(80, 80));
        // Copied into locals so that the lambda below captures these references instead of reading
        // them from s.
        IPlayerController player = s.Player;
        JoytickControl stick = s.Stick;
        s.Stick.OnMove.AddListener(() => player.JoytickMove(stick));
        // OnMove passes the stick along; OnEndMove takes no argument, so the method is added
        // directly.
        s.Stick.OnEndMove.AddListener(player.EndMove);

        GameObject konami = Root("KonamiCode");
        s.Konami = konami.AddComponent<KonamiCodeController>();
        // Each code's success event calls a different controller method.
        s.Konami.onKonamiCodeSuccess.AddListener(g.Get30Mang);
        s.Konami.onHuoQuanJiaCodeSuccess.AddListener(g.Get4kMang);

        // The scene's objects that start active, in waking order.
        foreach (GameObject root in new[] { sound, gc, cam, canvasObj, konami })
        {
            root.SetActive(true);
        }
        return s;
    }

    /// <summary>
    /// Builds the player as an inactive object tagged and layered apart from the ground, registers
    /// it with the controller, and fills its renderer, audio, ground masks, foot, attack anchors
    /// and weapon prefabs.
    /// </summary>
    static IPlayerController BuildPlayer(IGameController g, SpriteRenderer background2)
    {
        GameObject go = Prefab("Player", "Player", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Animator), typeof(AudioSource));
        g.Player = go;
        // Layer 9 keeps the player off layer 8, which its ground masks test.
        go.layer = 9;
        // The body is a trigger 0.6 wide and 1.2 tall, offset up by 0.6, so it spans from the
        // pivot at the feet to 1.2 above it.
        BoxCollider2D body = go.AddComponent<BoxCollider2D>();
        body.isTrigger = true;
        body.size = new Vector2(0.6f, 1.2f);
        body.offset = new Vector2(0, 0.6f);
        IPlayerController p = go.AddComponent<IPlayerController>();
        p.PlayerRender = go.GetComponent<SpriteRenderer>();
        p.audioSource = go.GetComponent<AudioSource>();
        p.BackGround2 = background2;
        // Both masks are 1 << 8 = 256, which selects only the floor layer.
        p.GroundMask = 1 << GroundLayer;
        p.GroundMap2 = 1 << GroundLayer;
        // The foot: the solid circle the player stands on, its bottom at the player's pivot.
        p.boxdung = Child("boxdung", go.transform);
        CircleCollider2D foot = p.boxdung.AddComponent<CircleCollider2D>();
        foot.radius = 0.2f;
        foot.offset = new Vector2(0, 0.2f);
        // Attack anchors by AttackPosIndex: level, up-diagonal, up, down-diagonal, crouch, down.
        Vector2[] anchors = { new Vector2(0.5f, 0.7f), new Vector2(0.45f, 1.1f), new Vector2(0.1f, 1.4f), new Vector2(0.45f, 0.4f), new Vector2(0.5f, 0.35f), new Vector2(0.1f, 0) };
        // Anchor i becomes AttackPos1[i], so the list order matches the index order given in the
        // comment above.
        for (int i = 0; i < anchors.Length; i++)
        {
            Transform a = Child("AttackPos" + i, go.transform).transform;
            a.localPosition = anchors[i];
            p.AttackPos1.Add(a);
        }
        // The other three lists share the same six transforms rather than copies, so moving one
        // anchor moves it in all four lists.
        p.AttackPos2.AddRange(p.AttackPos1);
        p.AttackPos3.AddRange(p.AttackPos1);
        p.AttackPos4.AddRange(p.AttackPos1);
        // Each list holds a single clip, so that clip is the one picked every time.
        p.weightedList.Add(new AudioClip("Jump"), 1);
        p.weightedListDie.Add(new AudioClip("Die"), 1);
        p.weightedListShoot.Add(new AudioClip("Shoot"), 1);
        // Weapons by _bulletIndex: 0 plain, 1 M, 2 L, 3 F (spins), 4 S (fan of five).
        p.Bullets.Add(Shot("BulletP", "danThuong", 10, typeof(BulletMove)));
        p.Bullets.Add(Shot("BulletM", "danM", 10, typeof(BulletMove)));
        p.Bullets.Add(Shot("BulletL", "danL", 12, typeof(BulletMove)));
        GameObject f = Shot("BulletF", "danF", 8, typeof(Bullet4));
        // The F shot turns a child named Spin, and Bullet4 gets that child's transform.
        f.GetComponent<Bullet4>().BulletTransform = Child("Spin", f.transform).transform;
        p.Bullets.Add(f);
        GameObject sShot = Shot("BulletS", "danS", 10, typeof(Bullet5));
        // The S shot carries the side-shot prefab it fires; that side shot is itself a BulletMove
        // prefab with speed 10.
        sShot.GetComponent<Bullet5>().BulletPrefab = Shot("BulletSSide", "danS", 10, typeof(BulletMove));
        p.Bullets.Add(sShot);
        return p;
    }

    /// <summary>Clicks a visible button as the event system would: down, up, click; a HomeButton gets a mouse-down.</summary>
    public static bool Click(Component button)
    {
        // A missing or hidden button is skipped and reports false, which lets a caller try several
        // buttons in turn.
        if (button == null || !button.gameObject.activeInHierarchy)
        {
            return false;
        }
        if (button is ButtonControl b)
        {
            // One event object serves all three calls, in the order a real press delivers them.
            PointerEventData e = new PointerEventData();
            b.OnPointerDown(e);
            b.OnPointerUp(e);
            b.OnPointerClick(e);
        }
        else
        {
            // SendMessage runs OnMouseDown on each component of the object that defines it.
            button.gameObject.SendMessage("OnMouseDown");
        }
        return true;
    }

    static GameObject Root(string name, bool ui = false)
    {
        // UI objects need a RectTransform from the moment they are created; all others get a plain
        // Transform.
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Inactive from the start, so nothing under it wakes until Build's last loop or a later
        // SetActive call.
        go.SetActive(false);
        return go;
    }

    static GameObject Child(string name, Transform parent, bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // Passing false keeps the object's local position, rotation and scale as given instead of
        // preserving its world values.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A prefab: an inactive object that only the pool or Instantiate brings into play.</summary>
    public static GameObject Prefab(string name, string tag = "Untagged", params System.Type[] components)
    {
        GameObject go = Root(name);
        go.tag = tag;
        // Components are added in the order they are passed.
        foreach (System.Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>A shot or flying prefab with a small trigger collider; speed goes to BulletMove.Speed.</summary>
    public static GameObject Shot(string name, string tag, float speed, params System.Type[] components)
    {
        GameObject go = Prefab(name, tag, components);
        go.AddComponent<SpriteRenderer>();
        // A trigger collider of radius 0.15 reports hits without pushing anything physically.
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        go.GetComponent<CircleCollider2D>().radius = 0.15f;
        // Only a BulletMove receives the speed; for any other mover, the argument has no effect.
        if (go.GetComponent<BulletMove>() != null)
        {
            go.GetComponent<BulletMove>().Speed = speed;
        }
        return go;
    }

    static GameObject Item(string name, string tag)
    {
        GameObject go = Prefab(name, tag, typeof(SpriteRenderer), typeof(Rigidbody2D));
        // A 0.5 box offset up by 0.25, so its bottom edge lies on the pivot.
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        go.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.25f);
        return go;
    }

    static ButtonControl Button(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = Child(name, parent, true);
        go.AddComponent<Image>();
        Child("Animation", go.transform, true).AddComponent<Image>();
        ButtonControl b = go.AddComponent<ButtonControl>();
        b.NormalSprite = new Sprite(name + "Normal", new Vector2(1, 1));
        b.PressSprite = new Sprite(name + "Press", new Vector2(1, 1));
        b.NormalColor = Color.white;
        // While pressed, the tint drops to 0.8 of white.
        b.PressColor = new Color(0.8f, 0.8f, 0.8f, 1);
        b.ScaleWhenPress = true;
        // The handler comes from the controller; for example, StartButton calls
        // g.btnHomeStartGame.
        b.OnClickEvent.AddListener(onClick);
        return b;
    }

    static Text Label(string name, Transform parent)
    {
        return Child(name, parent, true).AddComponent<Text>();
    }

    static RectTransform Panel(string name, Transform parent, Vector2 position, Vector2 size)
    {
        RectTransform r = (RectTransform)Child(name, parent, true).transform;
        r.anchoredPosition = position;
        r.sizeDelta = size;
        r.gameObject.AddComponent<Image>();
        return r;
    }
}
