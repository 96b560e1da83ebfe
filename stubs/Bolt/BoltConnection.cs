// Stand-in for BoltConnection (Photon Bolt): a link to another process over a loopback TCP socket, one JSON message a line.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Bolt
{
    /// <summary>
    /// The server as seen by a client, or a client as seen by the server. Reading and writing run on background
    /// threads; what is read is handed to the main thread through Remote.Post.
    /// </summary>
    public class BoltConnection
    {
        readonly TcpClient socket;
        readonly BlockingCollection<string> outgoing = new BlockingCollection<string>();

        /// <summary>This frame's messages in order; a create is built when sent, with the entity's state then.</summary>
        internal readonly List<Func<Message>> Pending = new List<Func<Message>>();

        /// <summary>Server side: the entities this client has, by id, with the state values last sent.</summary>
        internal readonly Dictionary<int, Dictionary<string, object>> Known = new Dictionary<int, Dictionary<string, object>>();

        internal BoltConnection(TcpClient socket)
        {
            this.socket = socket;
            socket.NoDelay = true;
        }

        /// <summary>Round-trip time in seconds.</summary>
        public float PingNetwork { get; internal set; }

        /// <summary>Server side: the client has loaded the server's scene and gets entities and events.</summary>
        internal bool Ready { get; set; }

        internal bool Closed { get; private set; }

        internal void Start()
        {
            NetworkStream stream = socket.GetStream();
            Thread reader = new Thread(() =>
            {
                try
                {
                    StreamReader lines = new StreamReader(stream, new UTF8Encoding(false));
                    string line;
                    while ((line = lines.ReadLine()) != null)
                    {
                        Message message = Wire.Read(line);
                        Remote.Post(() => Remote.Receive(this, message));
                    }
                }
                catch (Exception)
                {
                    // A closed or broken socket ends the link like a clean close.
                }
                Remote.Post(() => Remote.Lost(this));
            });
            Thread writer = new Thread(() =>
            {
                try
                {
                    foreach (string batch in outgoing.GetConsumingEnumerable())
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(batch);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (Exception)
                {
                    // The reader reports the loss.
                }
            });
            reader.IsBackground = true;
            writer.IsBackground = true;
            reader.Start();
            writer.Start();
        }

        internal void Send(Message message)
        {
            Pending.Add(() => message);
        }

        /// <summary>Writes this frame's messages, then the extra ones (state changes, taken after), as one batch.</summary>
        internal void Flush(Func<IEnumerable<Message>> extra)
        {
            StringBuilder batch = new StringBuilder();
            foreach (Func<Message> build in Pending)
            {
                Message message = build();
                if (message != null)
                {
                    batch.Append(Wire.Write(message)).Append('\n');
                }
            }
            Pending.Clear();
            foreach (Message message in extra())
            {
                batch.Append(Wire.Write(message)).Append('\n');
            }
            if (batch.Length > 0 && !Closed)
            {
                outgoing.Add(batch.ToString());
            }
        }

        internal void Close()
        {
            if (!Closed)
            {
                Closed = true;
                outgoing.CompleteAdding();
                socket.Close();
            }
        }
    }
}
