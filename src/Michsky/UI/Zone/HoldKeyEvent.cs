/*
 * Invokes holdAction on every frame the hotkey is down and releaseAction on every frame it is up,
 * including frames before the first press.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Michsky.UI.Zone
{
    public class HoldKeyEvent : MonoBehaviour
    {
        [Header("KEY")]
        [SerializeField] public KeyCode hotkey;

        [Header("KEY ACTION")]
        [SerializeField] public UnityEvent holdAction;
        [SerializeField] public UnityEvent releaseAction;

        private bool isOn = false;
        private bool isHolding;

        /// <summary>
        /// isHolding and isOn are overwritten from the key state at the start of each frame, so
        /// exactly one of the two actions fires per frame and nothing carries over between frames.
        /// </summary>
        void Update()
        {
            if (Input.GetKey(hotkey))
            {
                isHolding = true;
                isOn = false;
            }

            else
            {
                isHolding = false;
                isOn = true;
            }

            // RELEASE
            if (isOn == true && isHolding == false)
            {
                releaseAction.Invoke();
                isHolding = false;
                isOn = false;
            }

            // HOLD
            if (isOn == false && isHolding == true)
            {
                holdAction.Invoke();
                isHolding = true;
            }
        }
    }
}
