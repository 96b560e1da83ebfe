// Stand-in for UnityEngine.Rigidbody, Rigidbody2D, ForceMode and ConstantForce (Unity engine): fields only; forces are not applied yet.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force)
        {
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
        }

        public void AddTorque(Vector3 torque)
        {
        }
    }

    public class Rigidbody2D : Component
    {
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 relativeForce;
    }
}
