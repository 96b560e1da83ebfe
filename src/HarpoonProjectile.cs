/*
 * Acts on the thrown harpoon head. A hit on an Environment object drags its own boat toward the
 * hit point. A hit on another boat or a Floatable swaps the two objects' places. OnTriggerEnter
 * freezes the head on the server, plays both sounds and sets the pull or swap state. Update, on
 * the server only, moves the objects each frame until close. It then restores solid colliders,
 * levels them to yaw at a fixed height and calls PullHarpune.
 */
using UnityEngine;

public class HarpoonProjectile : MonoBehaviour {

    public GameObject Boat;

    public float PullSpeed = 5f;
    bool pullBoat = false;

    Rigidbody rigidBody;

    HarpoonController harpuneController;

    bool switchBoat = false;
    Collider otherSwitchCollider;
    /// <summary>
    /// Captured at the hit; each object heads for the other's start.
    /// </summary>
    Vector3 otherStartPosition;
    Vector3 thisStartPosition;

    private AudioSource hitSound;
    private AudioSource swapSound;

    // Use this for initialization
    void Start () {
        rigidBody = GetComponent<Rigidbody>();
        // Read in Start while the head is still parented under the harpoon controller.
        harpuneController = transform.parent.GetComponent<HarpoonController>();
		// Needs at least two AudioSources: the first is the hit sound, the second the swap sound.
		hitSound = GetComponents<AudioSource>()[0];
		swapSound = GetComponents<AudioSource>()[1];
    }

    private void Update()
    {
        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            //Changing the boats
            if (pullBoat)
            {
                // Moves the boat straight toward the head at PullSpeed units per second, apart
                // from physics forces.
                Boat.transform.position += Vector3.Normalize(transform.position - Boat.transform.position) * Time.deltaTime * PullSpeed;
                if (Vector3.Distance(Boat.transform.position, transform.position) < 3)
                {
                    harpuneController.PullHarpune();
                    pullBoat = false;
                    Boat.transform.localPosition = new Vector3(Boat.transform.position.x, 0.6479483f, Boat.transform.position.z);
                    Boat.transform.localEulerAngles = new Vector3(0, Boat.transform.localEulerAngles.y, 0);
                }
            }

            //Switching boats
            if (switchBoat)
            {
                Vector3 boatChange = Vector3.Normalize(otherStartPosition - Boat.transform.position) * Time.deltaTime * PullSpeed;
                Vector3 otherChange = Vector3.Normalize(thisStartPosition - otherSwitchCollider.transform.position) * Time.deltaTime * PullSpeed;
                Boat.transform.position += boatChange;
                otherSwitchCollider.transform.position += otherChange;
                // Only the own boat's distance ends the swap; the other object stops wherever it
                // is then.
                if (Vector3.Distance(Boat.transform.position, otherStartPosition) < 1)
                {
                    switchBoat = false;
                    // Both colliders were made triggers at the hit so the objects could pass
                    // through each other.
                    Boat.GetComponent<Collider>().isTrigger = false;
                    otherSwitchCollider.isTrigger = false;
                    harpuneController.PullHarpune();
                    Boat.transform.localEulerAngles = new Vector3(0, Boat.transform.localEulerAngles.y, 0);
                    otherSwitchCollider.transform.localEulerAngles = new Vector3(0, otherSwitchCollider.transform.localEulerAngles.y, 0);
                    Boat.transform.localPosition = new Vector3(Boat.transform.position.x, 0.6479483f, Boat.transform.position.z);
                    otherSwitchCollider.transform.localPosition = new Vector3(otherSwitchCollider.transform.position.x, 0.6479483f, otherSwitchCollider.transform.position.z);
                }
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (harpuneController && harpuneController.HarpuneOut)
        {
            // && binds before ||, so only the Boat tag excludes the harpoon's own boat.
            if (collider.CompareTag("Environment") ||
               collider.CompareTag("Floatable") ||
               collider.CompareTag("Boat") && collider.gameObject != Boat)
            {
                if(transform.position.y > -0.082f)
                {
                    if(Singleton<NetworkManager>.Instance.IsServer())
                    {
                        // Stops the head at the hit point so the pull has a fixed target.
                        rigidBody.isKinematic = true;
                        rigidBody.velocity = Vector3.zero;
                        GetComponent<Collider>().isTrigger = true;
                    }

                    if (collider.CompareTag("Environment"))
                    {
                        hitSound.Play();
                        swapSound.Play();
                        pullBoat = true;
                        return;
                    }
                    else if (collider.CompareTag("Boat") || collider.CompareTag("Floatable"))
                    {
                        hitSound.Play();
                        swapSound.Play();
                        // Clients only play the sounds; swap state is set on the server.
                        if (Singleton<NetworkManager>.Instance.IsServer())
                        {
                            switchBoat = true;
                            otherSwitchCollider = collider.GetComponent<Collider>();
                            otherStartPosition = otherSwitchCollider.transform.position;
                            thisStartPosition = Boat.transform.position;
                            Boat.GetComponent<Collider>().isTrigger = true;
                            otherSwitchCollider.isTrigger = true;
                        }
                    }
                }
            }
        }
    }
}
