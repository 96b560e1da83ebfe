// Stand-in for UnityEngine.UI.Button (Unity UI): onClick runs when the host clicks the button.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}
