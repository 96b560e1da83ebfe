// Stand-in for UnityEngine.Color (Unity engine): an RGBA colour with 0..1 channels.
namespace UnityEngine
{
    /// <summary>
    /// Has no == operator here, unlike Unity's approximate one, so only the exact field-by-field
    /// Equals applies.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        // The engine's yellow is slightly orange.
        public static Color yellow => new Color(1, 235f / 255f, 4f / 255f);
    }
}
