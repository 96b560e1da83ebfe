// Stand-in for UnityEngine.UI.Navigation (Unity UI): which Selectable a direction moves to.
namespace UnityEngine.UI
{
    public struct Navigation
    {
        public Selectable selectOnUp;
        public Selectable selectOnDown;
    }
}
