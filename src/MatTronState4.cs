/*
 * Counts hits from the five player bullet tags and swaps the MatTron animation as health falls,
 * forwarding contacts to the base handler only when checkAn is set.
 */
using UnityEngine;

public class MatTronState4 : IEnemyBasic
{
    // Start is called before the first frame update
    public bool checkAn;
    public GameObject MatTron;
    public override void OnEnable()
    {
        
        base.OnEnable();
       
    }
    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
   
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "danThuong" || other.tag == "danM" || other.tag == "danS" || other.tag == "danL" || other.tag == "danF")
        {
            HpEnemy--;
            // Largest drop is checked first: with MaxHpEnemy 30, health 25 plays Vo1, 20 plays Vo2
            // and 15 or lower plays MatTron.
            if(HpEnemy <= MaxHpEnemy - 15)
            {
                MatTron.GetComponent<Animator>().Play("MatTron");
            }
            else if(HpEnemy <=MaxHpEnemy - 10)
            {
                MatTron.GetComponent<Animator>().Play("Vo2");
            }
            else if (HpEnemy <= MaxHpEnemy - 5)
            {
                MatTron.GetComponent<Animator>().Play("Vo1");
            }
        }
        if (checkAn)
        {
            base.OnTriggerEnter2D(other);
        }
    }

 
}
