/*
 * A bridge that collapses piece by piece when a Player-tagged collider first enters its trigger. A
 * coroutine hides each Listchild entry in order, each with a sound and three staggered explosions
 * below it, then deactivates the bridge. Re-enabling shows all pieces again and re-arms the
 * trigger through isActive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CayCau : MonoBehaviour
{
    bool isActive;

    public List<GameObject> Listchild;
    private void OnEnable()
    {
        isActive = false;
        for (int i = 0; i < Listchild.Count; i++)
        {
            Listchild[i].SetActive(true);
        }
    }

    IEnumerator XuLyCau()
    {
        for (int i = 0; i < Listchild.Count; i++)
        {
            // Each piece takes 0.6 s (0.5 plus two 0.05 waits), so a five-piece bridge falls in
            // about 3 s.
            yield return new WaitForSeconds(0.5f);
            Listchild[i].SetActive(false);
            SoundManagerController.Instance.PlaySound(SoundManagerController.Instance.EnemyDie, 0.5f);
            IGameController.Instance.EffectNoCau.Spawn(Listchild[i].transform.position + new Vector3(-.5f, -.5f), Quaternion.identity);
            yield return new WaitForSeconds(0.05f);
            IGameController.Instance.EffectNoCau.Spawn(Listchild[i].transform.position + new Vector3(0, -1.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.05f);
            IGameController.Instance.EffectNoCau.Spawn(Listchild[i].transform.position + new Vector3(0.5f, -.5f), Quaternion.identity);
        }
        this.gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            if (!isActive)
            {
                isActive = true;
                StartCoroutine(XuLyCau());
            }
        }
    }
}
