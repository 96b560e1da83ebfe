// Stand-in for UnityEngine.InputSystem.InputAction (Input System): only the callback context handed to handlers.
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            private readonly object value;

            // The host builds one per callback: Started on press, Performed, Canceled on release,
            // with a float (trigger) or Vector2 (stick) value, or none for a button.
            public CallbackContext(InputActionPhase phase, object value = null)
            {
                this.phase = phase;
                this.value = value;
            }

            public InputActionPhase phase { get; }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return value == null ? default : (TValue)value;
            }
        }
    }
}
