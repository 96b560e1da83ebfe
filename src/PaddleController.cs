/*
 * Turns stick sweeps and trigger dips into paddle strokes. GetControllerInputs turns each stick
 * outside the deadzone into an angle folded and clamped to 45..135, and each trigger into an
 * underwater flag. On the server, ApplyInput then applies speed-squared drag and a push
 * proportional to the swept angle for each submerged side. Both forces act offset toward that
 * side, so one side alone also turns the boat. Last, the paddle models on every peer are dipped
 * around z and swept around y.
 */
using System;
using UnityEngine;

/// <summary>
/// The sign mirrors rotations between sides: left positive, right negative.
/// </summary>
enum PaddleSide
{
    Left = 1,
    Right = -1
}

public class PaddleController : MonoBehaviour
{
    //Paddles
    private AudioSource leftAudioSource;
    private AudioSource rightAudioSource;
    public GameObject LeftPaddles;
    public GameObject RightPaddles;

    public GameObject Boat { get; set; }
    public Rigidbody BoatRigidBody { get; set; }

    public Direction LeftPaddlesDirection { get; set; }
    public Direction RightPaddlesDirection { get; set; }

    public bool IsLeftUnderwater { get; set; }
    public bool IsRightUnderwater { get; set; }

	private bool leftReset;
	private bool rightReset;

    // Start is called before the first frame update
    void Start()
    {
        LeftPaddlesDirection = new Direction(0);
        RightPaddlesDirection = new Direction(0);

        Boat = transform.parent.gameObject;
        BoatRigidBody = Boat.GetComponent<Rigidbody>();
        leftAudioSource = LeftPaddles.GetComponent<AudioSource>();
        rightAudioSource = RightPaddles.GetComponent<AudioSource>();
    }

    public void ApplyInput(IPlayerCommandsInput input)
    {
        // Read before GetControllerInputs, which assigns new Directions only for sticks outside
        // the deadzone; a centred stick leaves the angle and gives no thrust.
        Direction lastLeftPaddlesDirection = LeftPaddlesDirection;
        Direction lastRightPaddlesDirection = RightPaddlesDirection;
        GetControllerInputs(input);

        if (Singleton<NetworkManager>.Instance.IsServer())
        {
            // Calculate paddle forces away from paddles to reduce wobbling
            float forceXOffset = 0.4f;
            if (IsLeftUnderwater)
            {
                // Drag magnitude is speed squared times the friction constant times the frame
                // time, e.g. speed 2 gives four times the constant per second.
                var dragVector = BoatRigidBody.velocity * BoatRigidBody.velocity.magnitude * Constants.SHIP_PADDLE_FRICTION_FORCE * Time.deltaTime;
                // Drag and thrust act beside the centre: left at minus, right at plus along the
                // boat's right axis.
                BoatRigidBody.AddForceAtPosition(-dragVector, (Boat.transform.position - Boat.transform.right * forceXOffset));
				leftReset = false;
            }
			else
			{
				leftReset = true;
			}

            if (IsRightUnderwater)
            {
                
                var dragVector = BoatRigidBody.velocity * BoatRigidBody.velocity.magnitude * Constants.SHIP_PADDLE_FRICTION_FORCE * Time.deltaTime;
                BoatRigidBody.AddForceAtPosition(-dragVector, (Boat.transform.position + Boat.transform.right * forceXOffset));

				rightReset = false;
			}
			else
			{
				rightReset = true;
			}

            // Calculate paddle forces to apply to move the boat
            float forceZOffset = 0.27f;
            if (IsLeftUnderwater)
            {
                // Sweeping from 60 to 100 degrees gives +40 and pushes forward; the reverse sweep
                // pushes back. Only a paddle held in the water pushes.
                float differenceInDegrees = LeftPaddlesDirection.AngleDegrees - lastLeftPaddlesDirection.AngleDegrees;
                var ApplyForceOnPaddles = Boat.transform.forward * differenceInDegrees * Constants.SHIP_PADDLE_FORCE * Time.deltaTime;
                BoatRigidBody.AddForceAtPosition(ApplyForceOnPaddles, (Boat.transform.position - Boat.transform.right * forceZOffset));
            }

            if (IsRightUnderwater)
            {
                float differenceInDegrees = RightPaddlesDirection.AngleDegrees - lastRightPaddlesDirection.AngleDegrees;
                var ApplyForceOnPaddles = Boat.transform.forward * differenceInDegrees * Constants.SHIP_PADDLE_FORCE * Time.deltaTime;
                BoatRigidBody.AddForceAtPosition(ApplyForceOnPaddles, (Boat.transform.position + Boat.transform.right * forceZOffset));
            }
        }
        // The visual update runs on every peer, not only the server.
        SetPaddleRotationsAlternative(PaddleSide.Left, IsLeftUnderwater, LeftPaddlesDirection.AngleDegrees, LeftPaddles);
        SetPaddleRotationsAlternative(PaddleSide.Right, IsRightUnderwater, RightPaddlesDirection.AngleDegrees, RightPaddles);

    }

    private void SetPaddleRotations(PaddleSide paddleSide, bool isUnderwater, float angles, GameObject paddles)
    {
        float mappedAngles = ShipMath.Map(angles, 45f, 135f, -Constants.SHIP_PADDLE_MAX_MOVE_ANGLE, Constants.SHIP_PADDLE_MAX_MOVE_ANGLE);
        var currentRotation = paddles.transform.localRotation;
        var newLocalRotation = Quaternion.Euler(0, mappedAngles * (int)paddleSide, Convert.ToInt32(isUnderwater) * Constants.SHIP_PADDLE_VERTICAL_PADDLE_MOVE_ANGLE * (int)paddleSide);
        float adjustSpeed = isUnderwater ? Constants.SHIP_PADDLE_MOVEMENT_SMOOTHING_VALUE_WATER : Constants.SHIP_PADDLE_MOVEMENT_SMOOTHING_VALUE_AIR;
        var newLocalRotationSlerped = Quaternion.Lerp(currentRotation, newLocalRotation, adjustSpeed);
        paddles.transform.localRotation = newLocalRotationSlerped;
    }

