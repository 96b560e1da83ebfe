// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer (Unity engine): hold materials and colour, draw nothing.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial;

        /// <summary>
        /// This renderer's own copy of the shared material, made on first use (as in the engine);
        /// setting it makes the given material the shared one.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null || sharedMaterial.Owner != this)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    sharedMaterial.Owner = this;
                }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
