/*
 * Scales the water spray with the boat's speed on each physics step.
 */
using UnityEngine;

public class BoatVFXHandler : MonoBehaviour
{

    public ParticleSystem WaterSpray;

    BoatController parentBoat;
    Rigidbody boatRigidbody;

    // Start is called before the first frame update
    void Start()
    {
        parentBoat = GetComponentInParent<BoatController>();
        boatRigidbody = parentBoat.GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        var velocityOverLifetime = WaterSpray.velocityOverLifetime;
        // Speed times 0.3 is capped at 0.5, so the multiplier runs from 0 to 2; for example, a
        // speed of 1 gives 0.3 * 4 = 1.2.
        var speed = Mathf.Clamp(boatRigidbody.velocity.magnitude * 0.3f, 0, 0.5f);
        velocityOverLifetime.speedModifierMultiplier = speed*4;
    }
}
