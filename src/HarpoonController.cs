/*
 * Aims, throws and retracts the boat's harpoon. ApplyInput reads the left stick and triggers; a
 * press arms the trigger and its release calls ShootHarpune or PullHarpune by HarpuneOut, so each
 * press and release toggles the harpoon. FixedUpdate turns toward the stick. While a held trigger
 * has the harpoon attached, it raises harpuneForce, which also stretches the marker. Physics and
 * HarpuneAttached change only on the server; HarpuneOut changes on every peer.
 */
using UnityEngine;
using UnityEngine.UI;

public class HarpoonController : MonoBehaviour
{
    public GameObject Harpoon;

    public BoatController BoatController;

    public bool HarpuneOut { get; set; }

    public float RotateSpeed = 10;
    /// <summary>
    /// True while the trigger is up, so each press and each release is handled once.
    /// </summary>
    private bool triggerReset = true;

    public GameObject HarpuneMarker;

    private Rigidbody harpoonRigidbody;
    private Vector3 startPosition;

    private ConstantForce constantForce;

    private float harpuneForce = 1;

    private Vector3 leftController = Vector3.zero;

    // Use this for initialization
    void Start()
    {

        harpoonRigidbody = Harpoon.GetComponent<Rigidbody>();
        startPosition = Harpoon.transform.localPosition;
        constantForce = Harpoon.GetComponent<ConstantForce>();
    }

    public void ApplyInput(IPlayerCommandsInput input, bool isController)
    {
        this.leftController = input.LeftController;

        bool throwInput = (input.RightTrigger > Constants.INPUT_TRIGGER_FULL_PRESS_VALUE || input.LeftTrigger > Constants.INPUT_TRIGGER_FULL_PRESS_VALUE);

        if (triggerReset && throwInput)
        {
            triggerReset = false;

            // Throw power restarts at 1 only when the harpoon is in.
            if (!HarpuneOut)
                harpuneForce = 1f;
        }

        if (!triggerReset && !throwInput) //When the player releases the trigger
        {
            if (HarpuneOut)
            {
                PullHarpune();
            }
            else
            {
                ShootHarpune();
            }

            triggerReset = true;
        }
        if (isController)
            HarpuneMarker.SetActive(throwInput && BoatController.state.HarpuneAttached);
    }

    public void FixedUpdate()
    {
        RotateHarpune(leftController);

		// Power rises one unit per second of holding, e.g. 1.5 s gives 2.5.
		if (!triggerReset && BoatController.state.HarpuneAttached)
		{
		    harpuneForce += Time.fixedDeltaTime;
		}

        HarpuneMarker.transform.localScale = new Vector3(HarpuneMarker.transform.localScale.x, harpuneForce * 0.35f, HarpuneMarker.transform.localScale.z);
    }

    private void RotateHarpune(Vector3 leftController)
    {
        if (leftController.magnitude > Constants.INPUT_STICK_DEADZONE_VALUE)
        {
            // Unsigned angle of the stick from straight up, negated when it points left, e.g. (-1,
            // 0) gives -90.
            float angle = Vector3.Angle(new Vector2(0, 1), new Vector2(leftController.x, leftController.y));
            if (leftController.x < 0)
                angle *= -1;

            Quaternion rotation = Quaternion.Euler(new Vector3(0, angle, 0)) * BoatController.transform.rotation;
            // Turns at most 150 degrees per second toward the stick direction, taken relative to
            // the boat.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.fixedDeltaTime * 150f);

            rotation = rotation * Quaternion.Euler(new Vector3(90, 0, 0));
            HarpuneMarker.transform.rotation = Quaternion.RotateTowards(HarpuneMarker.transform.rotation, rotation, Time.fixedDeltaTime * 150f);
        }
    }

    public void ShootHarpune()
    {
        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            BoatController.state.HarpuneAttached = false;
            Harpoon.transform.parent = null;
            harpoonRigidbody.isKinematic = false;
            // Impulse caps power at 3, e.g. power 2 gives 1200 along the harpoon's forward.
            harpoonRigidbody.AddForce(Harpoon.transform.forward * 600 * (harpuneForce > 3 ? 3 : harpuneForce)); 
            float forceFactor = harpuneForce * 2.7f;
            // Constant force along the harpoon's local y is 2.7 times power, capped at 9, which
            // power reaches near 3.33.
            constantForce.relativeForce = new Vector3(0, forceFactor > 9 ? 9 : forceFactor, 0);
        }
        HarpuneOut = true;
    }

    public void PullHarpune()
    {
        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            BoatController.state.HarpuneAttached = true;
            // Re-parents the harpoon and restores the local position captured in Start.
            Harpoon.transform.parent = transform;
            harpoonRigidbody.isKinematic = true;
            Harpoon.transform.localRotation = Quaternion.identity;
            Harpoon.transform.localPosition = startPosition;
        }
        HarpuneOut = false;
    }
}
