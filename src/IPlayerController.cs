/*
 * Drives a 2D player from the keyboard, a gamepad and an on-screen stick. Each frame it clamps the
 * player inside a horizontal band around the camera, probes the ground with short raycasts, and
 * picks Animator parameters and a muzzle list (AttackPos) from the ground tag and the level and
 * boss state in IGameController.Instance. JoytickMove turns the stick angle into direction flags,
 * a firing angle, an AttackPosIndex and the integer ani. Attack and the Giuban loop read those
 * fields to fire through CreateBullet1. Trigger contacts switch weapons, move the camera or call
 * Xulymang, which takes a life and runs the HoiSinh respawn and then the DoimauGameObj protection
 * period.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using AnnulusGames.LucidTools.RandomKit;

public class IPlayerController : MonoBehaviour
{
    [SerializeField]
    public float _moveSpeed = 1f;
    public float _jump = 9f;
    private bool _isFacingRight = true;
    /// <summary>
    /// Assigned in Awake; HoiSinh reads GroundMask through it, and a second enabled copy would
    /// overwrite it.
    /// </summary>
    public static IPlayerController Instance;
    public int AttackPosIndexList = 1;
    /// <summary>
    /// Indexed by _bulletIndex, which the pickups set to 0 through 4, so it needs at least five
    /// prefabs.
    /// </summary>
    public List<GameObject> Bullets;
    /// <summary>
    /// Update picks one of these four lists as AttackPos from the ground tag and the level.
    /// AttackPosIndex indexes the list in use, and the code sets that index anywhere from 0 to 5.
    /// </summary>
    public List<Transform> AttackPos1, AttackPos2, AttackPos3, AttackPos4;
    public int AttackPosIndex = 1;
    public List<Transform> AttackPos;


    /// <summary>
    /// Entries are drawn at random by weight: jump sounds in Jump, death sounds on the respawn path
    /// of Xulymang, and one shot sound for every Attack call.
    /// </summary>
    public WeightedList<AudioClip> weightedList, weightedListDie, weightedListShoot;
    public AudioSource audioSource;
    public SpriteRenderer PlayerRender;

    public GameObject boxdung;
    public SpriteRenderer BackGround2;
    public Transform postBoss2;
    public int MaxMang;
    public Transform MangPlayer;
    private void Awake()
    {
        Instance = this;
        // Half the visible width in world units: aspect times orthographic size, which is half the
        // height. An aspect of 16/9 with size 5 gives about 8.89. It is read only once, so later
        // camera changes are not picked up.
        _camW = Camera.main.aspect * Camera.main.orthographicSize;
        _spriteRenderer = GetComponent<SpriteRenderer>();

        _rigid = GetComponent<Rigidbody2D>();
        _ani = GetComponent<Animator>();

    }
    /// <summary>
    /// True from Xulymang until HoiSinh finishes. While set it blocks movement, jumping and
    /// shooting.
    /// </summary>
    public bool checkdie;
    /// <summary>
    /// Set only while DoimauGameObj runs; enemy contact does no damage while it is true.
    /// </summary>
    public bool _baove;
    /// <summary>
    /// Resets motion, aim and death state on every activation. It relies on _rigid from Awake,
    /// which Unity runs before OnEnable on the same object. DoimauGameObj is started by name so
    /// that the StopCoroutine calls by name elsewhere can cancel it.
    /// </summary>
    private void OnEnable()
    {
        _isJumping = false;
        boxdung.SetActive(true);
        _rigid.velocity = Vector2.zero;

        ani = 0;
        checkdie = false;
        AttackPos = AttackPos1;
        AttackPosIndex = 0;
        _angle = 0;
        banlientuc = false;
        ShowMang();
        StartCoroutine("DoimauGameObj");
    }

    /// <summary>
    /// Rebuilds the life icons. Child 0 is the template. Every child is hidden, children with index
    /// above 1 are destroyed, and child 0 is then cloned once per remaining life. Example: template
    /// plus three old icons, with Mang 2, destroys indexes 2 and 3, leaves index 1 hidden, and adds
    /// two active clones. Mang of zero or less adds none.
    /// </summary>
    public void ShowMang()
    {
        for (int i = 0; i < MangPlayer.childCount; i++)
        {
            MangPlayer.GetChild(i).gameObject.SetActive(false);
            if (MangPlayer.childCount >= 2 && i > 1)
            {
                Destroy(MangPlayer.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < IGameController.Instance.Mang; i++)
        {
            Instantiate(MangPlayer.GetChild(0).gameObject, MangPlayer.transform).SetActive(true);
        }
    }
    private void Start()
    {
        checkdie = false;
        // Sprite bounds are in the sprite's own units and ignore the renderer's transform scale.
        // Update uses the width for the band on levels 2 and 4.
        sizemap2 = BackGround2.sprite.bounds.size;
    }

    public LayerMask GroundMask;
    public LayerMask GroundMap2;
    private Rigidbody2D _rigid;
    private Animator _ani;
    public int ani;
    private RaycastHit2D _hit;
    private Collider _hitCollider;
    private int _attackDirect = 0;
    private float _angle;

    public int _bulletIndex = 0;
    void Update()
    {
        // On levels 2 and 4 the band is the background width around the camera: 0.3 wider on each
        // side in the boss phase, 0.8 narrower otherwise. Example: width 10 with the camera at x 0
        // gives -5.3 to 5.3, or -4.2 to 4.2. Other levels use the view half-width less 0.5.
        if (IGameController.Instance.level == 2||IGameController.Instance.level == 4)
        {
            if (IGameController.Instance._manboss_bool)
            {
                posGiu_x1 = Camera.main.transform.position.x - sizemap2.x / 2 - 0.3f;
                posGiu_x2 = Camera.main.transform.position.x + sizemap2.x / 2 + 0.3f;
            }
            else
            {
                posGiu_x1 = Camera.main.transform.position.x - sizemap2.x / 2 + 0.8f;
                posGiu_x2 = Camera.main.transform.position.x + sizemap2.x / 2 - 0.8f;
            }
        }
        else
        {
            posGiu_x1 = Camera.main.transform.position.x - _camW + 0.5f;
            posGiu_x2 = Camera.main.transform.position.x + _camW - 0.5f;
        }

        // Only x is clamped; y and z are kept.
        if (transform.position.x < posGiu_x1)
        {
            transform.position = new Vector3(posGiu_x1, transform.position.y, transform.position.z);
        }
        else if (transform.position.x > posGiu_x2)
        {
            transform.position = new Vector3(posGiu_x2, transform.position.y, transform.position.z);
        }


        // Sends the ani value left by the previous frame's input and coroutines. Because InputKey
        // runs later in this method, changes it makes reach the Animator next frame.
        _ani.SetInteger("ani", ani);
        // Probes 0.1 down from points 0.17 left and right of the pivot. The right probe runs only
        // if the left one misses, so standing on an edge still counts as grounded. Jump reads _hit
        // as its grounded test.
        _hit = Physics2D.Raycast(transform.position - new Vector3(0.17f, 0f), Vector2.down, 0.1f, GroundMask);
        if (_hit.collider == null)
        {
            _hit = Physics2D.Raycast(transform.position + new Vector3(0.17f, 0f), Vector2.down, 0.1f, GroundMask);
        }
        if (_hit.collider != null)
        {
            // On levels 2 and 4 any ground sets status 2 and the tag is ignored. On other levels,
            // Land, LandBottom and beda set status 0. Any other grounded tag, such as the Water
            // that Jump refuses, sets status 1. In the air neither AttackPos nor the parent
            // changes.
            if (IGameController.Instance.level == 2 || IGameController.Instance.level == 4)
            {
                if (IGameController.Instance._manboss_bool)
                {
                    _ani.SetFloat("boss", 1);
                    AttackPos = AttackPos3;
                }
                else
                {
                    _ani.SetFloat("boss", 0);
                    AttackPos = AttackPos4;
                }
                _ani.SetFloat("status", 2);
            }
            else
            {
                if (_hit.collider.tag.Equals("Land") || _hit.collider.tag.Equals("LandBottom") || _hit.collider.tag.Equals("beda"))
                {
                    if (_hit.collider.tag.Equals("beda"))
                    {
                        // Parenting to a beda collider makes the player ride along with it;
                        // landing on any other listed tag detaches.
                        transform.SetParent(_hit.transform);
                    }
                    else
                    {
                        transform.SetParent(null);
                    }
                    _ani.SetFloat("status", 0);
                    AttackPos = AttackPos1;
                }
                else
                {
                    _ani.SetFloat("status", 1);
                    AttackPos = AttackPos2;
                }
            }
        }
        // Counts as falling only when moving down with both probes missing. The crouch pose in
        // JoytickMove checks this flag.
        if (_rigid.velocity.y < 0 && _hit.collider == null)
        {
            falling = true;
        }
        else
        {
            falling = false;
        }
        // Input is polled after the ground probe so that Jump sees this frame's _hit.
        InputKey();
    }
    private float _camW;
    private float posGiu_x1, posGiu_x2;


    private Vector2 sizemap2;


    /// <summary>
    /// X or gamepad button 1 jumps, and Z or button 0 fires. Releasing either fire key clears
    /// _giuban, which ends the Giuban loop. The early return on a Z press skips the Z release check
    /// for that frame only.
    /// </summary>
    void InputKey()
    {
        if (Input.GetKeyDown(KeyCode.X))
        {
            Jump();
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button1))
        {
            Jump();
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            Attack();
        }
        else if (Input.GetKeyUp(KeyCode.Joystick1Button0))
        {
            _giuban = false;
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            Attack();
            return;
        }
        if (Input.GetKeyUp(KeyCode.Z))
        {
            _giuban = false;
        }
    }
    private SpriteRenderer _spriteRenderer;

    bool _isJoytickMoving;
    private bool _isMovingDown;
    private bool _attack, _isMoving, _isCheoUp, _isCheoDown, _isUp, jump_down, falling;
    public bool _isDown;
    /// <summary>
    /// The stick angle, in degrees, falls into one of eight sectors, each about 45 degrees wide.
    /// The lower diagonals meet the straight-down sector at ±65.5, not ±67.5. Example: 30 is
    /// up-right, setting _isCheoUp, _angle 40, index 1 and ani 4, then moving right; -66 counts as
    /// down. Angles from 157.5 up, or below -157.5, fall through to the left sector.
    /// </summary>
    public void JoytickMove(JoytickControl move)
    {
        if (checkdie)
        {
            return;
        }
        // Every direction flag is cleared first, so only the current sector's flag survives. This
        // also arms _isJoytickMoving so that EndMove will do its reset.
        EndJoy();
        float angle = move.GetAngle();
        if (angle >= -22.5f && angle < 22.5f)
        {

            _isMoving = true;
            _angle = !_isFacingRight ? 180 : 0;
            // In the boss phase, horizontal aim uses index 3. CreateBullet1 also chooses index 3
            // for _isMoving in that phase.
            if (!IGameController.Instance._manboss_bool)
            {
                AttackPosIndex = 0;
            }
            else
            {
                AttackPosIndex = 3;
            }

            // Pose changes wait while an attack pose is active (_attack) or while airborne, so the
            // shooting or jump animation is not overridden.
            if (!_isJumping && !_attack)
            {
                ani = 1;
            }
            MoveRight();
        }
        else if (angle >= 22.5f && angle < 67.5f)
        {
            _isCheoUp = true;
            _angle = 40;
            AttackPosIndex = 1;
            if (!_isJumping)
            {

                ani = 4;
            }
            MoveRight();
        }
        else if (angle >= 67.5f && angle < 112.5f)
        {
            _isUp = true;
            _angle = 90;
            AttackPosIndex = 2;
            if (!_isJumping && !_attack)
            {
                ani = 8;
            }
        }
        else if (angle >= 112.5f && angle < 157.5f)
        {
            _isCheoUp = true;
            _angle = 145;
            AttackPosIndex = 1;
            if (!_isJumping)
            {
                ani = 4;
            }
            MoveLeft();
        }
        else if (angle >= -65.5f && angle < -22.5f)
        {
            _isCheoDown = true;
            _angle = -40;
            AttackPosIndex = 3;
            if (!_isJumping)
            {
                ani = 7;
            }
            MoveRight();
        }
        else if (angle >= -112.5f && angle < -65.5)
        {
            // In the air, down aims straight down (-90, index 5). On the ground it keeps
            // horizontal aim with the crouch muzzle, index 4.
            _isDown = true;
            if (_isJumping)
            {
                _angle = -90;
                AttackPosIndex = 5;
            }
            else
            {
                _angle = !_isFacingRight ? 180 : 0;
                AttackPosIndex = 4;
            }
            // The crouch pose needs firm ground: not jumping, not falling, and not inside the
            // JumpDown window.
            if (!_isJumping && !falling && !jump_down)
            {
                ani = 6;
            }
        }
        else if (angle >= -157.5f && angle < -112.5f)
        {
            _isCheoDown = true;
            _angle = -145f;
            AttackPosIndex = 3;
            if (!_isJumping)
            {
                ani = 7;
            }
            MoveLeft();
        }
        else
        {
            _isMoving = true;
            // -180 points the same way as the 180 used elsewhere for left.
            _angle = -180;
            if (!IGameController.Instance._manboss_bool)
            {
                AttackPosIndex = 0;
            }
            else
            {
                AttackPosIndex = 3;
            }
            if (!_isJumping && !_attack)
            {
                ani = 1;
            }
            MoveLeft();
        }

    }
    /// <summary>
    /// Sets _isJoytickMoving so that a later EndMove knows a stick gesture is in progress and
    /// resets exactly once.
    /// </summary>
    private void EndJoy()
    {
        _isMoving = false;
        _isCheoDown = false;
        _isCheoUp = false;
        _isUp = false;
        _isDown = false;

        _isJoytickMoving = true;
    }
    /// <summary>
    /// Acts only after a stick gesture, so calls from OnDisable or PlayerReSet after a release do
    /// not reset ani again. It restores horizontal aim at index 0.
    /// </summary>
    public void EndMove()
    {
        if (_isJoytickMoving)
        {
            _isJoytickMoving = false;
            _isMoving = false;
            _isCheoDown = false;
            _isCheoUp = false;
            _isUp = false;
            _isDown = false;
            if (!_isJumping && !checkdie)
            {
                ani = 0;
            }
            _angle = !_isFacingRight ? 180 : 0;
            AttackPosIndex = 0;
        }
    }
    /// <summary>
    /// Turns off boxdung's CircleCollider2D for 0.1 s so the player can drop through the platform;
    /// jump_down blocks the crouch pose meanwhile. boxdung must carry a CircleCollider2D, otherwise
    /// GetComponent yields null and the call throws.
    /// </summary>
    IEnumerator JumpDown()
    {
        boxdung.GetComponent<CircleCollider2D>().enabled = false;
        jump_down = true;
        ani = 0;
        yield return new WaitForSeconds(0.1f);
        jump_down = false;
        ani = 0;
        boxdung.GetComponent<CircleCollider2D>().enabled = true;
    }
    /// <summary>
    /// Moves the transform directly, not through the rigidbody, at _moveSpeed units per second, and
    /// flips the sprite only when the facing changes.
    /// </summary>
    public void MoveLeft()
    {
        if (_isFacingRight)
        {
            PlayerRender.flipX = true;
            _isFacingRight = false;
        }
        transform.position += Vector3.left * Time.deltaTime * _moveSpeed;
    }
    public void MoveRight()
    {
        if (!_isFacingRight)
        {
            PlayerRender.flipX =false;
            _isFacingRight = true;
        }
        transform.position += Vector3.right * Time.deltaTime * _moveSpeed;
    }

    /// <summary>
    /// Needs ground under the last Update probe, a living player, and ground not tagged Water.
    /// Holding down makes it a drop-through; otherwise it is a normal jump. The jump sound plays in
    /// both cases, even when the drop finds no ground.
    /// </summary>
    public void Jump()
    {
        if (checkdie || _hit.collider == null)
        {
            return;
        }
        if (_hit.collider.tag.Equals("Water"))
        {
            return;
        }
        if (_isDown)
        {
            // Casts 20 units down from 0.5 below the pivot. JumpDown starts once for each
            // qualifying hit, so two matching colliders start two overlapping copies.
            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position + Vector3.down * 0.5f, Vector2.down, 20.0f, GroundMask);
            foreach (RaycastHit2D item in hits)
            {
                if (item)
                {
                    if (item.collider.tag.Equals("LandBottom") || item.collider.tag.Equals("Water") ||item.collider.tag.Equals("Land"))
                    {
                        StartCoroutine(JumpDown());
                    }
                }

            }

        }
        else
        {
            _isJumping = true;
            if (IGameController.Instance.level == 2 || IGameController.Instance.level == 4)
            {
                AttackPosIndex = 5;
            }
            // Only the vertical speed is replaced; horizontal speed is kept.
            _rigid.velocity = new Vector2(_rigid.velocity.x, _jump);
            ani = 10;
            StopCoroutine("boolJump");
            // Restarting by name extends the jump window on every new jump.
            StartCoroutine("boolJump");
        }
        audioSource.clip = weightedList.RandomElement();
        audioSource.Play();
    }
    /// <summary>
    /// _isJumping clears 0.8 s after takeoff whether or not the player has landed. AttackPosIndex
    /// then goes back to 0.
    /// </summary>
    IEnumerator boolJump()
    {
        yield return new WaitForSeconds(0.8f);
        AttackPosIndex = 0;
        if (!checkdie)
        {
            ani = 0;
        }

        _isJumping = false;

    }

    public void Attack()
    {
        // && binds tighter than ||, so the last clause stands alone. On any level, standing on
        // status-1 ground while aiming down or down-diagonal blocks the shot. Aiming up on levels
        // 2 and 4 outside the boss phase is also blocked.
        if (banlientuc || checkdie ||
            ((IGameController.Instance.level == 2 || IGameController.Instance.level == 4) && (IGameController.Instance._manboss_bool == false && _isUp)
            || (_ani.GetFloat("status") == 1) && (_isDown || _isCheoDown)))
        {
            return;
        }
        // Each weapon index has its own sound; indexes 1 and 3 share DanF.
        if (_bulletIndex == 0)
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.SoundDanP, 1f);
        }
        else if (_bulletIndex == 1)
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.DanF, 1f);
        }
        else if (_bulletIndex == 2)
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.DanL, 1f);
        }
        else if (_bulletIndex == 3)
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.DanF, 1f);
        }
        else if (_bulletIndex == 4)
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.DanS, 1f);
        }

        _attack = true;
        audioSource.PlayOneShot(weightedListShoot.RandomElement());
        // Picks the shooting pose from the direction flags in this order. In the air the jump pose
        // is kept.
        if (!_isJumping)
        {
            if (_isMoving)
            {
                ani = 3;
            }
            else if (_isCheoUp)
            {
                ani = 4;
            }
            else if (_isCheoDown)
            {
                ani = 7;
            }
            else if (_isUp)
            {
                ani = 5;
            }
            else if (_isDown)
            {
                ani = 9;
            }
            else
            {
                ani = 2;
            }
        }

        // Weapon 1 fires only through the Giuban hold loop; every other weapon fires one bullet at
        // once.
        if (_bulletIndex == 1)
        {
            StopCoroutine("Giuban");
            StartCoroutine("Giuban");
        }
        else
        {
            if (_isFacingRight)
            {
                CreateBullet1(AttackPos[AttackPosIndex].position);
            }
            else
            {
                // Facing left mirrors the muzzle: local x is subtracted twice and y is raised 0.1.
                // Example: a parent at x 3 with unit scale and a muzzle at local x 0.5 gives world
                // 3.5, so the shot spawns at 2.5.
                CreateBullet1(new Vector3(AttackPos[AttackPosIndex].position.x -  AttackPos[AttackPosIndex].localPosition.x * 2, AttackPos[AttackPosIndex].position.y + 0.1f));
            }
            StopCoroutine("BoolAttack");
            StartCoroutine("BoolAttack");
        }

        // Without AnItemR, count goes 0 to 1 to 2, and the third shot sets a 0.3 s lockout through
        // banlientuc and resets count. AnItemR lifts the limit and leaves count unchanged. Bullets
        // from the Giuban loop never pass through here.
        if (!AnItemR)
        {
            if (count < 2)
            {
                count++;
            }
            else
            {
                banlientuc = true;
                count = 0;
                StartCoroutine(Banlientiep());
            }
        }
        else
        {
            banlientuc = false;
        }
    }
    [SerializeField]
    bool _giuban;
    /// <summary>
    /// Loops while fire is held, weapon 1 is active, the player is alive, and it is not status-1
    /// ground aimed downward. The 0.2 s wait comes before each shot. The conditions are checked
    /// before the wait, so a release during the wait still fires one more bullet.
    /// </summary>
    IEnumerator Giuban()
    {
        _giuban = true;
        while (_giuban && (_ani.GetFloat("status") != 1 || (_isDown == false && _isCheoDown == false)) && checkdie == false && _bulletIndex == 1)
        {
            if (!_isJumping)
            {

                if (_isMoving)
                {
                    ani = 3;
                }
                else if (_isCheoUp)
                {
                    ani = 4;
                }
                else if (_isCheoDown)
                {
                    ani = 7;
                }
                else if (_isUp)
                {
                    ani = 5;
                }
                else if (_isDown)
                {
                    ani = 9;
                }
                else
                {
                    ani = 2;
                }
            }
            yield return new WaitForSeconds(0.2f);
            if (_isFacingRight)
            {
                CreateBullet1(AttackPos[AttackPosIndex].position);
            }
            else
            {
                CreateBullet1(new Vector3(AttackPos[AttackPosIndex].position.x - AttackPos[AttackPosIndex].localPosition.x * 2, AttackPos[AttackPosIndex].position.y + 0.1f));
            }
            StopCoroutine("BoolAttack");
            StartCoroutine("BoolAttack");
        }

    }
    /// <summary>
    /// Unlike a key release, stopping the coroutine directly ends the loop with no trailing shot.
    /// </summary>
    public void AttackUp()
    {
        StopCoroutine("Giuban");
        _giuban = false;
    }
    private bool banlientuc;
    int count;

    public bool AnItemR;
    IEnumerator Banlientiep()
    {
        yield return new WaitForSeconds(0.3f);
        banlientuc = false;
    }

    /// <summary>
    /// Restarted on each shot, so the pose returns to idle 0.3 s after the last bullet unless the
    /// player is airborne, dead or crouching. Clearing _attack lets JoytickMove change the pose
    /// again.
    /// </summary>
    IEnumerator BoolAttack()
    {
        yield return new WaitForSeconds(0.3f);
        if (!_isJumping && !checkdie && _isDown == false)
        {
            ani = 0;
        }
        _attack = false;
    }
    /// <summary>
    /// In the levels 2 and 4 boss phase, index and angle are chosen again from the flags:
    /// up-diagonal 50 or 130, horizontal or down-diagonal level, anything else straight up.
    /// startPos was already computed from the old index, so the new index only moves the next shot.
    /// </summary>
    public void CreateBullet1(Vector3 startPos)
    {
        if (IGameController.Instance.level == 2 || IGameController.Instance.level == 4)
        {
            if (IGameController.Instance._manboss_bool)
            {
                if (_isCheoUp)
                {
                    AttackPosIndex = 1;
                    _angle = _isFacingRight ? 50 : 130;
                }
                else if (_isMoving || _isCheoDown)
                {
                    AttackPosIndex = 3;
                    _angle = !_isFacingRight ? 180 : 0;
                }
                else
                {
                    AttackPosIndex = 2;
                    _angle = 90;
                }
                var bullet1 = Bullets[_bulletIndex].Spawn();
                bullet1.GetComponent<BulletMove>().InitBullet(startPos, _angle);
            }
            else
            {
                // Aims along the vector (-x, 2.27) in degrees, toward world x 0. Example: x 2
                // gives about 131.4, x 0 gives 90.
                _angle = Mathf.Atan2(2.27f, 0 - transform.position.x) * 180 / Mathf.PI;
                var bullet1 = Bullets[_bulletIndex].Spawn();
                bullet1.GetComponent<BulletMove>().InitMap2(startPos, _angle);
            }
        }
        else
        {
            var bullet1 = Bullets[_bulletIndex].Spawn();
            bullet1.GetComponent<BulletMove>().InitBullet(startPos, _angle);

        }
    }

    /// <summary>
    /// Ignored once checkwin is set. The pickup, damage and camera chains are separate if-chains,
    /// so at most one branch of each runs per contact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {

        if (IGameController.Instance.checkwin)
        {
            return;
        }
        if (other.tag=="s")
        {
            _bulletIndex = 4;
            other.Recycle();
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Nhatdan, 1f);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Getprop, 0.7f);
        }
        else if (other.tag == "l")
        {
            _bulletIndex = 2;
            other.Recycle();
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Nhatdan, 1f);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Getprop, 0.7f);
        }
        else if (other.tag == "b")
        {
            StopCoroutine("DoimauGameObj");
            StartCoroutine("DoimauGameObj");
            other.Recycle();
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Nhatdan, 1f);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Getprop, 0.7f);
        }
        else if (other.tag == "m")
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Nhatdan, 1f);
            _bulletIndex = 1;
            other.Recycle();
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Getprop, 0.7f);
        }
        else if (other.tag == "f")
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Nhatdan, 1f);
            _bulletIndex = 3;
            other.Recycle();
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Getprop, 0.7f);
        }
        else if (other.tag == "r")
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Nhatdan, 1f);
            AnItemR = true;
            other.Recycle();
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Getprop, 0.7f);
        }
        else if (other.tag == "endspawn")
        {
            // Clearing the shared static flag makes every ISpawnEnemy2 deactivate itself on its
            // next Update.
            ISpawnEnemy2._spawnenemy = false;
            other.gameObject.SetActive(false);
        }
        // Enemy contact does nothing while _baove is set, or on levels 2 and 4 while crouching or
        // jumping. boxdie kills even during protection.
        if (other.tag == "enemy")
        {
            if ((IGameController.Instance.level == 2 || IGameController.Instance.level == 4) && (_isDown || _isJumping))
            {
                return;
            }
            else
            if (_baove)
            {
                return;
            }
            Xulymang();
        }
        else if (other.tag=="boxdie")
        {
            Xulymang();
        }
        // Each boss trigger deactivates itself so it fires once, then tweens the camera to its
        // CameraEndMove entry: Y for inboss3, X for the others. inboss3 and inboss5 also spawn a
        // boss after two seconds.
        if (other.tag == "inboss3")
        {
            IGameController.Instance.botDie.SetActive(false);
            other.gameObject.SetActive(false);
            IGameController.Instance.CameraObj.transform.DOMoveY(CameraMove.Ins.CameraEndMove[1].position.y,1f);
            StartCoroutine(SinhBossState3());
        }
        else if (other.tag == "inboss1")
        {
            other.gameObject.SetActive(false);
            IGameController.Instance.CameraObj.transform.DOMoveX(CameraMove.Ins.CameraEndMove[0].position.x, 2f);
        }
        else if (other.tag == "inboss5")
        {
            other.gameObject.SetActive(false);
            IGameController.Instance.CameraObj.transform.DOMoveX(CameraMove.Ins.CameraEndMove[2].position.x, 2f);
            StartCoroutine(SinhBossState5());
          
        }
        else if (other.tag == "inboss6")
        {
            other.gameObject.SetActive(false);
            IGameController.Instance.CameraObj.transform.DOMoveX(CameraMove.Ins.CameraEndMove[3].position.x, 2f);
        }
        else if (other.tag == "inboss7")
        {
            other.gameObject.SetActive(false);
            IGameController.Instance.CameraObj.transform.DOMoveX(CameraMove.Ins.CameraEndMove[4].position.x, 2f);

        }
        else if (other.tag == "inboss8")
        {
            other.gameObject.SetActive(false);
            IGameController.Instance.CameraObj.transform.DOMoveX(CameraMove.Ins.CameraEndMove[5].position.x, 2f);
        }
        if (other.tag == "nextmap")
        {
            IGameController.Instance.CheckWin();
        }
    }
    IEnumerator SinhBossState3()
    {
        yield return new WaitForSeconds(2f);
        IGameController.Instance.BossState3.Spawn(new Vector3(0f, 68.71001f, 0));
    }
    IEnumerator SinhBossState5()
    {

        yield return new WaitForSeconds(2f);
        if (IGameController.Instance.level == 5)
        {
            IGameController.Instance.BossState5.Spawn(new Vector3(138.58f, 2.19f, 0));
        }
    }

    public bool _isJumping;

    public void Xulymang()
    {
        // The checkdie guard makes repeated hits during the death animation cost only one life.
        if (!checkdie)
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.Chet, 1f);
            // Mang is lowered before ShowMang so the icons show the new count.
            IGameController.Instance.Mang--;
           
            IGameController.Instance.checklose = true;
            ShowMang();
            ani = 11;
            if (_ani.GetFloat("status") == 1)
            {
                // On status-1 ground, boxdung is turned off so the body drops.
                boxdung.SetActive(false);
            }
            checkdie = true;
            _rigid.velocity = new Vector2(0, 8f);
            // With no lives left, control goes to CheckLose and no respawn starts.
            if (IGameController.Instance.Mang <= 0)
            {
                IGameController.Instance.CheckLose();
            }
            else
            {
                StopCoroutine("HoiSinh");
                StartCoroutine("HoiSinh");
                audioSource.clip = weightedListDie.RandomElement();
                audioSource.Play();
            }
        }
    }
    /// <summary>
    /// After 3 s, resets the weapon and AnItemR. On levels 2 and 4 the player goes above the camera
    /// centre by aspect times size. Elsewhere a box is cast upward from just below the view's
    /// bottom to find ground. Levels 1 and 5 to 8 use a 4-wide box shifted 2 left and land 6 above
    /// the hit; others use a 5-wide centred box and land 0.5 above. With no hit the player stays at
    /// camera centre plus 1. Placing from a hit sets z to 0.
    /// </summary>
    IEnumerator HoiSinh()
    {
        yield return new WaitForSeconds(3f);
        IGameController.Instance.checklose = false;

        _bulletIndex = 0;
        AnItemR = false;
        _rigid.velocity = Vector2.zero;
        boxdung.SetActive(true);
        if (IGameController.Instance.level == 2 || IGameController.Instance.level == 4)
        {
            transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z)
                + Vector3.up * Camera.main.aspect * Camera.main.orthographicSize;
        }
        else
        {
            transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + 1, transform.position.z);
            RaycastHit2D raycastHit = IGameController.Instance.level != 1 && IGameController.Instance.level != 5 && IGameController.Instance.level != 6 && IGameController.Instance.level != 7 && IGameController.Instance.level != 8 ?
                Physics2D.BoxCast(transform.position - new Vector3(0, Camera.main.orthographicSize + 0.3f), new Vector2(5, 1), 0f, Vector2.up, 10, Instance.GroundMask) :
                Physics2D.BoxCast(transform.position - new Vector3(2, Camera.main.orthographicSize + 0.3f), new Vector2(4, 1), 0f, Vector2.up, 10, Instance.GroundMask);
            if (raycastHit.collider != null)
            {
                if (IGameController.Instance.level == 1 || IGameController.Instance.level == 5 || IGameController.Instance.level == 6
               || IGameController.Instance.level == 7 || IGameController.Instance.level == 8)
                {
                    transform.position = new Vector3(raycastHit.point.x, raycastHit.point.y + 6f);
                }
                else
                {
                    transform.position = new Vector3(raycastHit.point.x, raycastHit.point.y + 0.5f);
                }
            }
        }
        ani = 0;
        checkdie = false;
        StopCoroutine("DoimauGameObj");
        StartCoroutine("DoimauGameObj");
    }
    /// <summary>
    /// Runs 35 steps of 0.1 s, about 3.5 s, starting tinted red and alternating with white, then
    /// ends white with protection off.
    /// </summary>
    public IEnumerator DoimauGameObj()
    {
        _baove = true;
        bool check = false;
        int count = 35;
        while (count > 0)
        {
            if (check)
            {
                _spriteRenderer.color = Color.white;
            }
            else
            {
                _spriteRenderer.color = new Color(1f, 0.5f, 0.5f, 1f);
            }
            check = !check;
            count--;
            yield return new WaitForSeconds(0.1f);
        }
        _spriteRenderer.color = Color.white;
        _baove = false;

    }
    /// <summary>
    /// Unlike OnEnable, it leaves AttackPos, the burst count and the life icons as they are.
    /// </summary>
    public void PlayerReSet()
    {
        _isJumping = false;
        _rigid.velocity = Vector2.zero;
        boxdung.SetActive(true);
        ani = 0;
        checkdie = false;
        EndMove();
        StopCoroutine("DoimauGameObj");
        StartCoroutine("DoimauGameObj");
    }
    /// <summary>
    /// Clearing _giuban stops any hold-fire loop from continuing on the flag alone.
    /// </summary>
    private void OnDisable()
    {
        _giuban = false;
        EndMove();
    }
}
