// Stand-in for UnityEngine.UI.Selectable (Unity UI): holds its navigation links.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public Navigation navigation;
    }
}
