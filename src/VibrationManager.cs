using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Holds one vibration at a time in static fields. A new Vibrate call replaces the current one
/// instead of queuing.
/// </summary>
public class VibrationManager : MonoBehaviour
{
    static float seconds;
    static float motorStrengthLeft;
    static float motorStrengthRight;
    public static void Vibrate(Vibration vibration)
    {
        seconds = vibration.Seconds;
        motorStrengthLeft = vibration.MotorStrengthLeft;
        motorStrengthRight = vibration.MotorStrengthRight;
    }

    void Update()
    {
        // With no gamepad the countdown pauses, so a pending vibration resumes when one connects.
        if (Gamepad.current == null) 
            return;
        // Once a vibration ends, seconds keeps going negative and ResetHaptics is sent every
        // frame.
        seconds -= Time.deltaTime;
        if (seconds >= 0)
            Gamepad.current.SetMotorSpeeds(motorStrengthLeft, motorStrengthRight);
        else
            Gamepad.current.ResetHaptics();
    }
}

/// <summary>
/// Presets are shared static instances, so changing a property on one changes every later use of
/// that preset.
/// </summary>
public class Vibration
{
    public float Seconds { get; set; }
    public float MotorStrengthLeft { get; set; }
    public float MotorStrengthRight { get; set; }

    // Seconds -> lenght of the vibration
    // MotorStrengthLeft -> 0 to 1 where 0 turns off the motor an 1 is max
    // MotorStrengthRight -> 0 to 1 where 0 turns off the motor an 1 is max
    public Vibration(float seconds, float motorStrengthLeft, float motorStrengthRight)
    {
        Seconds = seconds;
        MotorStrengthLeft = motorStrengthLeft;
        MotorStrengthRight = motorStrengthRight;
    }

    // This is the actual Vibration metohd. It basically resets all fields in the VibrationManager
    public void Vibrate()
    {
        VibrationManager.Vibrate(this);
    }

    // Light vibration level
    public static Vibration LightVibrationShort = new Vibration(1.0f, 0.2f, 0.2f);
    public static Vibration LightVibrationMedium = new Vibration(2.0f, 0.2f, 0.2f);
    public static Vibration LightVibrationLong = new Vibration(3.0f, 0.2f, 0.2f);

    // Medium vibration leveln
    public static Vibration MediumVibrationShort = new Vibration(1.0f, 0.5f, 0.5f);
    public static Vibration MediumVibrationMedium = new Vibration(2.0f, 0.5f, 0.5f);
    public static Vibration MediumVibrationLong = new Vibration(3.0f, 0.5f, 0.5f);

    // Strong vibration level
    public static Vibration StrongVibrationShort = new Vibration(1.0f, 0.8f, 0.8f);
    public static Vibration StrongVibrationMedium = new Vibration(2.0f, 0.8f, 0.8f);
    public static Vibration StrongVibrationLong = new Vibration(3.0f, 0.8f, 0.8f);
}
