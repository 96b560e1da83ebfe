// Stand-in for UnityEngine.UI.Selectable (Unity UI): holds its navigation links.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
    }
}
