// Stand-in for Bolt's link between processes (Photon Bolt): the server's listener, the client's link, and the entities, events and commands that cross them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Bolt.Matchmaking;
using UdpKit;
using UdpKit.Platform.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

namespace Bolt
{
    /// <summary>
    /// Sockets run on background threads and post what they read here; Update runs it on the main thread at the end
    /// of each frame, then sends the frame's messages: ordered ones (creates, destroys, control, events, commands)
    /// and, from the server, each entity's state values that changed since last sent.
    /// </summary>
    internal static class Remote
    {
        static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        static readonly Dictionary<int, BoltEntity> byId = new Dictionary<int, BoltEntity>();
        static readonly List<BoltConnection> clients = new List<BoltConnection>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static TcpListener listener;
        static BoltConnection server;
        static bool joining;
        static bool polling;
        static int generation;
        static int nextId = 1;
        static double nextPing;
        static double nextPoll;
        static string lastSessions;

        /// <summary>The port the server listens on; 0 when it does not.</summary>
        internal static int Port { get; private set; }

        static bool IsClient
        {
            get { return BoltNetwork.IsRunning && !BoltNetwork.IsServer; }
        }

        internal static void Post(Action action)
        {
            inbox.Enqueue(action);
        }

        internal static void Stop()
        {
            generation++;
            listener?.Stop();
            listener = null;
            Port = 0;
            foreach (BoltConnection client in clients)
            {
                client.Close();
            }
            clients.Clear();
            server?.Close();
            server = null;
            joining = false;
            polling = false;
            lastSessions = null;
            byId.Clear();
        }

