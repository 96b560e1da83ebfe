using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen stick. Any joystickPosition other than exactly "left" writes to the right stick and
/// right trigger.
/// </summary>
public class JoyStick : MonoBehaviour
{
    // Touch has started or ended
    bool touchDown = false;

    public string joystickPosition = "left";

    GameObject joystick;
    /// <summary>
    /// Same units as the touch offsets it clamps, which come from Input.mousePosition in screen
    /// pixels.
    /// </summary>
    float radius = 80f;
    Vector2 startPosition;
    RectTransform joystickRect;

    void Awake()
    {
        // Set the Joystick and Joystick Handle
        joystick = transform.GetChild(0).gameObject;
        // Reparents the handle to its grandparent so moving it doesn't move this object.
        // startPosition is read after the move.
        joystick.transform.SetParent(joystick.transform.parent.parent);
        joystickRect = joystick.GetComponent<RectTransform>();
        startPosition = joystickRect.position;
    }

    void Update()
    {
        Vector3 mouseDown = Input.mousePosition;

        // Multitouch fix
        if (Input.touchCount > 1)
            if (Input.GetTouch(1).position.x < mouseDown.x && joystickPosition == "left")
                mouseDown = Input.GetTouch(1).position;
        // A second touch replaces the mouse position when it lies further left (left stick) or
        // further right (right stick).
        if (Input.touchCount > 1)
            if (Input.GetTouch(1).position.x > mouseDown.x && joystickPosition == "right")
                mouseDown = Input.GetTouch(1).position;

        if (touchDown)
        {
            Vector2 touch = mouseDown;
            // Set the diference between the original position and the touch position (Vector)
            Vector2 offset = startPosition - touch;
            // Check if the Magnitude (strength) of the offset is bigger than the max radius of the joystick
            if (offset.magnitude > radius)
            {
                // Normalize the joystick and multiply it with the radius so I limit the joystick
                offset = offset.normalized * radius;
                Vector2 newTouch = startPosition - offset;
                touch = newTouch;
            }
            // Set a new position of the joystick and Handle (joyStick follows touch)
            joystickRect.position = touch;

            // Float that symbolizes the input.. between 0 and 1 (0 or 1 in simulator mode)
            Vector2 vector = (new Vector2(joystickRect.position.x, joystickRect.position.y) - startPosition) / radius;

            // Worked example: a touch 40 px right of start with radius 80 gives x = 0.5. Clamping
            // keeps the vector length at most 1.
            if (joystickPosition == "left")
            {
                Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>().LeftJoystick = vector;
                // The trigger is written only for positive x, so moving back left leaves the last
                // positive value in place.
                if (vector.x > 0)
                    Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>().LeftTrigger = vector.x;
            }
            else
            {
                Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>().RightJoystick = vector;
                if (vector.x > 0)
                    Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>().RightTrigger = vector.x;
            }
        }
    }


    public void OnTouchDown()
    {
        touchDown = true;
    }

    // This is the part for the JOYSTICK
    public void OnTouchUp()
    {
        touchDown = false;
        joystickRect.position = startPosition;
        // Lifting the finger also lets go of the stick and its trigger.
        InputManager inputManager = Singleton<GameManager>.Instance.LocalPlayer.GetComponent<InputManager>();
        if (joystickPosition == "left")
        {
            inputManager.LeftJoystick = Vector2.zero;
            inputManager.LeftTrigger = 0;
        }
        else
        {
            inputManager.RightJoystick = Vector2.zero;
            inputManager.RightTrigger = 0;
        }
    }
}
