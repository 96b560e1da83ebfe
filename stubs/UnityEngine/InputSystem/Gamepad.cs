// Stand-in for UnityEngine.InputSystem.Gamepad (Input System): the connected pad, recording its motor speeds.
namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        // The connected pad, or null (no pad); a test sets it.
        public static Gamepad current { get; set; }

        public float LowFrequencyMotorSpeed { get; private set; }
        public float HighFrequencyMotorSpeed { get; private set; }

        public void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            LowFrequencyMotorSpeed = lowFrequency;
            HighFrequencyMotorSpeed = highFrequency;
        }

        public void ResetHaptics()
        {
            LowFrequencyMotorSpeed = 0;
            HighFrequencyMotorSpeed = 0;
        }
    }
}
