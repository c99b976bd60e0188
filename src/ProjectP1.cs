using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/************ Admob information ************/
[System.Serializable]
public class AdmobInfo
{
    public string banner;

    public string interstitial;

    public string rewarded;
}

/************ Api information ************/
[System.Serializable]
public class ApiInfo
{
    public GameInfo info;

    public AdmobInfo admob;

    public BackupInfo backup;

    public MetaInfo meta;
}

/************ Optional backup information ************/
[System.Serializable]
public class BackupInfo
{
    public string startapp;

    public string unityads;
}

public class BanDanBossState3 : IEnemyBasic
{
    public override void OnEnable()
    {
        base.OnEnable();
    }

    private void BanDan()
    {
        // Three shots from one point 1.8 units below the boss, fanned downward: straight down
        // (-90) and 30 degrees to either side (-60 and -120).
        IGameController.Instance.BuletBossState3.Spawn(this.transform.position + new Vector3(0, -1.8f, 0)).GetComponent<BuletBoss2>().Init(-90f);

        IGameController.Instance.BuletBossState3.Spawn(this.transform.position + new Vector3(0, -1.8f, 0)).GetComponent<BuletBoss2>().Init(-60f);

        IGameController.Instance.BuletBossState3.Spawn(this.transform.position + new Vector3(0, -1.8f, 0)).GetComponent<BuletBoss2>().Init(-120f);
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if(HpEnemy<= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                // The win flag is set before the player and the boss are switched off, so the
                // stage change that follows already sees the win.
                IGameController.Instance.checkwin = true;
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, 0, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, 0, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(1.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-1.2f, -1, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -2, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -2, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -3, 0));

                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -3, 0));
                IGameController.Instance.Player.SetActive(false);
                // The parent object is handed over before this object is deactivated, because the
                // transform is read here.
                IGameController.Instance.ChuyenCanhMap3(transform.parent.gameObject);
                this.gameObject.SetActive(false);
            }    
        }
    }
}

public class Boss1Controll : IEnemyBasic
{
    public GameObject Boss_Gun1;
    public GameObject Boss_Gun2;
    public GameObject BOSS_BG;
    public List<GameObject> Boss_1;

    public GameObject EndMap;
    public override void OnEnable()
    {
        // Resets the background to sorting order 0 on every enable, because the death sequence
        // leaves it at 21.
        BOSS_BG.GetComponent<SpriteRenderer>().sortingOrder = 0;
        EndMap.SetActive(true);
        for (int i = 0; i < Boss_1.Count; i++)
        {
            Boss_1[i].SetActive(true);
        }
        Boss_Gun1.SetActive(true);
        Boss_Gun2.SetActive(true);
        base.OnEnable();
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "danThuong" || other.tag == "danB" ||other.tag=="danM" ||other.tag=="danS"||other.tag=="danL"||other.tag=="danF")
        {
            // While health is above zero, each hit costs exactly one point and the bullet goes
            // back to its pool. This branch does not call the base handler, so all damage for this
            // boss is counted here.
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

    /// <summary>
    /// Death sequence. The guns, the end marker and part 0 go at once. Every further part goes 0.3
    /// s after the one before, with three blasts below it. For example, 4 parts take 0.9 s in all.
    /// The background is raised to sorting order 21 only after the last part is gone.
    /// </summary>
    IEnumerator XuLyBoss()
    {

        IGameController.Instance.EffectNoCau.Spawn(Boss_Gun1.transform.position);
        IGameController.Instance.EffectNoCau.Spawn(Boss_Gun2.transform.position);
        Boss_Gun1.SetActive(false);
        Boss_Gun2.SetActive(false);
        EndMap.SetActive(false);
        Boss_1[0].SetActive(false);
        SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
        for (int i=1;i<Boss_1.Count;i++)
        {
            yield return new WaitForSeconds(0.3f);
            Boss_1[i].SetActive(false);

            IGameController.Instance.EffectNoCau.Spawn(Boss_1[i].transform.position+new Vector3(-0.5f,-0.5f,0), Quaternion.identity);

            IGameController.Instance.EffectNoCau.Spawn(Boss_1[i].transform.position + new Vector3(0.5f, -0.5f, 0), Quaternion.identity);
            IGameController.Instance.EffectNoCau.Spawn(Boss_1[i].transform.position + new Vector3(0, -1f, 0), Quaternion.identity);
        }
        BOSS_BG.GetComponent<SpriteRenderer>().sortingOrder = 21;
    }
}


public class BossMap2Control : IEnemyBasic
{

