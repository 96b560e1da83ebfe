/*
 * Controls a boat's directional shield: aiming it lowers it, and it comes back after a cooldown.
 * ApplyInput turns the shield with the left stick and deactivates it while the stick is pushed
 * past 0.7. When the stick is released, the shield comes back if the cooldown has passed, and the
 * server's FixedUpdate also brings it back once the cooldown passes and the shield is not being
 * turned. HitShield lowers the shield and restarts the cooldown from zero. Only the server writes
 * ShieldActive to the networked state, and OnShieldActiveChanged changes the material to match
 * that state.
 */
using Bolt;
using Steamworks;
using UnityEngine;

public class ShieldController : MonoBehaviour
{
    public Material ShieldActiveMaterial;
    public Material ShieldInactiveMaterial;

    private GameObject shield;
    private float shieldTimer;

    private BoatController boat;

    /// <summary>
    /// Starts at the full cooldown, so a shield lowered by aiming alone comes back as soon as the
    /// stick is released.
    /// </summary>
    float cooldownTimer = Constants.SHIP_SHIELD_COOLDOWN_TIME;
    private bool isRotating;

    // Start is called before the first frame update
    void Start()
    {
        boat = transform.parent.GetComponent<BoatController>();
        shield = transform.GetChild(0).gameObject;
        // The shield starts active, and on the server that also sets the networked flag.
        ActivateShield();
    }

    void FixedUpdate()
    {
        if (NetworkManager.Instance.IsServer())
        {
            if (!boat.state.ShieldActive)
            {
                // Cooldown only accumulates on the server while the shield is down.
                cooldownTimer += Time.deltaTime;
                if(cooldownTimer > Constants.SHIP_SHIELD_COOLDOWN_TIME && !isRotating)
                {
                    ActivateShield();
                }
            }
        }
    }
    public void ApplyInput(IPlayerCommandsInput input)
    {
        if (input.LeftController.magnitude > 0.7f)
        {
            isRotating = true;
            RotateShield(input.LeftController);
            // The shield stays inactive for as long as the stick is held past 0.7.
            DeactivateShield();

        }
        else
        {
            if (!boat.state.ShieldActive)
            {
                isRotating = false;
                if (cooldownTimer > Constants.SHIP_SHIELD_COOLDOWN_TIME)
                {
                    ActivateShield();
                }
            }
        }
    }

    public void ActivateShield()
    {
        shield.GetComponent<MeshRenderer>().material = ShieldActiveMaterial;

        if (NetworkManager.Instance.IsServer())
        {
            boat.state.ShieldActive = true;
        }
    }

    public void DeactivateShield()
    {
        shield.GetComponent<MeshRenderer>().material = ShieldInactiveMaterial;

        if (NetworkManager.Instance.IsServer())
        {
            boat.state.ShieldActive = false;
        }
    }

    public void RotateShield(Vector3 leftController)
    {
        if (leftController.magnitude > Constants.INPUT_STICK_DEADZONE_VALUE)
        {
            // Vector3.Angle returns an unsigned angle from stick-up, so the x sign gives the side:
            // stick (1, 0) gives 90 and (-1, 0) gives -90.
            float angle = Vector3.Angle(new Vector2(0, 1), new Vector2(leftController.x, leftController.y));
            if (leftController.x < 0)
            {
                angle *= -1;
            }

            // Turning only happens when the shield is more than one degree away from the target,
            // measured relative to the boat's heading.
            if (Mathf.Abs(Mathf.DeltaAngle(transform.rotation.eulerAngles.y - boat.transform.rotation.eulerAngles.y, angle)) > 1)
            {
                Quaternion rot = Quaternion.Euler(new Vector3(0, angle, 0)) * boat.transform.rotation;

                // The shield turns at most 150 degrees per second toward the target.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, Time.fixedDeltaTime * 150);
            }
        }
    }

    public void HitShield()
    {
        DeactivateShield();
        // Resetting to zero means a hit shield waits the full SHIP_SHIELD_COOLDOWN_TIME before it
        // can come back.
        cooldownTimer = 0;
    }

    /// <summary>
    /// Matches the material to the replicated flag; on the server the same value is written again.
    /// </summary>
    public void OnShieldActiveChanged()
    {
        if (boat.state.ShieldActive)
            ActivateShield();
        else
            DeactivateShield();
    }
}
