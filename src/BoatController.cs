/*
 * Ties a networked boat to its station controllers and keeps clients in step with the server.
 * Player input arrives through ApplyInput together with the station being played, and it is routed
 * to that station's controllers. On the server, the resulting paddle, cannon and harpoon
 * transforms are then written into the replicated state. On clients, state callbacks store those
 * values and Update eases the local meshes toward them, skipping the station the local input last
 * drove so it isn't pulled back. The same class also sets skins by boat id, attaches and detaches
 * the harpoon, handles a boat that sinks too low, and resolves ramming between boats.
 */
using Bolt;
using UdpKit;
using UnityEngine;

public class BoatController : EntityBehaviour<IBoat>
{
    public PaddleController paddleController;
    public CannonController frontCannon;
    public CannonVolleyController volleyCannons;
    public HarpoonController harpune;
    public SailController sail;
    public ShieldController shield;
    public AnchorController anchor;
    public MessageController message;

    public GameObject SoundContainer;
    public MeshRenderer ShipMesh; 

    /// <summary>
    /// Station from the most recent ApplyInput call; callbacks and Update use it to leave that
    /// station's parts to local input.
    /// </summary>
    private BoatPositionEnum lastPosition;

    /// <summary>
    /// Targets that Update lerps toward on clients; Attached starts them at identity or zero.
    /// </summary>
    private Quaternion lastLeftPaddlePosition;
    private Quaternion lastRightPaddlePosition;

    private Quaternion lastFrontCannonPosition;

    private Vector3 lastHarpunePosition;
    private Quaternion lastHarpuneRotation;

    public override void Attached()
    {
        // Positions
        state.SetTransforms(state.Transform, transform);
        state.SetTransforms(state.ShieldTransform, shield.transform);

        // Callbacks
        state.AddCallback("CannonFrontRotation", OnFrontCannonRotationChanged);

        state.AddCallback("PaddleLeftRotation", OnPaddleLeftRotationChanged);
        state.AddCallback("PaddleRightRotation", OnPaddleRightRotationChanged);
        
        state.AddCallback("HarpuneAttached", OnHarpuneAttachedChanged);
        state.AddCallback("HarpunePosition", OnHarpunePositionChanged);
        state.AddCallback("HarpuneRotation", OnHarpuneRotationChanged);

        state.AddCallback("ShieldActive", shield.OnShieldActiveChanged);

        state.AddCallback("IsAnchored", OnIsAnchoredChanged);

        state.AddCallback("RudderAngle", OnRudderAngleChanged);
        state.AddCallback("SailAngle", OnSailAngleChanged);
        state.AddCallback("SailDown", sail.onSailDownChanged);

        state.AddCallback("boatId", OnBoatIdChanged);

        // Only the server seeds state; the harpoon starts attached and the sail furled so clients
        // begin in the docked pose.
        if (NetworkManager.Instance.IsServer())
        {
            state.HarpuneAttached = true;
            state.SailDown = true;
        }

        lastLeftPaddlePosition = Quaternion.identity;
        lastRightPaddlePosition = Quaternion.identity;
        lastFrontCannonPosition = Quaternion.identity;

        lastHarpunePosition = Vector3.zero;
        lastHarpuneRotation = Quaternion.identity;

        // Activate the boat adequate to its boatId
        SetBoatSkin();
    }

    //When the BoatId is detected as changed, re-set the Boat's skin
    private void OnBoatIdChanged()
    {
        SetBoatSkin();

    }

    //Sets the proper skin according to the boatId.id
    //This enables custom colors and textures per boat
    private void SetBoatSkin()
    {
        //Declaration of variables
        Skins boatSkins = GetComponent<Skins>();

        MeshRenderer sailMesh = sail.Sail.GetComponent<MeshRenderer>();
        // The flag is taken as the first child of the sail's parent.
        MeshRenderer flagMesh = sail.Sail.transform.parent.GetChild(0).GetComponent<MeshRenderer>();
        MeshRenderer boatBodyMesh = ShipMesh.GetComponent<MeshRenderer>();
       
        //Ensures that if there are more boats than skins, the ids will still be within range
        int sailTexIndex = state.boatId % boatSkins.sailTextures.Length;
        int flagColorIndex = state.boatId % boatSkins.flagColors.Length;
        int shipTexIndex = state.boatId % boatSkins.shipTextures.Length;

        //Assigns the skin to the diffrent meshes
        sailMesh.material.SetTexture("_BaseMap", boatSkins.sailTextures[sailTexIndex]);
        flagMesh.material.SetColor("_BaseColor", boatSkins.flagColors[flagColorIndex]);
        boatBodyMesh.material.SetTexture("_BaseMap", boatSkins.shipTextures[shipTexIndex]);

    }

