// Stand-in for UnityEngine.Collider, SphereCollider, CapsuleCollider, MeshCollider and Collision (Unity engine): shapes and contact data only.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Only the round water's: a flat disc 20 wide through its object's position, scaled with the
    /// object (MapState scales the water to the sea's radius). Physics rests bodies on it.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    /// <summary>What OnCollisionEnter receives: the other object.</summary>
    public class Collision
    {
        public GameObject gameObject { get; }

        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }
    }
}
