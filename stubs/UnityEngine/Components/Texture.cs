// Stand-in for UnityEngine.Texture and Texture2D (Unity engine): blank art, only identity.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }
}
