// Stand-in for UnityEngine.UI.Graphic (Unity UI): records the colour, draws nothing.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
