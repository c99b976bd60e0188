/*
 * On each enable, resets the material to black and fades it to white over 5 seconds, shows the
 * first child, and activates TayBoss1 and TayBoss2 when the fade ends.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class BossState3 : MonoBehaviour
{
    public GameObject TayBoss1;
    public GameObject TayBoss2;
    public Material material;
    private void OnEnable()
    {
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