    public override void OnEnable()
    {
        base.OnEnable();
        // First shot after 2 s, then one every 2 s. The call is cancelled in OnDisable, so
        // enabling the boss again never stacks a second repeat.
        InvokeRepeating("BanDan", 2, 2);
    }
    void BanDan()
    {
        // Fires only while the player is below the boss.
        if (IPlayerController.Instance.transform.position.y<this.transform.position.y)
        {
            IGameController.Instance.BuletBossMap2.Spawn(transform.position).GetComponent<BuletBoss2>().Init2();
        }    
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.checkwin = true;
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0, -0.5f, 0));
                IGameController.Instance.JoyStickControl.SetActive(false);
                IGameController.Instance.Player.SetActive(false);
                // Children 3 and 4 of the boss object are switched off by index, so the order of
                // its children in the hierarchy matters here.
                IGameController.Instance.BossMap2.transform.GetChild(3).gameObject.SetActive(false);
                IGameController.Instance.BossMap2.transform.GetChild(4).gameObject.SetActive(false);
                IGameController.Instance.HoatCanhMap2.Spawn(IPlayerController.Instance.transform.position);
                gameObject.Recycle();
            }
        }
    }

}

public class BossState3 : MonoBehaviour
{
    public GameObject TayBoss1;
    public GameObject TayBoss2;
    public Material material;
    private void OnEnable()
    {
        // The material is faded from black to white over 5 s, and the hands appear after the same
        // 5 s, so they show up just as the fade ends.
        material.color = Color.black;
        material.DOColor(Color.white, 5);
        transform.GetChild(0).gameObject.SetActive(true);
        StartCoroutine(EnableTayBoss());
    }
    IEnumerator EnableTayBoss()
    {
        yield return new WaitForSeconds(5f);
        TayBoss1.SetActive(true);
        TayBoss2.SetActive(true);
    }
}
public class BossState4Control : IEnemyBasic
{
    float CountTime;
    CircleCollider2D[] _collider2D;
    public Transform vt1, vt2;
    public override void OnEnable()
    {
        // The colliders are read on every enable, so any collider added at runtime is picked up on
        // the next enable.
        _collider2D = GetComponents<CircleCollider2D>();
        base.OnEnable();

    }



    public override void Update()
    {
        CountTime += Time.deltaTime;
        // Every 2 s, a volley of two shots starts: one from vt1 at once and one from vt2 0.3 s
        // later.
        if (CountTime >= 2)
        {
            CountTime = 0;
            StartCoroutine("CreateBulet");
        }
    }

    IEnumerator CreateBulet()
    {
        yield return new WaitForSeconds(0f);
        IGameController.Instance.BuletBossState4.Spawn(vt1.position).GetComponent<BuletBoss2>().Init2();

        yield return new WaitForSeconds(0.3f);
        IGameController.Instance.BuletBossState4.Spawn(vt2.position).GetComponent<BuletBoss2>().Init2();
    }


    /// <summary>
    /// Switches all of this boss's circle colliders off so it can't be hit while it tweens.
    /// OnCompleteDoTween switches them back on.
    /// </summary>
    public void DoStart()
    {
        for (int i = 0; i < _collider2D.Length; i++)
        {
            _collider2D[i].enabled = false;
        }
    }
    public void OnCompleteDoTween()
    {
        for (int i = 0; i < _collider2D.Length; i++)
        {
            _collider2D[i].enabled = true;
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.EffectNoCau.Spawn(vt1.position);
                IGameController.Instance.EffectNoCau.Spawn(vt2.position);
                IGameController.Instance.JoyStickControl.SetActive(false);
                IGameController.Instance.Player.SetActive(false);
                IGameController.Instance.HoatCanhMap2.Spawn(IPlayerController.Instance.transform.position);
                gameObject.Recycle();
            }
        }
    }
}

public class BossState6Controll : IEnemyBasic
{
    enum Status
    {
        Run,
        Idle,
        Attk
    }
    Vector3 vitri = Vector3.zero;
    public GameObject DanBoss6;
    [SerializeField]
    private float speed;
    bool check;

