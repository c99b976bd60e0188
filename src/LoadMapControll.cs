/*
 * Each time this object is enabled, it reactivates every direct child.
 */
using UnityEngine;

public class LoadMapControll : MonoBehaviour
{
    private void OnEnable()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
