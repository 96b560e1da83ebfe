/*
 * Declares the networked states of boats, players, cannonballs, the map and death zones as
 * interfaces over Bolt's IState, which code reads and writes through plain properties. Transforms
 * are get-only and are used as they are, while plain values have setters and are assigned
 * directly. Commands.Show reads IPlayer's boat and prints its position number as a
 * BoatPositionEnum name.
 */
using Bolt;
using UnityEngine;

/// <summary>
/// A networked state, as the networking library would generate it from the project's definitions, like the states below.
/// </summary>
public interface IBoat : IState
{
    NetworkTransform Transform { get; }
    NetworkTransform ShieldTransform { get; }
    Quaternion CannonFrontRotation { get; set; }
    Quaternion PaddleLeftRotation { get; set; }
    Quaternion PaddleRightRotation { get; set; }
    Quaternion HarpuneRotation { get; set; }
    Vector3 HarpunePosition { get; set; }
    bool HarpuneAttached { get; set; }
    bool ShieldActive { get; set; }
    bool IsAnchored { get; set; }
    bool SailDown { get; set; }
    float RudderAngle { get; set; }
    float SailAngle { get; set; }
    int boatId { get; set; }
}

public interface IPlayer : IState
{
    string username { get; set; }
    int boat { get; set; }
    int position { get; set; }
    int wish { get; set; }
}

public interface ICannonBall : IState
{
    NetworkTransform Transform { get; }
    int Mode { get; set; }
    float Scale { get; set; }
    int boatId { get; set; }
    bool isSalve { get; set; }
}

public interface IMap : IState
{
    float Radius { get; set; }
    float AngleDegrees { get; set; }
    float Strength { get; set; }
    bool WarmUp { get; set; }
}

public interface IDeathZone : IState
{
    NetworkTransform transform { get; }
    float size { get; set; }
}
