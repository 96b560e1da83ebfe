// Stand-in for Bolt.Matchmaking.BoltMatchmaking (Photon Bolt): sessions published as small files that clients on this machine read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using UdpKit;
using UdpKit.Platform.Photon;

namespace Bolt.Matchmaking
{
    public static class BoltMatchmaking
    {
        /// <summary>The library's connection limit, shown as a session's ConnectionsMax.</summary>
        const int MaxConnections = 100;

        static PhotonSession published;
        static string publishedFile;

        static BoltMatchmaking()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => CloseSession();
        }

        /// <summary>The folder of session files: setting BOLT_SESSIONS_DIR, else bolt-sessions in the temp folder.</summary>
        static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("BOLT_SESSIONS_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "bolt-sessions") : folder;
            }
        }

        /// <summary>Publishes the server's session (its host name and port) and loads the scene it plays.</summary>
        public static void CreateSession(string sessionID, string sceneToLoad)
        {
            CloseSession();
            if (Remote.Port != 0)
            {
                published = new PhotonSession(Guid.NewGuid(), sessionID, Remote.Port, 1, MaxConnections);
                publishedFile = Path.Combine(Folder, Remote.Port + ".json");
                Write(published);
            }
            BoltNetwork.LoadScene(sceneToLoad);
        }

        /// <summary>Connects to the session's server over loopback; the client then loads the server's scene.</summary>
        public static void JoinSession(UdpSession session)
        {
            Remote.Connect(((PhotonSession)session).Port);
        }

        /// <summary>Rewrites the published session with the number of connected peers, the server counted.</summary>
        internal static void UpdateSession(int connectionsCurrent)
        {
            if (published != null)
            {
                published = new PhotonSession(published.Id, published.HostName, published.Port, connectionsCurrent, published.ConnectionsMax);
                Write(published);
            }
        }

        internal static void CloseSession()
        {
            if (publishedFile != null && File.Exists(publishedFile))
            {
                File.Delete(publishedFile);
            }
            published = null;
            publishedFile = null;
        }

        /// <summary>
        /// The open sessions in the folder (called off the main thread); a file whose port refuses a connection is
        /// stale and removed.
        /// </summary>
        internal static List<PhotonSession> ReadSessions()
        {
            List<PhotonSession> sessions = new List<PhotonSession>();
            if (!Directory.Exists(Folder))
            {
                return sessions;
            }
            foreach (string file in Directory.GetFiles(Folder, "*.json").OrderBy(name => name))
            {
                try
                {
                    SessionFile entry = JsonSerializer.Deserialize<SessionFile>(File.ReadAllText(file));
                    if (!Listening(entry.Port))
                    {
                        File.Delete(file);
                        continue;
                    }
                    sessions.Add(new PhotonSession(entry.Id, entry.HostName, entry.Port, entry.ConnectionsCurrent, entry.ConnectionsMax));
                }
                catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
                {
                    // A file being written or removed is read again on the next poll.
                }
            }
            return sessions;
        }

        static bool Listening(int port)
        {
            try
            {
                using (TcpClient probe = new TcpClient())
                {
                    probe.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>Written to a temporary name and moved, so a reader never sees half a file.</summary>
        static void Write(PhotonSession session)
        {
            Directory.CreateDirectory(Folder);
            SessionFile entry = new SessionFile(session.Id, session.HostName, session.Port, session.ConnectionsCurrent, session.ConnectionsMax);
            string temporary = publishedFile + ".tmp";
            File.WriteAllText(temporary, JsonSerializer.Serialize(entry));
            File.Move(temporary, publishedFile, true);
        }

        record SessionFile(Guid Id, string HostName, int Port, int ConnectionsCurrent, int ConnectionsMax);
    }
}
