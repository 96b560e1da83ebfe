// Stand-in for Bolt's small types (Photon Bolt): PrefabId, IProtocolToken, BoltNetworkModes.
using System;

namespace Bolt
{
    /// <summary>
    /// Names a prefab the library can instantiate; the host registers the prefab with BoltNetwork.RegisterPrefab.
    /// </summary>
    public struct PrefabId
    {
        internal readonly int Value;

        public PrefabId(int value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// Data a peer attaches to a scene load or connection; nothing in the project sends one.
    /// </summary>
    public interface IProtocolToken
    {
    }

    [Flags]
    public enum BoltNetworkModes
    {
        None = 0,
        Server = 1,
        Client = 2
    }
}