    private void OnSailAngleChanged()
    {
        // for now here since there aren't server controlled components for rudder 
        // and the actual display update for the sail angle is ignored
        if (!NetworkManager.Instance.IsServer() && lastPosition != BoatPositionEnum.Sail)
        {
            // The mast is offset 90 degrees from the replicated angle and is set directly, with no
            // smoothing.
            sail.Mast.transform.localRotation = Quaternion.Euler(0, 90 + state.SailAngle, 0);
        }
    }

    private void OnRudderAngleChanged()
    {
        // for now here since there aren't server controlled components for rudder 
        // and the actual display update for the rudder angle is ignored
        if (!NetworkManager.Instance.IsServer() && lastPosition != BoatPositionEnum.Sail)
        {
            sail.Rudder.transform.localRotation = Quaternion.Euler(0, state.RudderAngle, 0);
        }
    }

    private void OnPaddleLeftRotationChanged()
    {
        // Clients only store the target here and Update does the easing; the check skips it while
        // this client's input drives the paddles.
        if (!NetworkManager.Instance.IsServer() && lastPosition != BoatPositionEnum.Paddle)
        {
            lastLeftPaddlePosition = state.PaddleLeftRotation;
        }
    }

    private void OnPaddleRightRotationChanged()
    {
        if (!NetworkManager.Instance.IsServer() && lastPosition != BoatPositionEnum.Paddle)
        {
            lastRightPaddlePosition = state.PaddleRightRotation;
        }
    }

    private void OnFrontCannonRotationChanged()
    {
        if(!NetworkManager.Instance.IsServer() && lastPosition != BoatPositionEnum.Cannon)
        {
            lastFrontCannonPosition = state.CannonFrontRotation;
        }
    }

    private void OnHarpuneRotationChanged()
    {
        // Harpoon values are stored whatever the station is; Update picks which one to use from
        // HarpuneAttached.
        if(!NetworkManager.Instance.IsServer())
        {
            lastHarpuneRotation = state.HarpuneRotation;
        }
    }

    private void OnHarpunePositionChanged()
    {
        if(!NetworkManager.Instance.IsServer())
        {
            lastHarpunePosition = state.HarpunePosition;
        }
    }

