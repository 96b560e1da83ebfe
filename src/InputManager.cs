/*
 * Bridges Unity Input System action callbacks to plain public fields that gameplay scripts poll.
 * Each button setter turns its field on at the Started phase and off at Canceled and ignores
 * Performed, so the field stays true while the control is held. Sticks and triggers store the raw
 * value from each callback. No deadzone or full-press threshold is applied here. Start and Select
 * also raise one-frame edge flags, which LateUpdate clears.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InputManager : MonoBehaviour
{
    /* Public */
    public bool ButtonNorth;
    public bool ButtonSouth;
    public bool ButtonWest;
    public bool ButtonEast;

    /// <summary>
    /// D-pad directions, set the same way as the face buttons.
    /// </summary>
    public bool CrossNorth;
    public bool CrossSouth;
    public bool CrossWest;
    public bool CrossEast;

    public bool ButtonStart;
    public bool ButtonSelect;
    public bool ButtonLeftShoulder;
    public bool buttonRightShoulder;

    /// <summary>
    /// Edge flags: true only from the press callback until this frame's LateUpdate, unlike
    /// ButtonStart and ButtonSelect, which stay true while held.
    /// </summary>
    public bool ButtonStartDownThisFrame;
    public bool ButtonSelectDownThisFrame;

    public float LeftTrigger;
    public float RightTrigger;

    public Vector2 LeftJoystick;
    public Vector2 RightJoystick;

    void LateUpdate()
    {   
        // Reset at the end of each frame, so every script's Update sees a press set by a callback
        // before the frame's updates.
        ButtonStartDownThisFrame = false;
        ButtonSelectDownThisFrame = false;
    }

    #region Buttons
    /// <summary>
    /// Every button setter below follows this pattern: Started sets the field, Canceled clears it,
    /// and any other phase leaves it unchanged.
    /// </summary>
    public void SetButtonNorth(InputAction.CallbackContext context) {
        if (context.phase == InputActionPhase.Started)
        {
            ButtonNorth = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            ButtonNorth = false;
        }
    }
    public void SetButtonSouth(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            ButtonSouth = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            ButtonSouth = false;
        }
    }
    public void SetButtonWest(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            ButtonWest = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            ButtonWest = false;
        }
    }
    public void SetButtonEast(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            ButtonEast = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            ButtonEast = false;
        }
    }

    public void SetCrossNorth(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            CrossNorth = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            CrossNorth = false;
        }
    }

    public void SetCrossSouth(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            CrossSouth = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            CrossSouth = false;
        }
    }

    public void SetCrossWest(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            CrossWest = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            CrossWest = false;
        }
    }
    public void SetCrossEast(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            CrossEast = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            CrossEast = false;
        }
    }

    /// <summary>
    /// Sets both the held state and the one-frame flag. Release clears only the held state, since
    /// LateUpdate already clears the flag.
    /// </summary>
    public void SetButtonSelect(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            ButtonSelect = true;
            ButtonSelectDownThisFrame = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            ButtonSelect = false;
        }
    }

    public void SetButtonLeftShoulder(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            ButtonLeftShoulder = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            ButtonLeftShoulder = false;
        }
    }

    public void SetButtonRightShoulder(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            buttonRightShoulder = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            buttonRightShoulder = false;
        }
    }
    public void SetButtonStart(InputAction.CallbackContext context) {
        if (context.phase == InputActionPhase.Started)
        {
            ButtonStart = true;
            ButtonStartDownThisFrame = true;
        }
        else if (context.phase == InputActionPhase.Canceled)
        {
            ButtonStart = false;
        }
    }
    #endregion

    #region Joystick & Triggers
    /// <summary>
    /// Runs on each value change. On Canceled the context reads as the default value, so a released
    /// stick goes back to (0,0).
    /// </summary>
    public void SetLeftJoystick(InputAction.CallbackContext context)
    {
        LeftJoystick = context.ReadValue<Vector2>();
    }

    public void SetRightJoystick(InputAction.CallbackContext context)
    {
        RightJoystick = context.ReadValue<Vector2>();
    }

    /// <summary>
    /// Raw analog value, usually 0 to 1. The 0.7 full-press value from Constants is not applied
    /// here.
    /// </summary>
    public void SetRightTrigger(InputAction.CallbackContext context)
    {
        RightTrigger = context.ReadValue<float>();
    }

    public void SetLeftTrigger(InputAction.CallbackContext context)
    {
        LeftTrigger = context.ReadValue<float>();
    }
    #endregion
}
