// Stand-in for UnityEngine.UI.Image (Unity UI): a Graphic with nothing more.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
    }
}
