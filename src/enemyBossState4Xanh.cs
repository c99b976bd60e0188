/*
 * An enemy that appears after a delay. On enable it is shrunk to zero scale, and after Time
 * seconds it plays Run, grows to full size and walks 2.5 units toward x=0 over 2.5 s. It then
 * plays Attack and drops 6 units over 3 s with an accelerating ease before deactivating. On
 * disable it returns to the position recorded in Start and kills its tweens.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enemyBossState4Xanh : IEnemyBasic
{
    Vector3 post;
    public string Run;
    public string Attack;
    public float Time;
    public override void OnEnable()
    {
        transform.localScale = Vector3.zero;
        base.OnEnable();
        StartCoroutine(Xuly());
    }
    public override void Start()
    {
        post = this.transform.position;
    }
    IEnumerator Xuly()
    {
        yield return new WaitForSeconds(Time);
        EnemyAni.Play(Run);
        transform.localScale = Vector3.one;
        // At exactly x=0 neither branch runs, so the enemy just stands visible with no movement.
        if (transform.position.x > 0)
        {
            transform.DOLocalMoveX(transform.position.x - 2.5f, 2.5f).SetEase(Ease.Linear).OnComplete(() =>
              {
                  EnemyAni.Play(Attack);
                  transform.DOLocalMoveY(this.transform.position.y - 6, 3).SetEase(Ease.InQuart).OnComplete(() =>
                  {
                      this.gameObject.SetActive(false);
                  });
              });
            // It faces unflipped when walking left from the right side, and flipped when walking
            // right from the left side.
            GetComponent<SpriteRenderer>().flipX = false;



        }
        else if (transform.position.x < 0)
        {
            transform.DOLocalMoveX(transform.position.x + 2.5f, 2.5f).SetEase(Ease.Linear).OnComplete(() =>
              {
                  EnemyAni.Play(Attack);
                  transform.DOLocalMoveY(this.transform.position.y - 6, 3).SetEase(Ease.InQuart).OnComplete(() =>
                  {
                      this.gameObject.SetActive(false);
                  });
              });
            GetComponent<SpriteRenderer>().flipX = true;


        }
    }
    private void OnDisable()
    {
        transform.position = post;
        transform.DOKill();
    }
}