    Vector3 localScale;
    Status Sts;
    private void Awake()
    {
        localScale = transform.localScale;
    }
    public override void OnEnable()
    {
        base.OnEnable();
        Sts = Status.Idle;
        EnemyAni.Play("Idle");
        // Every enable puts the boss back at the same local start point.
        transform.localPosition = new Vector3(90.97f, -1.61f);
    }
    public override void Update()
    {

        switch (Sts)
        {
            case Status.Idle:
                // Once the player is within 7 units on the x axis, the boss leaves Idle and starts
                // running.
                if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 7)
                {
                    StartCoroutine(BossRun());
                }
                break;
            case Status.Run:
                EnemyAni.Play("Run");

                // A positive x scale means the boss faces left, so it runs left; a flipped
                // (negative) scale runs it right.
                if (localScale.x > 0)
                {
                    transform.Translate(Vector3.left * Time.deltaTime * speed);
                }
                else
                {
                    transform.Translate(Vector3.right * Time.deltaTime * speed);
                }

                break;
            case Status.Attk:
                break;
            default:
                EnemyAni.Play("Idle");
                break;
        }
    }

    /// <summary>
    /// Cycle: run for 5 s, turn around by flipping the x scale, play the attack twice 0.3 s apart,
    /// then start running again. Because the scale flips each cycle, the boss paces back and forth.
    /// </summary>
    IEnumerator BossRun()
    {
        Sts = Status.Run;
        yield return new WaitForSeconds(5f);
        localScale = new Vector3(-localScale.x, localScale.y, localScale.z);
        transform.localScale = localScale;
        Sts = Status.Attk;
        StartCoroutine(NemDan());
    }
    IEnumerator NemDan()
    {
        yield return new WaitForSeconds(0.3f);
        EnemyAni.Play("Attack", -1, 0);
        yield return new WaitForSeconds(0.3f);
        EnemyAni.Play("Attack", -1, 0);
        yield return new WaitForSeconds(0.3f);
        StartCoroutine(BossRun());
    }
    void EventNemdan()
    {
        // The projectile is spawned 1 unit ahead on the side the boss faces, 2 units up, and sent
        // that way at 5 units/s.
        if (localScale.x < 0)
        {
            DanBoss6.Spawn(transform.position + new Vector3(1, 2, 1)).GetComponent<Rigidbody2D>().velocity = new Vector2(5, 0);
        }
        else
        {
            DanBoss6.Spawn(transform.position + new Vector3(-1, 2, 1)).GetComponent<Rigidbody2D>().velocity = new Vector2(-5, 0);
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up);
                IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.up * 2);
                // Opening the way: the door shrinks to zero height over 0.3 s.
                IGameController.Instance.CuaMap6.transform.DOScaleY(0, 0.3f);
                gameObject.SetActive(false);
            }
        }
    }
}
public class BossState7Controll : IEnemyBasic
{
    public GameObject Gun1, Gun2, EnemyPrefab;
    public Animator CuaMap7;
    public float CountTimeAttack;
    public override void OnEnable()
    {
        base.OnEnable();
        Gun1.SetActive(true);
        Gun2.SetActive(true);
        CuaMap7.Play("Idle");
    }
    public override void Update()
    {
        base.Update();
        // The timer only runs while the player is within 6 units on x. From 3 s the door shows
        // Idle, and at 8 s it attacks and the timer resets.
        if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 6)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 8)
            {
                CountTimeAttack = 0;
                CuaMap7.Play("Attack");
                StartCoroutine(CreatEnemy());
            }
            else if (CountTimeAttack >= 3)
            {
                CuaMap7.Play("Idle");
            }
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // This check runs before the base handler, so it sees the health left by earlier hits, not
        // by this one.
        if (HpEnemy <= 0)
        {
            
            IGameController.Instance.EffectNoCau.Spawn(this.transform.position);
            // A blast is shown only for guns that are still active, so a gun that already died
            // gets no second blast.
            if (Gun1.activeInHierarchy)
            {
                IGameController.Instance.EffectNoCau.Spawn(Gun1.transform.position);
            }
            if (Gun2.activeInHierarchy)
            {
                IGameController.Instance.EffectNoCau.Spawn(Gun2.transform.position);
            }
            Gun1.SetActive(false);
            Gun2.SetActive(false);
            gameObject.SetActive(false);
        }

        base.OnTriggerEnter2D(other);
    }

    IEnumerator CreatEnemy()
    {
        // The upper bound is exclusive, so 1 to 3 enemies come out, 0.5 s apart.
        int slg = Random.Range(1, 4);
        for (int i = 1; i <= slg; i++)
        {
            yield return new WaitForSeconds(.5f);
            EnemyPrefab.Spawn(transform.position + Vector3.left / 2 + Vector3.down);
        }
    }
}

