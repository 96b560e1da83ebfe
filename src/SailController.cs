/*
 * Steers and powers one boat from its crew's controller input. ApplyInput only stores the latest
 * sticks, buttons and triggers, and FixedUpdate uses them each physics step to turn the rudder,
 * toggle the sail on a cooldown, spend boost on a dodge and swing the mast. While SailDown is
 * true, FixedUpdate pushes the boat by how well the mast lines up with the wind and applies drag
 * at a point offset by the rudder angle so the boat turns. The server writes rudder and sail
 * angles into the networked BoatController state, and onSailDownChanged reacts to that state by
 * resizing the sail and playing a sound.
 */
using Bolt;
using Steamworks;
using UnityEngine;

public class SailController : MonoBehaviour
{
    public GameObject Sail;
    public GameObject Mast;
    public GameObject Rudder;
    public GameObject UIMarker;
    public bool SailDown { get; set; }
    /// <summary>
    /// Decreases every physics step; a sail toggle is allowed only once it is negative.
    /// </summary>
    public float TimeForNextSailChange { get; set; }
    //Direction of where sail should point to (global rotation - flexible)
    public Direction SailDirection { get; set; }
    public Direction RudderDirection { get; set; }
    /// <summary>
    /// Builds up only while sailing in boost wind and is capped at SHIP_SAIL_MAX_BOOST_AMOUNT; a
    /// dodge needs at least 100 and costs 100.
    /// </summary>
    public float BoostAmount { get; set; }
    //Boat and Wind
    private GameObject Boat;
    private Rigidbody BoatRigidbody;
    private WindHandler WindHandler;
    private BoatController BoatController;
    //RudderHandling
    float oldRudderStick;
    /// <summary>
    /// The stick angles from the previous and current physics steps, used to turn stick rotation
    /// into rudder movement.
    /// </summary>
    float newRudderStick;

    /// <summary>
    /// Latest input values stored by ApplyInput and used on the next FixedUpdate.
    /// </summary>
    private Vector3 rightController;
    private Vector3 leftController;
    private bool buttonEast;
    private bool buttonWest;
    private float rightTrigger;
    private float leftTrigger;


    private void Start()
    {
        // The controller sits on a child of the boat, so the parent supplies the Rigidbody and
        // BoatController.
        Boat = transform.parent.gameObject;
        BoatRigidbody = Boat.GetComponent<Rigidbody>();

        WindHandler = GameObject.Find("Wind").GetComponent<WindHandler>();

        BoatController = transform.parent.GetComponent<BoatController>();

        SailDirection = new Direction(0);
        RudderDirection = new Direction(0);

        SailDown = false;
        // An x scale of 0.2 is the narrow sail; onSailDownChanged switches between 0.2 and the
        // full width of 1.
        Sail.transform.localScale = new Vector3(0.2f, Sail.transform.localScale.y, Sail.transform.localScale.z);
    }

    public void ApplyInput(IPlayerCommandsInput input)
    {
        rightController = input.RightController;
        leftController = input.LeftController;
        buttonEast = input.ButtonEast;
        buttonWest = input.ButtonWest;
        rightTrigger = input.RightTrigger;
        leftTrigger = input.LeftTrigger;
    }

    public void onSailDownChanged()
    {
        if (BoatController.state.SailDown)
        {
            Sail.transform.localScale = new Vector3(0.2f, Sail.transform.localScale.y, Sail.transform.localScale.z);
            // Picks one of three sounds at random, which relies on the AudioSource components on
            // SoundContainer being in the order that ShipSoundEnum.Sound gives.
            int[] indexes = { (int)ShipSoundEnum.Sound.SailDownA, (int)ShipSoundEnum.Sound.SailDownB, (int)ShipSoundEnum.Sound.SailDownB };
            int randomIndex = Random.Range(0, indexes.Length);
            BoatController.SoundContainer.GetComponents<AudioSource>()[indexes[randomIndex]].Play();
        }
        else
        {
            Sail.transform.localScale = new Vector3(1f, Sail.transform.localScale.y, Sail.transform.localScale.z);
            int[] indexes = { (int)ShipSoundEnum.Sound.SailUpA, (int)ShipSoundEnum.Sound.SailUpB, (int)ShipSoundEnum.Sound.SailUpC };
            int randomIndex = Random.Range(0, indexes.Length);
            BoatController.SoundContainer.GetComponents<AudioSource>()[indexes[randomIndex]].Play();
        }
    }


    private void PerformDodge(Vector3 leftController)
    {
        BoostAmount -= 100;
    }




    /// <summary>
    /// The rudder follows how far the right stick has rotated since the last step, not where the
    /// stick points.
    /// </summary>
    private void MoveRudder(Vector3 inputStick)
    {
        oldRudderStick = newRudderStick;

        newRudderStick = Direction.GetDegreesFromVector(inputStick);

        float change = GetInputChange(newRudderStick, oldRudderStick);

        //theshold, atleast bigger than 0 for one frame
        if (change > -Constants.SHIP_SAIL_RUDDER_MAX_JOYSTICK_CHANGE && change < Constants.SHIP_SAIL_RUDDER_MAX_JOYSTICK_CHANGE)
        {
            // A clockwise turn of the stick lowers the rudder angle, which stays within plus or
            // minus SHIP_SAIL_RUDDER_MAX_ANGLE; jumps of SHIP_SAIL_RUDDER_MAX_JOYSTICK_CHANGE or
            // more in a single step are ignored.
            RudderDirection.AngleDegrees = Mathf.Clamp(RudderDirection.AngleDegrees -= (change / Constants.SHIP_SAIL_RUDDER_INPUT_DIVISOR), -Constants.SHIP_SAIL_RUDDER_MAX_ANGLE, Constants.SHIP_SAIL_RUDDER_MAX_ANGLE);

            //Server sends rudder angle to state for client synchronisation

            if (NetworkManager.Instance.IsServer())
            {
                BoatController.state.RudderAngle = RudderDirection.AngleDegrees;
            }
        }

        //Set rotation - rotation around y axis, for turning left and right
        Rudder.transform.localRotation = Quaternion.Euler(0, RudderDirection.AngleDegrees, 0);
        // The UI marker copies the rudder angle, tipped 90 degrees to lie flat and flipped 180
        // degrees.
        UIMarker.transform.localRotation = Quaternion.Euler(90, RudderDirection.AngleDegrees, 180);
    }


