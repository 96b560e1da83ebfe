// Stand-in for Bolt.Matchmaking.BoltMatchmaking (Photon Bolt): publishes the server's session and joins one.
using System;
using System.Collections.Generic;
using UdpKit;
using UdpKit.Platform.Photon;

namespace Bolt.Matchmaking
{
    public static class BoltMatchmaking
    {
        /// <summary>The library's connection limit, shown as a session's ConnectionsMax.</summary>
        const int MaxConnections = 100;

        /// <summary>Open sessions; for now only the ones this process publishes.</summary>
        static readonly Dictionary<Guid, UdpSession> sessions = new Dictionary<Guid, UdpSession>();
        static PhotonSession published;

        /// <summary>Publishes the server's session and loads the scene it plays.</summary>
        public static void CreateSession(string sessionID, string sceneToLoad)
        {
            CloseSession();
            published = new PhotonSession(sessionID, 1, MaxConnections);
            sessions[published.Id] = published;
            BoltNetwork.LoadScene(sceneToLoad);
        }

        /// <summary>Connecting to another process's session comes with the remote peers; nothing to join here yet.</summary>
        public static void JoinSession(UdpSession session)
        {
        }

        internal static void CloseSession()
        {
            if (published != null)
            {
                sessions.Remove(published.Id);
                published = null;
            }
        }

        internal static Map<Guid, UdpSession> Sessions()
        {
            return new Map<Guid, UdpSession>(sessions);
        }
    }
}
