using Bolt;

/// <summary>
/// The prefabs the networking library can instantiate; the host registers each with BoltNetwork.RegisterPrefab.
/// </summary>
public static class BoltPrefabs
{
    public static readonly PrefabId Player = new PrefabId(1);
    public static readonly PrefabId AIPlayer = new PrefabId(2);
    public static readonly PrefabId Boat = new PrefabId(3);
    public static readonly PrefabId Cannonball = new PrefabId(4);
    public static readonly PrefabId CannonballVolley = new PrefabId(5);
    public static readonly PrefabId Shark = new PrefabId(6);
    public static readonly PrefabId Whirlpool = new PrefabId(7);
}
