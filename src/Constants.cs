/*
 * Central table of tuning values for the camera, input thresholds, wind, the whirlpool and shark
 * hazards, the shrinking map, cannons, shield, paddles, sail and rudder, and UI markers.
 * Everything here is a compile-time constant except the explanation texts, which are a static
 * array whose contents can be changed at run time. Large forces are written as products so their
 * size stays readable. Each such product still fits in an int.
 */
using UnityEngine;

public class Constants 
{
	/* public */
    public const float CAMERA_OFFSET_Z = 13.5f;
	public const float CAMERA_SPECTATE_MOVE_SPEED = 15f;
    public const float INPUT_TRIGGER_FULL_PRESS_VALUE = 0.7f;
    public const float INPUT_STICK_DEADZONE_VALUE = 0.2f;

	/// <summary>
	/// Equals 0.01. Both operands are floats, so the division keeps its fraction instead of
	/// truncating to zero as integer division would.
	/// </summary>
	public const float WATER_WIND_APPLIANCE_FACTOR = 1f / 100f;
	public const float WIND_STRENGTH_TO_BE_BOOSTWIND = 3f;

    /// <summary>
    /// A fraction of a radius: 0.1 is the inner tenth.
    /// </summary>
    public const float DEATHZONE_WHIRLPOOL_KILL_SHIP_RADIUS_PERCENTAGE = 0.1f;
	public const float DEATHZONE_WHIRLPOOL_MAX_DISTANCE_FOR_PULL = 8f;
	/// <summary>
	/// Exponent form of 900,000.
	/// </summary>
	public const float DEATHZONE_WHIRLPOOL_PULL_FORCE = 9e5f;
    
    public const float DEATHZONE_SHARK_MOVE_SPEED = 1f;
    public const float DEATHZONE_SHARK_KILL_BOAT_DISTANCE = 2f;
    public const float DEATHZONE_SHARK_TARGET_SEARCH_INTERVAL_IN_SECONDS = 1f;
	public const float DEATHZONE_SHARK_TARGET_PROXIMITY_TO_FOLLOW = 10f;
	public const float DEATHZONE_SHARK_TARGET_OUT_OF_PROXIMITY_REMOVE_SHARK_TIMER = 5f;

    public const float MAP_MIN_SIZE = 20f;
	public const float MAP_START_RADIUS = 200f;
    public const float MAP_MESH_SCALE = 20f;
    
	public const float MAP_SIZE_DECREASE_SPEED = 1.3f;
    
	/// <summary>
	/// Nine entries with no keys, so an entry can only be picked by its index. Inserting or
	/// removing one shifts every text after it.
	/// </summary>
	public static string[] UI_POSITION_EXPLANATION = {
        "Dude why would you just watch",
        "Move the front cannon with the left Stick and hold the Rigth Trigger to charge and shoot. Press the X or B shortly to fire multiple cannonballs form the ship's side.",
        "Adjust the direction with Left Stick (left/right). Hold and release the Right Trigger to fire!",
        "Move the paddles with both Sticks respectively. Use the Triggers to put them under water.",
        "Hiss the sail with Button-East (B or O). Spin the Right Stick to control the rudder.",
        "nothing for now",
        "nothing for now",
        "Hiss or wind up the sail by pressing B. Adjust the sail depending on the wind's direction using both triggers respectively. Press A, B, X or Y in the right moment to parry incoming hostile cannonballs.",
        "Press both Tirgger simultaniously to anchor. Spin the right Stick clockwise to reel the anchor back in."
    };

	/// <summary>
	/// 40 * 1000 * 1000 is 40,000,000, far below the int maximum of about 2.1 billion.
	/// </summary>
	public const int SHIP_CANNON_BALL_KNOCKBACK_FORCE = 40 * 1000 * 1000;
    public const int SHIP_CANNON_CHARGE_TIME_MAX = 3;
    public const float SHIP_CANNON_CHARGE_TIME_THRESHOLD = 0.2f;
    public const int SHIP_CANNON_DESPAWN_TIMER = 1;
    public const int SHIP_CANNON_DESPAWN_TIMER_MEGAPUSH = 10;
    
	public const float SHIP_SHIELD_ACTIVE_TIME = 0.25f;
	public const float SHIP_SHIELD_COOLDOWN_TIME = 4.5f;

	public const int SHIP_PADDLE_MAX_MOVE_ANGLE = 45;
	public const int SHIP_PADDLE_VERTICAL_PADDLE_MOVE_ANGLE = -40;
	public const int SHIP_PADDLE_VERTICAL_PADDLE_MOVE_STEP_MULTIPLIER = 400;
	public const float SHIP_PADDLE_MOVEMENT_SMOOTHING_VALUE_AIR = 0.15f;
	public const float SHIP_PADDLE_MOVEMENT_SMOOTHING_VALUE_WATER = 0.05f;
	/// <summary>
	/// 8,500,000, against a paddle friction of 200,000 on the next line.
	/// </summary>
	public const int SHIP_PADDLE_FORCE = 8500 * 1000;
    public const int SHIP_PADDLE_FRICTION_FORCE = 200 * 1000;

    public const int SHIP_SAIL_MAX_ANGLE = 80;
	/// <summary>
	/// Whole seconds only, because the type is int.
	/// </summary>
	public const int SHIP_SAIL_TIME_FOR_NEXT_SAIL_SWITCH = 1; 
	public const int SHIP_SAIL_RUDDER_MAX_ANGLE = 30;
	public const int SHIP_SAIL_RUDDER_MAX_JOYSTICK_CHANGE = 30;
	public const int SHIP_SAIL_RUDDER_INPUT_DIVISOR = 15;
	/// <summary>
	/// Negative, at -30,000, so it also flips the sign of whatever it scales.
	/// </summary>
	public const int SHIP_SAIL_RUDDER_TORQUE_APPLIANCE_FACTOR = -30 * 1000;
	public const int SHIP_SAIL_RUDDER_FRICTION = 200 * 1000;
	/// <summary>
	/// 16f / 1000f is 0.016.
	/// </summary>
	public const float SHIP_SAIL_RUDDER_SPIN_APPLIANCE_FACTOR = 16f / 1000f;
	/// <summary>
	/// 4,500,000.
	/// </summary>
	public const int SHIP_SAIL_WIND_APPLIANCE_FACTOR = 4500 * 1000;
	public const float SHIP_SAIL_TACKING_VALUE = 0.2f; 
	public const int SHIP_SAIL_MAX_BOOST_AMOUNT = 300;
	public const int SHIP_SAIL_BOOST_INPUT_DIVISOR = 5;
    public const float UI_MARKER_RESET_SCALE_SPEED = 5f;
    public const float UI_MARKER_RESET_SCALE_SPEED_SLOW = .3f;
    public const float UI_MARKER_RESET_TIME_COOLDOWN = 1f;
    public const float UI_MARKER_UPSCALE_SPEED = .35f;

}