    private void SetPaddleRotationsAlternative(PaddleSide paddleSide, bool isUnderwater, float angles, GameObject paddles)
    {
        // Maps the 45..135 stick range onto plus or minus SHIP_PADDLE_MAX_MOVE_ANGLE as the sweep
        // yaw.
        float mappedAngles = ShipMath.Map(angles, 45f, 135f, -Constants.SHIP_PADDLE_MAX_MOVE_ANGLE, Constants.SHIP_PADDLE_MAX_MOVE_ANGLE);
        var currentRotation = paddles.transform.localRotation;
        // Dip step in degrees for this call.
        float speed = Constants.SHIP_PADDLE_VERTICAL_PADDLE_MOVE_STEP_MULTIPLIER*Time.fixedDeltaTime;

        // Dip target: 40 degrees in the water, 0 in the air.
        float lockAngleY = Convert.ToInt32(isUnderwater) * 40;

        float rawDipAngle;
        float dipAngle;
        // The right paddle dips to negative z, read back near 360, so 360 - z is its dip and
        // exactly 360 means level; on the left, readings above 180 are a slight wrap below level
        // and count as 0.
        if (paddleSide == PaddleSide.Right)
        {
            rawDipAngle = 360 - currentRotation.eulerAngles.z;
            dipAngle = rawDipAngle >= 360 ? 0 : rawDipAngle;
        }
        else
        {
            rawDipAngle = currentRotation.eulerAngles.z;
            dipAngle = rawDipAngle > 180 ? 0 : rawDipAngle;
        }
        
        float clampedDipAngle = Mathf.Clamp(dipAngle, 0, 40); //clamp is needs when y = -0.2, sometimes can be off by one tenth of a degree.

        // Dips further only until the target; lifts only while still dipped.
        bool rotateUnderwater = isUnderwater && clampedDipAngle < lockAngleY;
        bool rotateOverwater = !isUnderwater && clampedDipAngle > 0;

        if (rotateUnderwater)
        {
            paddles.transform.localRotation = currentRotation * Quaternion.Euler(0, 0, (int)paddleSide * speed);
            // A z reading between 40 and 180 is snapped back to 40.
            if (paddles.transform.localRotation.eulerAngles.z < 180)
            {
                if (paddles.transform.localRotation.eulerAngles.z > 40)
                {
                    paddles.transform.localRotation = Quaternion.Euler(paddles.transform.localRotation.eulerAngles.x, paddles.transform.localRotation.eulerAngles.y, 40);
                }
            }
         }

        if (rotateOverwater)
        {
            paddles.transform.localRotation = currentRotation * Quaternion.Euler(0, 0, -(int)paddleSide * speed);
            // A z reading wrapped above 180 is snapped to 0, stopping a left lift at level.
            if (paddles.transform.localRotation.eulerAngles.z > 180)
            {
                paddles.transform.localRotation = Quaternion.Euler(paddles.transform.localRotation.eulerAngles.x, paddles.transform.localRotation.eulerAngles.y, 0);
            }
        }
        var comboRotation = paddles.transform.localRotation;
        // The sweep target keeps the dip just set and mirrors the yaw by side.
        var mappedRotation = Quaternion.Euler(0, mappedAngles * (int)paddleSide, comboRotation.eulerAngles.z);
        float adjustSpeed = isUnderwater ? Constants.SHIP_PADDLE_MOVEMENT_SMOOTHING_VALUE_WATER : Constants.SHIP_PADDLE_MOVEMENT_SMOOTHING_VALUE_AIR;
        // Moves a fixed fraction toward the target each call, with separate water and air
        // smoothing values.
        var newLocalRotationSlerped = Quaternion.Lerp(comboRotation, mappedRotation, adjustSpeed);
        paddles.transform.localRotation = newLocalRotationSlerped;
    }

    private void GetControllerInputs(IPlayerCommandsInput input)
    {

        // Handle Left paddling
        if (input.LeftController.magnitude >= Constants.INPUT_STICK_DEADZONE_VALUE)
        {
            LeftPaddlesDirection = new Direction(input.LeftController);
            // Folds by absolute value, then clamps, e.g. -100 becomes 100 and 20 becomes 45.
            LeftPaddlesDirection.AngleDegrees = Mathf.Abs(LeftPaddlesDirection.AngleDegrees);
            LeftPaddlesDirection.AngleDegrees = Mathf.Clamp(LeftPaddlesDirection.AngleDegrees, 45, 135);
        }

        // Handle Right paddling
        if (input.RightController.magnitude >= Constants.INPUT_STICK_DEADZONE_VALUE)
        {
            RightPaddlesDirection = new Direction(input.RightController);
            RightPaddlesDirection.AngleDegrees = Mathf.Abs(RightPaddlesDirection.AngleDegrees);
            RightPaddlesDirection.AngleDegrees = Mathf.Clamp(RightPaddlesDirection.AngleDegrees, 45, 135);
        }
        IsLeftUnderwater = input.LeftTrigger > Constants.INPUT_TRIGGER_FULL_PRESS_VALUE;
        IsRightUnderwater = input.RightTrigger > Constants.INPUT_TRIGGER_FULL_PRESS_VALUE;
    }
}
