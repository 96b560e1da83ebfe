// Stand-in for UnityEngine.Rigidbody, Rigidbody2D, ForceMode and ConstantForce (Unity engine): bodies that Physics moves at each fixed step.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezeRotationX = 16,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        // The host keeps its boats level with these.
        public RigidbodyConstraints constraints;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 velocity { get; set; }

        // Radians per second about a world axis.
        internal Vector3 angularVelocity;
        // Force and torque added since the last fixed step, applied over that step.
        internal Vector3 force;
        internal Vector3 torque;

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            AddForce(force);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            this.force += force;
            torque += Vector3.Cross(position - transform.position, force);
        }

        public void AddTorque(Vector3 torque)
        {
            this.torque += torque;
        }
    }

    /// <summary>Only falls under gravity (the ocean tiles that drop away).</summary>
    public class Rigidbody2D : Component
    {
        internal float fallSpeed;
    }

    /// <summary>Its relativeForce, turned by the object's rotation, is added to the object's Rigidbody each step.</summary>
    public class ConstantForce : Behaviour
    {
        public Vector3 relativeForce;
    }
}
