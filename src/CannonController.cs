/*
 * Charges and fires one aimable boat cannon. ApplyInput stores the trigger state and the
 * right-stick aim. FixedUpdate adds up charge time while a trigger is held and stretches and
 * recolours the marker. It fires when the charge reaches SHIP_CANNON_CHARGE_TIME_MAX, or on
 * release once past the threshold with the reload done. Fire acts only on the server: it spawns a
 * networked ball sized and weighted by the charge, pushes the boat back and calls ResetValues.
 * That call clears isNewShot, and only a released trigger sets it again, so one hold gives at most
 * one server shot.
 */
using UnityEngine;

public class CannonController : MonoBehaviour
{
    public float BulletForce;
    public float ReloadTime;
    public GameObject BulletPrefab;
    public GameObject UIMarker;

    public bool CannonShoot { get; set; }

    public float CannonRotationSpeed;
    /// <summary>
    /// Grandparent of the cannon; gives the hull radius for the spawn point, the rigidbody for
    /// recoil and the owner boat id.
    /// </summary>
    private GameObject ParentBoat;
    private float reloadTimer;
    private float chargeTime = 0;
    /// <summary>
    /// Set on every tick with the trigger up and cleared by ResetValues, so each shot needs a fresh
    /// press.
    /// </summary>
    private bool isNewShot = false;
    private Vector3 stickInput;
    /// <summary>
    /// True once the current hold passes the charge threshold; a release fires only when it is set,
    /// so a short tap shoots nothing.
    /// </summary>
    private bool cannonCharge = false;

    private Quaternion markerRotationOffset;
    private Vector3 markerDefaultScale;
    private Color markerDefaultColor;

    /// <summary>
    /// A charge at or above maxScale gives MegaPush balls, at or above medScale NoDespawn; medScale
    /// also picks the middle marker tier.
    /// </summary>
    private float maxScale = 3;
    private float medScale = 2;

    void Start()
    {
        ParentBoat = transform.parent.parent.gameObject;

        markerRotationOffset = UIMarker.transform.localRotation;
        markerDefaultScale = UIMarker.transform.localScale;
        markerDefaultColor = UIMarker.GetComponent<SpriteRenderer>().color;
    }

    public void ApplyInput(IPlayerCommandsInput input, bool isController)
    {
        UIMarker.SetActive(isController);

        CannonShoot = input.LeftTrigger > Constants.INPUT_TRIGGER_FULL_PRESS_VALUE || input.RightTrigger > Constants.INPUT_TRIGGER_FULL_PRESS_VALUE;

        stickInput = new Vector3(input.RightController.x, 0, input.RightController.y);
    }

    void FixedUpdate()
    {
        // Keeps counting while charging, so the release check compares the whole time since the
        // last shot with ReloadTime.
        reloadTimer += Time.deltaTime;

        if (CannonShoot)
        {
            chargeTime += Time.deltaTime;
            cannonCharge = chargeTime > Constants.SHIP_CANNON_CHARGE_TIME_THRESHOLD;

            float markerScale = 1;
            Color markerColor = markerDefaultColor;

            // Marker tiers, e.g. chargeTime 2.3 with medScale 2 gives 1.3 times width and a bluish
            // tint; under medScale but past the threshold only turns it white.
            if (chargeTime >= 2.9f)
            {
                markerColor = new Color(1f, 0.5f, 0.5f);
                markerScale = 1.5f;
            }
            else if (chargeTime >= medScale)
            {
                markerScale = 1.3f;
                markerColor = new Color(0.8f, 0.8f, 1f);
            }
            else if (cannonCharge)
            {
                markerColor = Color.white;
            }

            // Length grows with the charge in every tier: after 2 s the y scale is the default
            // plus 0.7.
            UIMarker.transform.localScale = new Vector3
            (
                markerDefaultScale.x * markerScale,
                markerDefaultScale.y + chargeTime * 0.35f,
                UIMarker.transform.localScale.z
            );
            UIMarker.GetComponent<SpriteRenderer>().color = markerColor;

            // At maximum charge the shot goes off while still held, without checking the reload.
            if (chargeTime >= Constants.SHIP_CANNON_CHARGE_TIME_MAX && isNewShot)
                Fire(chargeTime);
        }
        else if (cannonCharge && reloadTimer >= ReloadTime && isNewShot)
        {
            Fire(chargeTime);
        }

        if (!CannonShoot)
        {
            cannonCharge = false;
            chargeTime = 0;
            isNewShot = true;
            UIMarker.GetComponent<SpriteRenderer>().color = markerDefaultColor;
            // Lerp clamps its factor to 1, so the marker is fully back to default once reloadTimer
            // reaches 0.2.
            UIMarker.transform.localScale = Vector3.Lerp(UIMarker.transform.localScale, markerDefaultScale, reloadTimer * 5);
        }

        HandleRotation();
    }

