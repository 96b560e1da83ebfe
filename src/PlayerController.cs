/*
 * Human player entity: it binds to its boat by the replicated boat id, flies a free camera while
 * spectating, and turns local input into Bolt commands. Each controller tick sends either a
 * seat-switch request, while the right shoulder is held, or the full button, trigger and stick
 * state. ExecuteCommand applies each command to the bound boat and, on the server's first
 * execution, passes a switch request to the boat's BoatPositionManager.
 */
using Bolt;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : Bolt.EntityBehaviour<IPlayer>
{
    public bool SpectateMode { get; set; } = false;
    public BoatController BoatController { get; set; } = null;
    private Camera camera;
    private InputManager inputManager;
    private PositionUI positionUI;
    // The seat last requested in the current press, 0 when none.
    private int sentPosition;
    public bool SpectateOnly { get; set; } = false;
    public override void Attached()
    {
        
        // The server sets boat 0, seat 0 here and registers the join message; when a name arrives
        // the callback shows it.
        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            // The name comes after the attach: the host's own right away, a joiner's with its
            // SendUserData.
            state.AddCallback("username", () => MessageSystem.DisplayPlayerJoinedMessage(state.username));
            state.position = 0;
            state.boat = 0;
        }
        AssignBoatToPlayer();
        // A change of the replicated boat id rebinds the boat, and Update retries each frame while
        // none is bound.
        state.AddCallback("boat", AssignBoatToPlayer);

        // These scene objects are looked up by name, so Attached expects a Main Camera and a
        // Canvas with PositionUI in the scene.
        camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        positionUI = GameObject.Find("Canvas").GetComponent<PositionUI>();
        inputManager = GetComponent<InputManager>();

    }

    public override void ControlGained()
    {
        // Only the peer that controls this entity makes it the local player and the camera target.
        GameManager.Instance.LocalPlayer = this;
        // Changes his own camera data
        camera.GetComponent<SmoothCamera>().Target = this;
    }
    
    private void AssignBoatToPlayer()
    {
        // When no boat is found the field stays empty and spectate mode is left unchanged.
        this.BoatController = GameManager.Instance.GetBoatById(state.boat);
        if (BoatController)
        {
            SpectateMode = false;
        }
    }

    void Update()
    {
        if (!BoatController)
        {
            AssignBoatToPlayer();
        }

        if (SpectateMode && camera)
        {
            Vector3 cameraPosition = camera.transform.position;
            // The left stick pans over x and z and the right stick's y changes height, each scaled
            // by frame time and the spectate speed.
            cameraPosition += Vector3.right * inputManager.LeftJoystick.x * Time.deltaTime * Constants.CAMERA_SPECTATE_MOVE_SPEED;
            cameraPosition += Vector3.forward * inputManager.LeftJoystick.y * Time.deltaTime * Constants.CAMERA_SPECTATE_MOVE_SPEED;
            cameraPosition += Vector3.up * inputManager.RightJoystick.y * Time.deltaTime * Constants.CAMERA_SPECTATE_MOVE_SPEED;
            // The camera stays within -120 to 120 on x and z and 4 to 120 in height, with its
            // pitch fixed at about 53 degrees looking down.
            cameraPosition.x = cameraPosition.x < -120f ? -120f : cameraPosition.x;
            cameraPosition.x = cameraPosition.x > 120f ? 120f : cameraPosition.x;
            cameraPosition.z = cameraPosition.z < -120f ? -120f : cameraPosition.z;
            cameraPosition.z = cameraPosition.z > 120f ? 120f : cameraPosition.z;
            cameraPosition.y = cameraPosition.y > 120f ? 120f : cameraPosition.y;
            cameraPosition.y = cameraPosition.y < 4f ? 4f : cameraPosition.y;
            camera.transform.position = cameraPosition;
            camera.transform.eulerAngles = new Vector3(53.352f, 0, 0);
        }

    }

    public override void SimulateController()
    {
        // Spectators and unfocused windows queue no command, so their boat gets no input from them
        // that tick.
        if (SpectateMode || !Application.isFocused)
        {
            return;
        }

        // Position switch order enter
        if (inputManager.buttonRightShoulder)
        {
            // With several buttons held the last true check wins, so the D-pad beats the face
            // buttons and West beats the others in each group.
            int nextPosition = 0;

            // Face buttons
            if (inputManager.ButtonNorth) nextPosition = (int)BoatPositionEnum.Cannon_Left;
            if (inputManager.ButtonEast)  nextPosition = (int)BoatPositionEnum.Cannon_Right;
            if (inputManager.ButtonSouth) nextPosition = (int)BoatPositionEnum.Paddles_Left;
            if (inputManager.ButtonWest)  nextPosition = (int)BoatPositionEnum.Paddles_Right;

            // Cross buttons
            if (inputManager.CrossNorth)  nextPosition = (int)BoatPositionEnum.Captain;
            if (inputManager.CrossEast)   nextPosition = (int)BoatPositionEnum.Hook;
            if (inputManager.CrossSouth)  nextPosition = (int)BoatPositionEnum.AnchorDrop;
            if (inputManager.CrossWest)   nextPosition = (int)BoatPositionEnum.Sail;

            // Update Position UI
            positionUI.UpdateSwitchPositionsUI(state.position, GameManager.Instance.GetPlayersByBoatId(state.boat));

            // A value of 0 means no request; a held press is sent once, as the same wish again
            // cancels it.
            if (nextPosition != 0 && nextPosition != sentPosition)
            {
                IPlayerCommandsInput input = PlayerCommands.Create();
                input.PositionSwitch = nextPosition;
                entity.QueueInput(input);
            }
            // Storing 0 when no button is held lets releasing and pressing again resend the same
            // request.
            sentPosition = nextPosition;
        }
        // Control boat normally
        else
        {
            IPlayerCommandsInput input = PlayerCommands.Create();
            input.ButtonNorth = inputManager.ButtonNorth;
            input.ButtonSouth = inputManager.ButtonSouth;
            input.ButtonWest = inputManager.ButtonWest;
            input.ButtonEast = inputManager.ButtonEast;
            input.DPadUp = inputManager.CrossNorth;
            input.DPadRight = inputManager.CrossEast;
            input.DPadDown = inputManager.CrossSouth;
            input.DPadLeft = inputManager.CrossWest;
            input.LeftTrigger = inputManager.LeftTrigger;
            input.RightTrigger = inputManager.RightTrigger;
            input.LeftController = inputManager.LeftJoystick;
            input.RightController = inputManager.RightJoystick;
            entity.QueueInput(input);
            // Leaving switch mode clears the stored request, so the next switch press is sent
            // again.
            sentPosition = 0;
        }


    }

    public override void ExecuteCommand(Bolt.Command command, bool resetState)
    {
        PlayerCommands cmd = (PlayerCommands)command;
        if (resetState == false)
        {
            if (BoatController)
            {
                // Every non-reset execution reaches the boat, with the seat number and whether
                // this peer controls the entity.
                BoatController.ApplyInput(cmd.Input, state.position, entity.HasControl);
            }

            // Only the server's first execution asks for a seat, so re-runs of a command never
            // repeat the request, and a bound boat is required.
            if (cmd.IsFirstExecution && Singleton<NetworkManager>.Instance.IsServer() && cmd.Input.PositionSwitch != 0 && BoatController)
            {
                BoatController.GetComponent<BoatPositionManager>().PlayerWishesForPosition(this, (BoatPositionEnum)cmd.Input.PositionSwitch);
            }
        }
    }
}
