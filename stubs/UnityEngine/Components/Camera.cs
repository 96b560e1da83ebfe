// Stand-in for UnityEngine.Camera (Unity engine): a marker; the view is its transform.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
