// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): records the colour, draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
