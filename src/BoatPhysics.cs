/*
 * Each physics step, scales the boat's horizontal velocity by a factor based on how closely its
 * motion lines up with its facing, and leaves vertical velocity unchanged.
 */
using UnityEngine;

public class BoatPhysics : MonoBehaviour
{
    public Rigidbody Rigidbody { get; set; }
    private void Start()
    {
        Rigidbody = GetComponent<Rigidbody>();
    }
    private void FixedUpdate()
    {
        var rbVelocity = Vector3.Dot(Rigidbody.velocity.normalized, transform.forward);
        // Abs makes moving astern count the same as moving ahead.
        var mappedDrag = ShipMath.Map(Mathf.Abs(rbVelocity), 0, 1, 0.96f, 1);

        Rigidbody.velocity = new Vector3(Rigidbody.velocity.x * mappedDrag,
                Rigidbody.velocity.y,
                Rigidbody.velocity.z * mappedDrag);
    }
}
