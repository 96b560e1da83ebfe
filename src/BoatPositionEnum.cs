/// <summary>
/// The four stations of a boat. The other names alias a station, so BoatPositionManager finds them.
/// </summary>
public enum BoatPositionEnum
{
    Cannon = 1,
    Harpoon = 2,
    Paddle = 3,
    Sail = 4,
    Cannon_Left = Cannon,
    Cannon_Right = Cannon,
    Paddles_Left = Paddle,
    Paddles_Right = Paddle,
    Hook = Harpoon,
    Captain = Sail,
    AnchorDrop = Sail
}
