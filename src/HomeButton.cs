/*
 * Passes a mouse click on this object's collider to the controller's home action.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;

public class HomeButton : MonoBehaviour
{
    private void OnMouseDown()
    {
        IGameController.Instance.btnHome();
    }
}
