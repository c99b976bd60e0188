/*
 * Walks a sprite left at one unit per second until its x reaches -3.57, then once shows ThanhDung,
 * changes animation and flip, and floats it 10 units up over 4 seconds before recycling it and
 * calling CheckWin.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine; using DG.Tweening;

public class HoatCanhMap2 : MonoBehaviour
{
    public GameObject ThanhDung;
    bool check;

    void OnEnable()
    {
        check = false;
        GetComponent<Animator>().Play("HoatCanhMap2");
        GetComponent<SpriteRenderer>().flipX = true;
        ThanhDung.SetActive(false);
    }

    void Update()
    {
        if (transform.position.x > -3.57f)
        {
            transform.Translate(Vector3.left * Time.deltaTime*1);
        }
        else
        {
            if (!check)
            {
                // check stops the rise tween from restarting on later frames; OnEnable clears it
                // for reuse.
                check = true;
                ThanhDung.SetActive(true);
                GetComponent<Animator>().Play("HoatCanhMap2_2");
                GetComponent<SpriteRenderer>().flipX = false;
                transform.DOMoveY(transform.position.y + 10f, 4).OnComplete(() =>
                {
                    gameObject.Recycle();
                    IGameController.Instance.CheckWin();
                }); 
            }
        }
    }
}
