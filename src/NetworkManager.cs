/*
 * Wraps Bolt queries: whether this peer is the server, and the server ping in whole milliseconds.
 */
using Bolt;
using UdpKit;
using UnityEngine;

public class NetworkManager : Singleton<NetworkManager>
{
    public bool IsServer()
    {
        return BoltNetwork.IsServer;
    }
    public string GetPing()
    {
        return (BoltNetwork.Server.PingNetwork * 1000).ToString("f0");
    }
}
