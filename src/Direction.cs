/*
 * Holds one heading in three synchronized forms: degrees, radians and a unit vector. Each property
 * setter stores its input and recomputes the other two through the static converters. The three
 * backing fields therefore agree as long as they are written only through the properties. Angles
 * are measured from the +Y axis toward +X, so 0° is (0,1) and 90° is (1,0).
 */
using UnityEngine;

public class Direction
{

    private float _angleDegrees;
    private float _angleRadians;
    private Vector2 _normalVector;

    public float AngleDegrees
    {
        get
        {
            return _angleDegrees;
        }
        set
        {
            // Angles are not wrapped: setting 450 keeps 450 degrees, while the vector is the same
            // as for 90.
            _angleDegrees = value;
            _angleRadians = Direction.GetRadiansFromDegrees(value);
            _normalVector = Direction.GetVectorFromRadians(_angleRadians);
        }
    }

    public float AngleRadians
    {
        get
        {
            return _angleRadians;
        }
        set
        {
            _angleRadians = value;
            _angleDegrees = Direction.GetDegreesFromRadians(value);
            _normalVector = Direction.GetVectorFromRadians(value);
        }
    }

    public Vector2 NormalVector
    {
        get
        {
            return _normalVector;
        }
        set
        {
            // The input is normalized first, so (3,4) becomes (0.6,0.8). A zero vector stays zero,
            // and Atan2(0,0) gives an angle of 0.
            _normalVector = value.normalized;
            _angleRadians = Direction.GetRadiansFromVector(_normalVector);
            _angleDegrees = Direction.GetDegreesFromRadians(_angleRadians);
        }
    }



    public Direction(float angleDegrees)
    {
        this.AngleDegrees = angleDegrees;
    }

    public Direction(Vector2 vector2)
    {
        this.NormalVector = vector2;
    }

    /// <summary>
    /// Example: π radians gives 180.
    /// </summary>
    public static float GetDegreesFromRadians(float radians)
    {
        return (radians / Mathf.PI) * 180f;
    }

    public static float GetDegreesFromVector(Vector2 vector)
    {
        return GetDegreesFromRadians(GetRadiansFromVector(vector));
    }

    public static float GetRadiansFromDegrees(float degrees)
    {
        return (degrees * Mathf.PI) / 180f;
    }

    /// <summary>
    /// The result lies in [-π, π], so (-1,0) gives -π/2 (that is, -90°), never 270°.
    /// </summary>
    public static float GetRadiansFromVector(Vector2 vector)
    {
        // Atan2(x, y) measures from the +Y axis, as a heading; e.g. (1,0) gives 90°.
        return Mathf.Atan2(vector.x, vector.y);
    }

    public static Vector2 GetVectorFromDegrees(float degrees)
    {
        return GetVectorFromRadians(GetRadiansFromDegrees(degrees));
    }

    public static Vector2 GetVectorFromRadians(float radians)
    {
        // The inverse of GetRadiansFromVector: 90° maps back to (1,0).
        return new Vector2(Mathf.Sin(radians), Mathf.Cos(radians));
    }


}
