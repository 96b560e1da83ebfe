/// <summary>
/// The two kinds of death zone, a shark or a whirlpool.
/// </summary>
public enum DeathZoneType
{
    Shark,
    Whirlpool
}
