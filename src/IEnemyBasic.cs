/*
 * Base for enemies: on each enable it restores HP and looks up the Animator and SpriteRenderer,
 * and it turns hits from the five player bullet tags into a hit sound, an impact effect, bullet
 * recycling and one HP step. A hit at 0 HP kills the enemy, adds 100 score, saves a new high score
 * and adds 100 to a saved counter that grants an extra life.
 */
using UnityEngine;
using DG.Tweening;

public class IEnemyBasic : MonoBehaviour
{
   public int HpEnemy, MaxHpEnemy;
   public Animator EnemyAni;
    public SpriteRenderer sprite;
    public virtual void OnEnable()
    {
        HpEnemy = MaxHpEnemy;
        EnemyAni = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();
    }

    public virtual void Start()
    {
        
    }

    public virtual void Update()
    {
       
    }

    
    public virtual void OnTriggerEnter2D(Collider2D other)

    {


        if (other.tag == "danThuong"|| other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyTrungDan, 1f);
            IGameController.Instance.EffectDanban.Spawn(other.transform.position, Quaternion.identity);
            other.Recycle();
            XulyMauEnemy();
        }
    }

    private void XulyMauEnemy()
    {
        // HP drops before death is checked, so with MaxHpEnemy 2 it goes 2, 1, 0 and the enemy
        // dies on the third hit.
        if (HpEnemy > 0)
        {
            HpEnemy -= 1;
        }
        else
        {
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            IGameController.Instance.EffectNoCau.Spawn(transform.position);

            IGameController.Instance.Score += 100;
            if (PlayerPrefs.GetInt("MaxScore", 0) < IGameController.Instance.Score)
            {
                PlayerPrefs.SetInt("MaxScore", IGameController.Instance.Score);
            }
            int tangMang = PlayerPrefs.GetInt("TangMang", 0);
            tangMang += 100;
            PlayerPrefs.SetInt("TangMang", tangMang);
            // 3000 at 100 per kill is 30 kills; while Mang is above 5 the counter keeps growing
            // and the life comes on the first kill after Mang falls to 5 or less.
            if (PlayerPrefs.GetInt("TangMang", 0) >= 3000 && IGameController.Instance.Mang <= 5)
            {
                IGameController.Instance.Mang += 1;
                IPlayerController.Instance.ShowMang();
                PlayerPrefs.SetInt("TangMang", 0);
                SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.ThemMang, 1f);
            }
            gameObject.SetActive(false);
        }
    }
}
