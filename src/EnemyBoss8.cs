/*
 * A tween-driven enemy. On each enable it moves 1.5 units out and back over 0.7 s, down first when
 * isTop and up first otherwise, then slides 12 units left over 6 s at linear speed and recycles.
 * DOKill first clears any tweens left on the transform from an earlier use.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyBoss8 : IEnemyBasic
{
    public bool isTop;
    public override void OnEnable()
    {
        transform.DOKill();
        if (isTop)
        {
            transform.rotation = new Quaternion(0, 0, 180, 0);
            transform.DOMoveY(transform.position.y - 1.5f, .4f).OnComplete(() =>
               {
                   transform.DOMoveY(transform.position.y + 1.5f, .3f).OnComplete(() =>
                      {
                          transform.DOMoveX(transform.position.x - 12, 6).SetEase(Ease.Linear).OnComplete(() =>
                             {
                                 gameObject.Recycle();
                             });
                      });
               });
        }
        else
        {
            transform.DOMoveY(transform.position.y + 1.5f, .4f).OnComplete(() =>
            {
                transform.DOMoveY(transform.position.y - 1.5f, .3f).OnComplete(() =>
                {
                    transform.DOMoveX(transform.position.x - 12, 6).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        gameObject.Recycle();
                    });
                });
            });
        }


    }
}