    private void OnHarpuneAttachedChanged()
    {
        if(!NetworkManager.Instance.IsServer())
        {
            if (state.HarpuneAttached)
            {
                // Reattaching parents the harpoon back under its mount, resets its local pose and
                // clears its velocity.
                harpune.Harpoon.transform.parent = harpune.transform;
                harpune.Harpoon.transform.localPosition = new Vector3(0, 0, -0.044f);
                harpune.Harpoon.transform.localEulerAngles = Vector3.zero;
                harpune.Harpoon.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            else
            {
                // Detaching unparents the harpoon so its replicated world position can move it
                // freely.
                harpune.Harpoon.transform.parent = null;
            }
        }

        // The shot sound plays on the server and on clients alike, outside the client-only block.
        if (!state.HarpuneAttached) {
            int[] availableSounds = { (int)ShipSoundEnum.Sound.HarpoonShootA, (int)ShipSoundEnum.Sound.HarpoonShootB };
            // Integer Random.Range excludes the upper bound, so this picks index 0 or 1.
            int rand = Random.Range(0, availableSounds.Length);
            SoundContainer.GetComponents<AudioSource>()[availableSounds[rand]].Play();
        }
    }

    private void OnIsAnchoredChanged()
    {
        // On the server the anchor sets its own flag, so only clients copy it from state.
        if (!NetworkManager.Instance.IsServer())
        {
            anchor.IsAnchored = state.IsAnchored;
        }
    }

    private void Update()
    {
        if (!NetworkManager.Instance.IsServer())
        {
            if (lastPosition != BoatPositionEnum.Paddle)
            {
                // A factor of deltaTime * 20 closes about a third of the remaining gap per frame
                // at 60 frames per second, so the parts settle quickly without snapping.
                paddleController.RightPaddles.transform.localRotation = Quaternion.Lerp(paddleController.RightPaddles.transform.localRotation, lastRightPaddlePosition, Time.deltaTime * 20f);
                paddleController.LeftPaddles.transform.localRotation = Quaternion.Lerp(paddleController.LeftPaddles.transform.localRotation, lastLeftPaddlePosition, Time.deltaTime * 20f);
            }

            if (lastPosition != BoatPositionEnum.Cannon)
            {
                frontCannon.transform.localRotation = Quaternion.Lerp(frontCannon.transform.localRotation, lastFrontCannonPosition, Time.deltaTime * 20f);
            }

            if (state.HarpuneAttached && lastPosition != BoatPositionEnum.Harpoon)
            {
                // While attached, the harpoon is pinned to its mount offset every frame and only
                // the mount's rotation is eased.
                harpune.Harpoon.transform.localPosition = new Vector3(0, 0, -0.044f);

                harpune.transform.localRotation = Quaternion.Lerp(harpune.transform.localRotation, lastHarpuneRotation, Time.deltaTime * 20f);
            }

            if(!state.HarpuneAttached)
            {
                // Once fired, the harpoon's world position is eased toward the server's value
                // instead.
                harpune.Harpoon.transform.position = Vector3.Lerp(harpune.Harpoon.transform.position, lastHarpunePosition, Time.deltaTime * 20f);
            }
        }
    }

    public override void SimulateOwner()
    {
        // Below a height of -5 the boat is treated as lost.
        if (transform.position.y < -5)
        {
            if (GameManager.Instance.IsWarmUpPhase) 
            {
                int offset = 10;
                // Integer Random.Range gives x and z from -10 to 9, at a height of 0.8.
                transform.position = new Vector3(Random.Range(-offset, offset), 0.8f, Random.Range(-offset, offset));
            }
            else
            {
                // Outside warm-up, the boat is removed from the game manager and its network
                // entity is destroyed.
                GameManager.Instance.RemoveBoat(state.boatId);
                BoltNetwork.Destroy(gameObject);
            }
        }
    }

    public override void Detached()
    {
        if (GameManager.Instance)
        {
            PlayerController player = GameManager.Instance.LocalPlayer;
            // When the local player's own boat goes away, the number of objects tagged Boat is
            // stored as placing and the player switches to spectating.
            if (player && player.state.boat == state.boatId)
            {
                GameManager.Instance.placing = GameObject.FindGameObjectsWithTag("Boat").Length;
                player.SpectateMode = true;
            }
        }
    }

    public void ApplyInput(IPlayerCommandsInput input, int position, bool isController)
    {
        // Stored first so the callbacks and Update skip this station from now on.
        lastPosition = (BoatPositionEnum) position;

        // Messages are handled at every station.
        message.ApplyInput(input);

        switch (lastPosition)
        {
            case BoatPositionEnum.Paddle:
                paddleController.ApplyInput(input);

                // Only the server writes the results into the replicated state; clients receive
                // them through the callbacks above.
                if (NetworkManager.Instance.IsServer())
                {
                    state.PaddleLeftRotation = paddleController.LeftPaddles.transform.localRotation;
                    state.PaddleRightRotation = paddleController.RightPaddles.transform.localRotation;
                }
                break;

            case BoatPositionEnum.Cannon:
                volleyCannons.ApplyInput(input, isController);
                frontCannon.ApplyInput(input, isController);
                shield.ApplyInput(input);

                if (NetworkManager.Instance.IsServer())
                {
                    state.CannonFrontRotation = frontCannon.transform.localRotation;
                }
                break;

            case BoatPositionEnum.Harpoon:
                harpune.ApplyInput(input, isController);

                if (NetworkManager.Instance.IsServer())
                {
                    // Only one of the two harpoon values is sent: the mount rotation while
                    // attached, the world position once fired.
                    if (state.HarpuneAttached)
                    {
                        state.HarpuneRotation = harpune.transform.localRotation;
                    }
                    else {
                        state.HarpunePosition = harpune.Harpoon.transform.position;
                    }

                }
                break;

            // The sail station writes no transforms here and also carries the anchor controls.
            case BoatPositionEnum.Sail:
                sail.ApplyInput(input);
                anchor.ApplyInput(input);
                break;

        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Boat")
        {
            Rigidbody hitBoat = collision.gameObject.GetComponent<Rigidbody>();
            Rigidbody selfBoat = this.GetComponent<Rigidbody>();
            float hitBoatVelocity = hitBoat.velocity.magnitude;
            float selfBoatVelocity = selfBoat.velocity.magnitude;
            

            // Both boats receive this event. Only a boat moving faster than 3 and faster than the
            // other pushes, and equal speeds push neither.
            if(selfBoatVelocity > 3.0f && selfBoatVelocity > hitBoatVelocity)
            {
                // The push grows with speed above 2; for example, a boat at 5 applies 50000000 * 3
                // = 150000000 along its direction of travel.
                hitBoat.AddForce(selfBoat.velocity.normalized * 50000000 * (selfBoatVelocity - 2f));
            }
        }
    }
}
