/// <summary>
/// How a cannonball lives and pushes; stored as int in the ball's state.
/// </summary>
public enum CannonBallMode
{
    Regular,
    NoDespawn,
    MegaPush
}
