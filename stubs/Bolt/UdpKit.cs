// Stand-in for UdpKit's sessions and map (Photon Bolt's transport): UdpSession, UdpSessionSource, Map, PhotonSession.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UdpKit
{
    public enum UdpSessionSource
    {
        Photon
    }

    /// <summary>An open game as the matchmaking lists it.</summary>
    public class UdpSession
    {
        public Guid Id { get; protected set; }

        public string HostName { get; protected set; }

        public UdpSessionSource Source => UdpSessionSource.Photon;

        public int ConnectionsCurrent { get; protected set; }

        public int ConnectionsMax { get; protected set; }
    }

    /// <summary>A read-only snapshot of a dictionary, enumerated as key/value pairs.</summary>
    public class Map<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        readonly List<KeyValuePair<TKey, TValue>> pairs;

        internal Map(IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            pairs = new List<KeyValuePair<TKey, TValue>>(source);
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace UdpKit.Platform.Photon
{
    /// <summary>A session published through Photon's matchmaking; here a server process on this machine and its port.</summary>
    public class PhotonSession : UdpSession
    {
        internal PhotonSession(Guid id, string hostName, int port, int connectionsCurrent, int connectionsMax)
        {
            Id = id;
            HostName = hostName;
            Port = port;
            ConnectionsCurrent = connectionsCurrent;
            ConnectionsMax = connectionsMax;
        }

        internal int Port { get; }
    }
}
