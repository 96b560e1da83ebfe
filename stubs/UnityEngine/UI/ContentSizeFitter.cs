// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity UI): a component to toggle; no layout is computed.
namespace UnityEngine.UI
{
    public class ContentSizeFitter : MonoBehaviour
    {
    }
}
