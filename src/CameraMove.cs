/*
 * Makes the camera follow the player forward only. On most levels it jumps right to the player's x
 * when the player gets ahead, and on level 3 it rises to the player's y instead. It holds still
 * when paused, when there is no active player, on levels 2 and 4, or once it passes that level's
 * end marker in CameraEndMove. Awake publishes the instance as Ins.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraMove : MonoBehaviour
{

    public static CameraMove Ins;
    public List<Transform> CameraEndMove;
    [Header("Map infor")]
    Vector3 camerapost;
    private void Awake()
    {
        Ins = this;
    }
    void Update()
    {
        camerapost = this.transform.position;
        if (IGameController.Instance.CameraPause || IPlayerController.Instance == null || !IPlayerController.Instance.gameObject.activeInHierarchy || IGameController.Instance.level == 2 || IGameController.Instance.level == 4)
        {
            return;
        }
        // Marker indexes by level are 1→0, 5→2, 6→3, 7→4 and 8→5, with level 3 using index 1 for
        // height. Level 8 therefore needs at least six entries in the list.
        if (IGameController.Instance.level == 1)
        {
            if (camerapost.x > CameraEndMove[0].position.x)
            {
                return;
            }
        }
        else if (IGameController.Instance.level == 5)
        {
            if (camerapost.x > CameraEndMove[2].position.x)
            {
                return;
            }
        }
        else if (IGameController.Instance.level == 6)
        {
            if (camerapost.x > CameraEndMove[3].position.x)
            {
                return;
            }
        }
        else if (IGameController.Instance.level == 7)
        {
            if (camerapost.x > CameraEndMove[4].position.x)
            {
                return;
            }
        }
        else if (IGameController.Instance.level == 8)
        {
            if (camerapost.x > CameraEndMove[5].position.x)
            {
                return;
            }
        }
        if (IGameController.Instance.level != 3)
        {
            if (camerapost.x < IPlayerController.Instance.transform.position.x)
            {
                this.transform.position = new Vector3(IPlayerController.Instance.transform.position.x, camerapost.y, camerapost.z);
            }
        }
        else
        {
            if (camerapost.y < CameraEndMove[1].position.y)
            {
                if (camerapost.y < IPlayerController.Instance.transform.position.y)
                {
                    this.transform.position = new Vector3(camerapost.x, IPlayerController.Instance.transform.position.y, camerapost.z);
                }
            }
        }
    }


}
