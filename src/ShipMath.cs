/*
 * Linear remap with no clamping: Map(5, 0, 10, 0, 100) is 50.
 */
using UnityEngine;

public class ShipMath
{
    public static float Map(float value, float in_min, float in_max, float out_min, float out_max) {
        return (value - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }
}