public class BossState8Controller : IEnemyBasic
{
    public GameObject TimObj;
    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        // As in the other bosses here, this check runs before the base handler.
        if (HpEnemy <= 0)
        {
            TimObj.SetActive(false);
            IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.right);
            IGameController.Instance.EffectNoCau.Spawn(transform.position);
            IGameController.Instance.EffectNoCau.Spawn(transform.position +  Vector3.right + Vector3.down);
            IGameController.Instance.EffectNoCau.Spawn(transform.position + Vector3.down);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            this.gameObject.SetActive(false);
        }
        base.OnTriggerEnter2D(other);
    }
}



public class Boss_Gun1 : IEnemyBasic
{
    public float time;
    public Vector3 _post;


    public override void OnEnable()
    {
        base.OnEnable();
        // Fires at once and then every second. OnDisable cancels the repeat, so enabling the gun
        // again does not double the rate.
        InvokeRepeating("Attack", 0, 1f);
    }
    public override void Start()
    {
        base.Start();
    }
    /// <summary>
    /// ban dan
    /// </summary>
    private void Attack()
    {
        StartCoroutine(BanDan());
    }
    IEnumerator BanDan()
    {
        EnemyAni.Play("Boss1_Gun1", -1, 0);
        yield return new WaitForSeconds(time);
        // The bullet appears only after the delay `time`, so that it lines up with the animation.
        // It is thrown left (-2 to -3.5) and upward (2 to 3), so it flies in an arc.
        IGameController.Instance.Boss1Bullet.Spawn(this.transform.position+_post, Quaternion.identity).GetComponent<Rigidbody2D>().velocity
            = new Vector2(Random.Range(-2f, -3.5f), Random.Range(2f, 3f));

    }


    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position);
                gameObject.SetActive(false);
            }
        }
        base.OnTriggerEnter2D(other);
    }

    void OnDisable()
    {
        CancelInvoke();
    }
}

public class Boss_St5 : IEnemyBasic
{
    bool check = false;

    public override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(AttackBoss());
        StartCoroutine(Boss());
    }

    /// <summary>
    /// Every 9 s the boss hides for 3 s with zero scale, then reappears 2.5 units to the right or
    /// to the left, taking turns. The `check` flag keeps the turns, so the boss moves between two
    /// spots, and each reappearance starts a new volley of five.
    /// </summary>
    IEnumerator Boss()
    {
        while (true)
        {
            yield return new WaitForSeconds(9);
            if (!check)
            {
                transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(3);
                EnemyAni.Play("Open");
                transform.localScale = Vector3.one;
                transform.position = new Vector3(transform.position.x + 2.5f, transform.position.y, transform.position.z);
                StartCoroutine(AttackBoss());
                check = true;
            }
            else
            {
                transform.localScale = Vector3.zero;
                yield return new WaitForSeconds(3);
                EnemyAni.Play("Open");
                transform.localScale = Vector3.one;
                transform.position = new Vector3(transform.position.x - 2.5f, transform.position.y, transform.position.z);
                StartCoroutine(AttackBoss());
                check = false;
            }
        }
    }

    IEnumerator AttackBoss()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(0.8f);
            GameObject Bullet = IGameController.Instance.Bulet_BossSt5.Spawn();
            // Even shots go 4 left, 3.5 down, then 15 right. Odd shots mirror this. Each path
            // takes 10 s, whatever its length.
            if (i % 2 == 0)
            {
                Vector3[] path = new Vector3[4];
                path[0] = transform.position;
                path[1] = new Vector3(path[0].x - 4f, path[0].y, path[0].z);
                path[2] = new Vector3(path[1].x, path[1].y - 3.5f, path[1].z);
                path[3] = new Vector3(path[2].x + 15f, path[2].y, path[2].z);
                Bullet.transform.position = path[0];
                Bullet.transform.DOPath(path, 10, PathType.Linear, PathMode.Full3D, 0, null);
            }
            else
            {
                Vector3[] path = new Vector3[4];
                path[0] = transform.position;
                path[1] = new Vector3(path[0].x + 4f, path[0].y, path[0].z);
                path[2] = new Vector3(path[1].x, path[1].y - 3.5f, path[1].z);
                path[3] = new Vector3(path[2].x - 15f, path[2].y, path[2].z);
                Bullet.transform.position = path[0];
                Bullet.transform.DOPath(path, 10, PathType.Linear, PathMode.Full3D, 0, null);
            }
        }
    }
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag=="danF")
        {
            if (HpEnemy <= 0)
            {
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.BossNo, 1f);
                // The state's door is blown up and switched off together with the boss.
                IGameController.Instance.EffectNoCau.Spawn(IGameController.Instance.CuaState5.transform.position);
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, 0.5f));
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0.2f, -0.5f));
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, 0.5f));
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(-0.2f, -0.5f));
                IGameController.Instance.CuaState5.SetActive(false);
                gameObject.Recycle();
            }
        }
    }
}