        /// <summary>Listens on 127.0.0.1 at setting BOLT_PORT (default 27000), or the first free one of the next 19.</summary>
        internal static void Listen()
        {
            int first = int.TryParse(Environment.GetEnvironmentVariable("BOLT_PORT"), out int setting) ? setting : 27000;
            for (int port = first; port < first + 20 && listener == null; port++)
            {
                TcpListener candidate = new TcpListener(IPAddress.Loopback, port);
                try
                {
                    candidate.Start();
                    listener = candidate;
                    Port = port;
                }
                catch (SocketException)
                {
                    candidate.Stop();
                }
            }
            if (listener == null)
            {
                Debug.LogError("No free port from " + first + " to listen on");
                return;
            }
            TcpListener accepting = listener;
            Thread thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        new BoltConnection(accepting.AcceptTcpClient()).Start();
                    }
                }
                catch (Exception)
                {
                    // The listener was stopped.
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>A client joins the server listening on the port (JoinSession).</summary>
        internal static void Connect(int port)
        {
            if (!IsClient || server != null || joining)
            {
                return;
            }
            joining = true;
            int started = generation;
            Task.Run(() =>
            {
                TcpClient socket = new TcpClient();
                try
                {
                    socket.Connect(IPAddress.Loopback, port);
                    Post(() => Joined(new BoltConnection(socket), started));
                }
                catch (SocketException e)
                {
                    socket.Dispose();
                    Post(() =>
                    {
                        if (started == generation)
                        {
                            joining = false;
                            Debug.LogWarning("Could not join the session on port " + port + ": " + e.Message);
                        }
                    });
                }
            });
        }

        static void Joined(BoltConnection connection, int started)
        {
            if (started != generation)
            {
                connection.Close();
                return;
            }
            joining = false;
            server = connection;
            BoltNetwork.Server = connection;
            connection.Start();
            connection.Send(new Message { Kind = "hello" });
        }

        /// <summary>On the main thread: a message read from a peer.</summary>
        internal static void Receive(BoltConnection connection, Message message)
        {
            if (connection.Closed)
            {
                return;
            }
            if (connection == server)
            {
                FromServer(message);
            }
            else if (listener != null && (message.Kind == "hello" || clients.Contains(connection)))
            {
                FromClient(connection, message);
            }
            else
            {
                connection.Close();
            }
        }

        static void FromClient(BoltConnection connection, Message message)
        {
            switch (message.Kind)
            {
                case "hello":
                    clients.Add(connection);
                    BoltMatchmaking.UpdateSession(clients.Count + 1);
                    connection.Send(new Message { Kind = "scene", Name = Engine.ActiveScene });
                    break;
                case "loaded":
                    // The client gets every entity there is, then hears of new ones as they come.
                    connection.Ready = true;
                    foreach (BoltEntity entity in BoltNetwork.Entities)
                    {
                        if (entity.IsOwner)
                        {
                            QueueCreate(connection, entity);
                        }
                    }
                    GlobalEventListenerBase.ForEach(listener => listener.SceneLoadRemoteDone(connection, null));
                    break;
                case "event":
                    Raise(connection, message);
                    break;
                case "command":
                    if (byId.TryGetValue(message.Id, out BoltEntity controlled) && controlled.Controller == connection)
                    {
                        controlled.QueueRemoteCommand(ReadCommand(message));
                    }
                    break;
                case "ping":
                    connection.Send(new Message { Kind = "pong", Time = message.Time });
                    break;
            }
        }

        static void FromServer(Message message)
        {
            BoltEntity entity;
            switch (message.Kind)
            {
                case "scene":
                    SceneManager.LoadScene(message.Name);
                    break;
                case "create":
                    Create(message);
                    break;
                case "destroy":
                    if (byId.TryGetValue(message.Id, out entity))
                    {
                        BoltNetwork.Destroy(entity.gameObject);
                    }
                    break;
                case "state":
                    if (byId.TryGetValue(message.Id, out entity))
                    {
                        Apply(entity, message.Values);
                    }
                    break;
                case "control":
                    if (byId.TryGetValue(message.Id, out entity))
                    {
                        entity.TakeControl();
                    }
                    break;
                case "event":
                    Raise(server, message);
                    break;
                case "pong":
                    server.PingNetwork = (float)(clock.Elapsed.TotalSeconds - message.Time);
                    break;
            }
        }

        /// <summary>On the main thread: the peer closed the link or its process is gone.</summary>
        internal static void Lost(BoltConnection connection)
        {
            if (connection.Closed)
            {
                return;
            }
            connection.Close();
            if (connection == server)
            {
                server = null;
                GlobalEventListenerBase.ForEach(listener => listener.Disconnected(connection));
                BoltNetwork.Server = null;
            }
            else if (clients.Remove(connection))
            {
                BoltMatchmaking.UpdateSession(clients.Count + 1);
                GlobalEventListenerBase.ForEach(listener => listener.Disconnected(connection));
            }
        }

        /// <summary>Runs what the sockets posted, pings, polls the sessions, moves proxies, and sends the frame's messages.</summary>
        internal static void Update()
        {
            while (inbox.TryDequeue(out Action action))
            {
                Engine.Safe(action);
            }
            double now = clock.Elapsed.TotalSeconds;
            if (IsClient && server != null && now >= nextPing)
            {
                nextPing = now + 1;
                server.Send(new Message { Kind = "ping", Time = now });
            }
            if (IsClient && server == null && !joining && !polling && now >= nextPoll)
            {
                nextPoll = now + 1;
                PollSessions();
            }
            if (IsClient)
            {
                ApplyPoses();
            }
            foreach (BoltConnection client in clients.ToArray())
            {
                client.Flush(() => Changes(client));
            }
            server?.Flush(Enumerable.Empty<Message>);
        }

        /// <summary>Server side: a new owned entity gets its id and is announced to the clients in the game.</summary>
        internal static void Announce(BoltEntity entity)
        {
            entity.NetworkId = nextId++;
            byId[entity.NetworkId] = entity;
            foreach (BoltConnection client in clients)
            {
                if (client.Ready)
                {
                    QueueCreate(client, entity);
                }
            }
        }

        internal static void Detached(BoltEntity entity)
        {
            if (entity.NetworkId == 0)
            {
                return;
            }
            byId.Remove(entity.NetworkId);
            if (entity.IsOwner)
            {
                foreach (BoltConnection client in clients)
                {
                    if (client.Known.Remove(entity.NetworkId))
                    {
                        client.Send(new Message { Kind = "destroy", Id = entity.NetworkId });
                    }
                }
            }
        }

        internal static void ControlAssigned(BoltEntity entity, BoltConnection connection)
        {
            if (connection != null && clients.Contains(connection))
            {
                connection.Send(new Message { Kind = "control", Id = entity.NetworkId });
            }
        }

        /// <summary>Client side: the server's scene has loaded and started here.</summary>
        internal static void SceneStarted()
        {
            server?.Send(new Message { Kind = "loaded" });
        }

        /// <summary>An event sent here goes to the server (from a client) or to every client in the game but one.</summary>
        internal static void SendEvent(Event evnt, BoltConnection except)
        {
            Message message = new Message { Kind = "event", Name = evnt.GetType().AssemblyQualifiedName, Values = Wire.PropertyValues(evnt) };
            if (BoltNetwork.IsServer)
            {
                foreach (BoltConnection client in clients)
                {
                    if (client.Ready && client != except)
                    {
                        client.Send(message);
                    }
                }
            }
            else
            {
                server?.Send(message);
            }
        }

        /// <summary>Client side: a command executed on the controlled entity goes to the server to execute too.</summary>
        internal static void SendCommand(BoltEntity entity, INetworkCommandData input)
        {
            if (server != null && entity.NetworkId != 0)
            {
                server.Send(new Message { Kind = "command", Id = entity.NetworkId, Name = input.Command.GetType().AssemblyQualifiedName, Values = Wire.PropertyValues(input) });
            }
        }

        /// <summary>A received event: the server passes it on to the other clients; then the listeners here hear it.</summary>
        static void Raise(BoltConnection connection, Message message)
        {
            Event evnt = (Event)Activator.CreateInstance(Type.GetType(message.Name));
            Wire.SetProperties(evnt, message.Values);
            evnt.RaisedBy = connection;
            if (BoltNetwork.IsServer)
            {
                SendEvent(evnt, connection);
            }
            GlobalEventListenerBase.Deliver(evnt);
        }

        /// <summary>A fresh command of the received type (its static Create gives the input), filled with the input.</summary>
        static Command ReadCommand(Message message)
        {
            MethodInfo create = Type.GetType(message.Name).GetMethod("Create", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes);
            INetworkCommandData input = (INetworkCommandData)create.Invoke(null, null);
            Wire.SetProperties(input, message.Values);
            return input.Command;
        }

        /// <summary>
        /// Client side: a scene entity is matched by its path; any other becomes a proxy of the prefab, its state set
        /// before Attached (the callbacks added there hear the values that differ from the defaults, once it started).
        /// </summary>
        static void Create(Message message)
        {
            if (message.Name != null)
            {
                BoltEntity scene = BoltNetwork.Entities.FirstOrDefault(entity => entity.IsSceneEntity && PathOf(entity.transform) == message.Name);
                if (scene == null)
                {
                    Debug.LogWarning("No scene entity " + message.Name + " here");
                    return;
                }
                scene.NetworkId = message.Id;
                byId[message.Id] = scene;
                Apply(scene, message.Values);
                return;
            }
            PrefabId prefab = new PrefabId(message.Prefab);
            GameObject copy = (GameObject)UnityEngine.Object.Instantiate(BoltNetwork.Prefabs[prefab], message.Position, message.Rotation);
            BoltNetwork.Attach(copy, false, false, prefab, entity =>
            {
                entity.NetworkId = message.Id;
                byId[message.Id] = entity;
                Apply(entity, message.Values);
            });
        }

        /// <summary>Client side: received state values (their callbacks run as for a local set); transform poses are kept and applied every frame.</summary>
        static void Apply(BoltEntity entity, Dictionary<string, object> values)
        {
            StateProxy state = entity.State;
            if (state == null || values == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in values)
            {
                int dot = pair.Key.IndexOf('.');
                if (dot > 0)
                {
                    NetworkTransform pose = (NetworkTransform)state.Get(pair.Key.Substring(0, dot), typeof(NetworkTransform));
                    if (pair.Key.EndsWith(".position"))
                    {
                        pose.Position = (Vector3)Wire.FromJson(pair.Value, typeof(Vector3));
                    }
                    else
                    {
                        pose.Rotation = (Quaternion)Wire.FromJson(pair.Value, typeof(Quaternion));
                    }
                    pose.Received = true;
                    continue;
                }
                Type type = state.PropertyType(pair.Key);
                if (type != null)
                {
                    state.Set(pair.Key, type, Wire.FromJson(pair.Value, type));
                }
            }
        }

        /// <summary>Client side: every proxy's bound transforms take the owner's pose (it overrides local physics).</summary>
        static void ApplyPoses()
        {
            foreach (BoltEntity entity in BoltNetwork.Entities)
            {
                StateProxy state = entity.IsOwner ? null : entity.State;
                if (state == null)
                {
                    continue;
                }
                foreach (object value in state.Values.Values)
                {
                    if (value is NetworkTransform pose && pose.Received && pose.Simulate != null)
                    {
                        pose.Simulate.localPosition = pose.Position;
                        pose.Simulate.localRotation = pose.Rotation;
                    }
                }
            }
        }

        /// <summary>Server side: the create is built when sent, with the state then; it records what the client has.</summary>
        static void QueueCreate(BoltConnection connection, BoltEntity entity)
        {
            Dictionary<string, object> sent = new Dictionary<string, object>();
            connection.Known[entity.NetworkId] = sent;
            connection.Pending.Add(() =>
            {
                if (!entity.IsAttached)
                {
                    return null;
                }
                Message message = new Message
                {
                    Kind = "create",
                    Id = entity.NetworkId,
                    Prefab = entity.Prefab.Value,
                    Name = entity.IsSceneEntity ? PathOf(entity.transform) : null,
                    Position = entity.transform.position,
                    Rotation = entity.transform.rotation,
                    Values = new Dictionary<string, object>()
                };
                foreach (KeyValuePair<string, object> pair in StateValues(entity))
                {
                    sent[pair.Key] = pair.Value;
                    message.Values[pair.Key] = pair.Value;
                }
                return message;
            });
        }

        /// <summary>Server side: per entity the client has, the state values that changed since last sent.</summary>
        static IEnumerable<Message> Changes(BoltConnection connection)
        {
            List<Message> changes = new List<Message>();
            foreach (KeyValuePair<int, Dictionary<string, object>> known in connection.Known)
            {
                if (!byId.TryGetValue(known.Key, out BoltEntity entity) || !entity.IsAttached)
                {
                    continue;
                }
                Dictionary<string, object> changed = null;
                foreach (KeyValuePair<string, object> pair in StateValues(entity))
                {
                    if (!known.Value.TryGetValue(pair.Key, out object sent) || !Same(sent, pair.Value))
                    {
                        known.Value[pair.Key] = pair.Value;
                        changed = changed ?? new Dictionary<string, object>();
                        changed[pair.Key] = pair.Value;
                    }
                }
                if (changed != null)
                {
                    changes.Add(new Message { Kind = "state", Id = known.Key, Values = changed });
                }
            }
            return changes;
        }

        /// <summary>The state's values; a bound transform gives its local position and rotation as "Name.position", "Name.rotation".</summary>
        static IEnumerable<KeyValuePair<string, object>> StateValues(BoltEntity entity)
        {
            StateProxy state = entity.State;
            if (state == null)
            {
                yield break;
            }
            foreach (KeyValuePair<string, object> pair in state.Values.ToArray())
            {
                if (pair.Value is NetworkTransform pose)
                {
                    if (pose.Simulate != null)
                    {
                        yield return new KeyValuePair<string, object>(pair.Key + ".position", pose.Simulate.localPosition);
                        yield return new KeyValuePair<string, object>(pair.Key + ".rotation", pose.Simulate.localRotation);
                    }
                }
                else
                {
                    yield return pair;
                }
            }
        }

        /// <summary>Equals, without the reflection a boxed struct of floats costs.</summary>
        static bool Same(object a, object b)
        {
            if (a is Vector3 v && b is Vector3 w)
            {
                return v.x == w.x && v.y == w.y && v.z == w.z;
            }
            if (a is Quaternion q && b is Quaternion r)
            {
                return q.x == r.x && q.y == r.y && q.z == r.z && q.w == r.w;
            }
            return Equals(a, b);
        }

        static string PathOf(Transform transform)
        {
            return transform.parent == null ? transform.gameObject.name : PathOf(transform.parent) + "/" + transform.gameObject.name;
        }

        /// <summary>Client side, about once a second while not joined: the session files read off the main thread.</summary>
        static void PollSessions()
        {
            polling = true;
            int started = generation;
            Task.Run(() =>
            {
                List<PhotonSession> sessions;
                try
                {
                    sessions = BoltMatchmaking.ReadSessions();
                }
                catch (Exception)
                {
                    sessions = new List<PhotonSession>();
                }
                Post(() => SessionsRead(sessions, started));
            });
        }

        /// <summary>The listeners hear the first list after a start and every list that differs from the last.</summary>
        static void SessionsRead(List<PhotonSession> sessions, int started)
        {
            if (started != generation)
            {
                return;
            }
            polling = false;
            string signature = string.Join("\n", sessions.Select(session => session.Id + " " + session.ConnectionsCurrent));
            if (server != null || joining || signature == lastSessions)
            {
                return;
            }
            lastSessions = signature;
            Map<Guid, UdpSession> list = new Map<Guid, UdpSession>(sessions.Select(session => new KeyValuePair<Guid, UdpSession>(session.Id, session)));
            GlobalEventListenerBase.ForEach(listener => listener.SessionListUpdated(list));
        }
    }
}