    private void MoveSailMast(float rightInput, float leftInput)
    {
        float XAngleValue = 0;

        // Each trigger pressed beyond 0.1 moves the mast by one degree per physics step; pressing
        // both cancels out.
        if (rightInput > 0.1f)
        {
            XAngleValue += 1;
        }
        if (leftInput > 0.1f)
        {
            XAngleValue -= 1;
        }


        if (XAngleValue != 0)
        {
            //change angle
            SailDirection.AngleDegrees = Mathf.Clamp((SailDirection.AngleDegrees += XAngleValue), -Constants.SHIP_SAIL_MAX_ANGLE, Constants.SHIP_SAIL_MAX_ANGLE);

            //Server sends mast angle to state for client synchronisation
            if (NetworkManager.Instance.IsServer())
            {
                BoatController.state.SailAngle = SailDirection.AngleDegrees;
            }

            //new rotation of mast - (vertical rotation - in reality: "forward-backward")
            Mast.transform.localRotation = Quaternion.Euler(0, 90 + SailDirection.AngleDegrees, 0);
        }
    }

    public void SwitchSailState()
    {
        //Toggle Sail up and down
        if (TimeForNextSailChange < 0)
        {
            // The networked state receives the local flag's current value, and the local flag is
            // inverted afterwards.
            if (SailDown)
            {
                BoatController.state.SailDown = true;
            }
            else
            {
                BoatController.state.SailDown = false;
            }
            // Resetting the timer stops a held button from toggling the sail on every physics
            // step.
            TimeForNextSailChange = Constants.SHIP_SAIL_TIME_FOR_NEXT_SAIL_SWITCH;
            SailDown = !SailDown;
        }
    }

    public void Update()
    {
        // The marker is shown only when the local player sits in seat 4.
        UIMarker.SetActive(GameManager.Instance.LocalPlayer && GameManager.Instance.LocalPlayer.state.position == 4);
    }

    public void FixedUpdate()
    {
        MoveRudder(rightController);

        if (buttonEast)
        {
            SwitchSailState();
        }

        if (buttonWest)
        {
            if (BoostAmount >= 100)
            {
                PerformDodge(leftController);
            }
        }

        MoveSailMast(rightTrigger, leftTrigger);

        // The sail cooldown is updated after input is handled, so a toggle this step uses last
        // step's timer.
        TimeForNextSailChange -= Time.fixedDeltaTime;


        //if sail down
        if (SailDown)
        {
            //Wind Direction
            Direction windDirection = WindHandler.Direction;

            //Wind Strength
            float windSpeed = WindHandler.Strength;

            //Alignment = Dot Product of WindDirection / Given Direction
            float alignment = Vector3.Dot(windDirection.NormalVector, Direction.GetVectorFromDegrees(Mast.transform.rotation.eulerAngles.y - 90)) + Constants.SHIP_SAIL_TACKING_VALUE;

            if (alignment > 0)
            {
                // Any positive alignment is raised by 1, so the push factor is always above 1; an
                // alignment of 0.5 becomes a factor of 1.5.
                alignment += 1;

                BoatRigidbody.AddForce(transform.forward * alignment * windSpeed * Constants.SHIP_SAIL_WIND_APPLIANCE_FACTOR * Time.fixedDeltaTime);

                // The drag grows with the square of speed because the velocity is multiplied by
                // its own magnitude.
                var drag = BoatRigidbody.velocity * BoatRigidbody.velocity.magnitude * Constants.SHIP_SAIL_RUDDER_FRICTION * Time.deltaTime;
                // Applying the drag at a point shifted sideways by the rudder angle creates a
                // turning torque; with the rudder at 0 the drag passes through the boat's centre.
                BoatRigidbody.AddForceAtPosition(-drag, Boat.transform.position - Boat.transform.right * RudderDirection.AngleDegrees * Constants.SHIP_SAIL_RUDDER_SPIN_APPLIANCE_FACTOR);

                if (WindHandler.IsBoostWind)
                {
                    BoostAmount = Mathf.Clamp(BoostAmount + alignment / Constants.SHIP_SAIL_BOOST_INPUT_DIVISOR, 0, Constants.SHIP_SAIL_MAX_BOOST_AMOUNT);
                }
            }


        }
    }

    /// <summary>
    /// Wraps the difference into the range -180 to 180, so moving from 350 to 10 degrees counts as
    /// +20, not -340.
    /// </summary>
    private float GetInputChange(float newStickPosition, float oldStickPosition)
    {
        float change = newStickPosition - oldStickPosition;
        if (change < -180)
        {
            change += 360;
        }
        else if (change > 180)
        {
            change -= 360;
        }
        return change;
    }
}