public class BoxBoss7Attk : IEnemyBasic
{
    public bool IsFacingRight = true;
    public float Angle;
    public Vector2 Direct;
    public float CountTimeAttack;
    public override void OnEnable()
    {
        base.OnEnable();
    }
    public override void Update()
    {
        // The timer only counts while the player is within 5 units on x, with one shot every 4 s.
        if (Mathf.Abs(transform.position.x - IPlayerController.Instance.transform.position.x) <= 5)
        {
            CountTimeAttack += Time.deltaTime;
            if (CountTimeAttack >= 4)
            {
                CountTimeAttack = 0;
                CreateBullet();
            }
        }
        base.Update();
    }
    void CallAngle()
    {
        Direct = (Vector2)(IPlayerController.Instance.transform.position - transform.position);
        // 57.29578 converts radians to degrees, so the aim angle is in degrees, measured from the
        // +x axis toward the player.
        Angle = Mathf.Atan2(Direct.y, Direct.x) * 57.29578f;
    }
    void CreateBullet()
    {
        CallAngle();
        // The bullet starts half a unit above the box.
        IGameController.Instance.Boss2bullet.Spawn().GetComponent<BulletMove>().InitBullet((Vector2)((Vector3.up / 2) + transform.position), Angle);
    }
}

public class BoxSinhDan : IEnemyBasic
{
    /// <summary>
    /// Launch velocity for the dropped item: mostly upward with a little drift to the right.
    /// </summary>
    Vector2 v2 = new Vector2(1,8);
    public byte loaiDan;
    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                // Types 1 to 4 pick the item to drop. Any other value drops nothing, but the box
                // still explodes and disappears.
                if (loaiDan == 1)
                {
                    IGameController.Instance.ItemDanM.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
                }
                else if (loaiDan == 2)
                {
                    IGameController.Instance.ItemDanF.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
                }
                else if (loaiDan == 3)
                {
                    IGameController.Instance.ItemDanS.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
                }
                else if(loaiDan==4)
                {
                    IGameController.Instance.ItemDanL.Spawn(transform.position).GetComponent<Rigidbody2D>().velocity = v2;
                }
                IGameController.Instance.EffectNoCau.Spawn(transform.position);
                gameObject.SetActive(false);
            }
        }
    }

    void OpenBox()
    {
        EnemyAni.Play("BoxDan");
    }
    void CloseBox()
    {
        EnemyAni.Play("BoxDanDong");
    }
}

public class BuletBoss2 : IEnemyBasic
{
    Vector3 Direct;
    /// <summary>
    /// The angle is in degrees. The direction has length 4, and Update scales it by 0.5, so the
    /// bullet moves at 2 units/s. For example, -90 gives (0,-4), which moves the bullet down 2
    /// units per second.
    /// </summary>
    public void Init(float angle)
    {
        transform.eulerAngles = new Vector3(0, 0, angle);
        angle *= Mathf.Deg2Rad;
        Direct = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * 4;
    }
    /// <summary>
    /// The direction is the whole offset to the player and is not normalized, so speed grows with
    /// distance. Every bullet needs about 2 s to reach the spot it aimed at, for example 6 units
    /// away means 3 units/s. With no player, it aims at the world origin.
    /// </summary>
    public void Init2()
    {
        Vector3 Vitri = transform.position;
        if(IPlayerController.Instance != null)
        {
            Direct = IPlayerController.Instance.transform.position - Vitri;
        }
        else
        {
            Direct = Vector3.zero - Vitri;
        }
    }

    public override void Update()
    {

        transform.position += Direct * Time.deltaTime * 0.5f;
        // The bullet is recycled once it leaves the main camera's view. orthographicSize is half
        // the view height, and multiplying it by aspect gives half the width.
        if (this.transform.position.y > Camera.main.transform.position.y + Camera.main.orthographicSize)
        {
            gameObject.Recycle();
        }
        else if (this.transform.position.x > Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
        }
        else if (this.transform.position.x < Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect)
        {
            gameObject.Recycle();
        }
        else if (this.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize)
        {
            gameObject.Recycle();
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        base.OnTriggerEnter2D(other);
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            if (HpEnemy <= 0)
            {
                IGameController.Instance.EffectNoCau.Spawn(transform.position + new Vector3(0, -0.5f, 0));
                gameObject.Recycle();
            }
        }
    }
}
