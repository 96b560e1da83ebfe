/*
 * Button handlers that set the local player's trigger inputs to 1 on press and 0 on release. Each
 * handler fetches the InputManager from the local player on first use and caches it. Unity's
 * object truthiness makes it fetch again if the cached component has been destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileControls : MonoBehaviour
{
    private InputManager inputManager;

    public void OnLeftTriggerDown()
    {
        if (!inputManager)
        {
            inputManager = Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>();
        }
        inputManager.LeftTrigger = 1;
    }

    public void OnLeftTriggerUp()
    {
        if (!inputManager)
        {
            inputManager = Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>();
        }
        inputManager.LeftTrigger = 0;
    }

    public void OnRightTriggerDown()
    {
        if (!inputManager)
        {
            inputManager = Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>();
        }
        inputManager.RightTrigger = 1;
    }

    public void OnRightTriggerUp()
    {
        if (!inputManager)
        {
            inputManager = Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>();
        }
        inputManager.RightTrigger = 0;
    }
}