    private void HandleRotation()
    {
        if (stickInput.magnitude > Constants.INPUT_STICK_DEADZONE_VALUE)
        {
            // Backward input becomes a small forward value, keeping the aim in the front half and
            // the vector non-zero.
            if (stickInput.z < 0) stickInput.z = 0.01f;
            if (stickInput != Vector3.zero)
            {
                Quaternion lookRotation = Quaternion.LookRotation(stickInput, ParentBoat.transform.up);
                float rotationSpeed = CannonRotationSpeed * Time.deltaTime;

                // Aiming slows while charging: after 1 s it turns at a quarter speed, after 2 s at
                // a ninth.
                if (CannonShoot) rotationSpeed /= (chargeTime + 1) * (chargeTime + 1);

                this.transform.localRotation = Quaternion.RotateTowards(this.transform.localRotation, lookRotation, rotationSpeed);
                UIMarker.transform.localRotation = Quaternion.RotateTowards(UIMarker.transform.localRotation, lookRotation * markerRotationOffset, rotationSpeed);
                this.transform.localRotation = Quaternion.Euler(0, this.transform.localRotation.eulerAngles.y, 0);
            }
        }
    }

    public void Fire(float chargeTime)
    {
        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            // Clamps the charge to 1..maxScale, e.g. 0.6 becomes 1, 2.4 stays and 3.5 becomes 3.
            float scale = chargeTime > maxScale ? maxScale : chargeTime < 1 ? 1 : chargeTime;
            float extraOffset = 0.1f;
            // Spawns past the capsule radius plus half the scaled ball width plus 0.1, so bigger
            // balls start farther out.
            var ball = (GameObject)BoltNetwork.Instantiate(BoltPrefabs.Cannonball, this.transform.position + (ParentBoat.GetComponent<CapsuleCollider>().radius + scale * BulletPrefab.transform.lossyScale.x * 0.5f + extraOffset) * this.transform.forward, this.transform.rotation);

            // Mass grows with the cube of the scale, e.g. scale 2 gives eight times the prefab
            // mass.
            float mass = ball.GetComponent<Rigidbody>().mass * scale * scale * scale;
            ball.GetComponent<Rigidbody>().mass = mass;
            CannonBall cannonBall = ball.GetComponent<CannonBall>();

            // Assign the owner boat
            cannonBall.state.boatId = -1;
            cannonBall.ParentBoat = ParentBoat;
            cannonBall.state.boatId = ParentBoat.GetComponent<BoatController>().state.boatId;

            float dampen = 0.02f;
            if (scale >= maxScale)
            {
                cannonBall.Mode = CannonBallMode.MegaPush;
                dampen = 0.06f;
            }
            else if (scale >= medScale)
            {
                cannonBall.Mode = CannonBallMode.NoDespawn;
            }
            else
            {
                cannonBall.Mode = CannonBallMode.Regular;
            }


            ball.transform.localScale *= scale;
            cannonBall.Scale = ball.transform.localScale.x;


            ball.GetComponent<Rigidbody>().AddForce(this.transform.forward * BulletForce * scale);

            // Recoil points opposite the shot and scales with shot strength, boat mass and dampen.
            ParentBoat.GetComponent<Rigidbody>().AddForce(
                this.transform.forward * -1 * BulletForce * scale * ParentBoat.GetComponent<Rigidbody>().mass * dampen
            );

            ResetValues();
        }
    }

    /// <summary>
    /// Zeroing reloadTimer makes the next release shot wait ReloadTime; clearing isNewShot blocks
    /// shots until the trigger is let go.
    /// </summary>
    private void ResetValues()
    {
        cannonCharge = false;
        chargeTime = 0;
        reloadTimer = 0;
        isNewShot = false;
    }
}
