/*
 * Stand-in for XNA 3.1's Microsoft.Xna.Framework.Net, which MonoGame lacks: network sessions
 * between game processes on this machine, over the loopback network.
 * - A host listens on the first free TCP port of 127.0.0.1 from FirstPort on. A search asks each
 *   of those ports which session it holds, and lists the open ones of the type searched for, so
 *   system link and LIVE player-match sessions are kept apart. LIVE's matchmaking service cannot
 *   be had: its stand-in is this same search on this machine.
 * - The host numbers the gamers, tells every gamer who joins and leaves, and relays each packet to
 *   the gamers it is meant for. When the host's session is disposed or its process goes away, the
 *   other gamers' sessions end.
 * - Events are raised, and packets sent and delivered, only in Update, on the game's thread.
 * - No LIVE service sends game invites here: only AcceptInvite, which the tests call, raises one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected
    }

    /// <summary>
    /// Empty in this stub, so sessions carry no properties and Find cannot filter on them; XNA's
    /// NetworkSessionProperties holds eight nullable integer slots that a search matches against.
    /// </summary>
    public class NetworkSessionProperties
    {
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        internal GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        internal NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class InviteAcceptedEventArgs : EventArgs
    {
        internal InviteAcceptedEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(string hostGamertag, int currentGamerCount, int port)
        {
            HostGamertag = hostGamertag;
            CurrentGamerCount = currentGamerCount;
            Port = port;
        }

        public string HostGamertag { get; private set; }
        public int CurrentGamerCount { get; private set; }
        internal int Port { get; private set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }
    }

    public sealed class NetworkSession : IDisposable
    {
        const int FirstPort = 31400;
        const int PortCount = 16;
        const byte Everyone = 255;

        static AvailableNetworkSession invitedSession;

        readonly NetworkSessionType type;
        readonly int maxGamers;
        readonly string gamertag;
        readonly TcpListener listener;
        readonly List<Link> links = new List<Link>();
        readonly ConcurrentQueue<Message> received = new ConcurrentQueue<Message>();
        readonly Queue<NetworkGamer> announcing = new Queue<NetworkGamer>();
        readonly List<Message> outbox = new List<Message>();
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<NetworkGamer> remoteGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        int gamerCount;
        byte nextId = 1;
        bool ended;
        bool disposed;
        long bytesSent;
        long bytesReceived;
        DateTime rateStart = DateTime.UtcNow;

        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        /// <summary>
        /// A hosted session, holding the host's own gamer.
        /// </summary>
        NetworkSession(NetworkSessionType type, int maxGamers, string gamertag, TcpListener listener)
            : this(type, maxGamers, gamertag)
        {
            this.listener = listener;
            Announce(new LocalNetworkGamer(this, 0, gamertag));
            new Thread(AcceptGamers) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A joined session: it fills once the host's welcome comes, in Update.
        /// </summary>
        NetworkSession(Link host, string gamertag)
            : this(NetworkSessionType.SystemLink, 0, gamertag)
        {
            links.Add(host);
            host.Listen(this);
        }

        /// <param name="gamertag">The local gamer's, which at the host is the host's.</param>
        NetworkSession(NetworkSessionType type, int maxGamers, string gamertag)
        {
            this.type = type;
            this.maxGamers = maxGamers;
            this.gamertag = gamertag;
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            RemoteGamers = new GamerCollection<NetworkGamer>(remoteGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
        }

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }
        public GamerCollection<NetworkGamer> RemoteGamers { get; private set; }
        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }
        /// <summary>
        /// Kept but never read here: when the host goes, each guest's session ends with
        /// HostEndedSession or Disconnected, whereas in XNA a session with host migration allowed
        /// picks a new host and carries on.
        /// </summary>
        public bool AllowHostMigration { get; set; }
        public int BytesPerSecondSent { get; private set; }
        public int BytesPerSecondReceived { get; private set; }

        /// <summary>
        /// privateGamerSlots and sessionProperties are ignored in this stub, unlike XNA, where
        /// private slots are held back for invited gamers and the properties are published for
        /// searches to match.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            string gamertag = FirstGamertag(localGamers);
            for (int port = FirstPort; port < FirstPort + PortCount; port++)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                // SO_REUSEADDR alone (Linux's numbers): it binds over connections still closing,
                // never over a live session, as .NET's ReuseAddress would.
                listener.Server.SetRawSocketOption(1, 2, BitConverter.GetBytes(1));
                try
                {
                    listener.Start();
                }
                catch (SocketException)
                {
                    continue;
                }
                return new NetworkSession(sessionType, maxGamers, gamertag, listener);
            }
            throw new InvalidOperationException("Every network session port of this machine is in use.");
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
            NetworkSessionProperties searchProperties)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            for (int port = FirstPort; port < FirstPort + PortCount; port++)
            {
                Link link = Link.Connect(port);
                if (link == null)
                    continue;
                link.Write(MessageKind.Query, new byte[0]);
                Message info = link.Read();
                link.Close();
                if (info == null || info.Kind != MessageKind.Info)
                    continue;

                BinaryReader reader = new BinaryReader(new MemoryStream(info.Payload));
                NetworkSessionType foundType = (NetworkSessionType)reader.ReadByte();
                int foundMaxGamers = reader.ReadByte();
                int foundGamerCount = reader.ReadByte();
                string foundHost = reader.ReadString();
                if (foundType == sessionType && foundGamerCount < foundMaxGamers)
                    found.Add(new AvailableNetworkSession(foundHost, foundGamerCount, port));
            }
            return new AvailableNetworkSessionCollection(found);
        }

        /// <summary>
        /// Asks the host to join; its answer comes in Update, so that a host and a guest in one
        /// process can meet. A full session ends at once, removed by the host.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            string gamertag = FirstGamertag(new[] { Gamer.SignedInGamers[PlayerIndex.One] });
            Link host = Link.Connect(availableSession.Port);
            if (host == null)
                throw new InvalidOperationException("The network session has ended.");
            host.Write(MessageKind.Join, Pack(writer => writer.Write(gamertag)));
            // The session comes back before the host has answered, so AllGamers and LocalGamers
            // stay empty until an Update handles the welcome. XNA's Join blocks until the session
            // is joined and throws NetworkSessionJoinException when the session is full. This stub
            // instead ends the session with RemovedByHost at a later Update.
            return new NetworkSession(host, gamertag);
        }

        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            if (invitedSession == null)
                throw new InvalidOperationException("No game invite has been accepted.");
            return Join(invitedSession);
        }

        /// <summary>
        /// What the LIVE service would do when a gamer accepts an invite to a session.
        /// </summary>
        internal static void AcceptInvite(SignedInGamer gamer, AvailableNetworkSession session)
        {
            invitedSession = session;
            if (InviteAccepted != null)
                InviteAccepted(null, new InviteAcceptedEventArgs(gamer));
        }

        /// <summary>
        /// Sends what the local gamers gave, announces the gamers who joined, hands out the packets
        /// received, and raises the events for all of it.
        /// </summary>
        public void Update()
        {
            if (disposed)
                return;

            foreach (Message packet in outbox)
            {
                if (listener != null)
                    Route(packet.Payload[0], packet.Payload[1], packet.Payload);
                else
                    links[0].Write(MessageKind.Data, packet.Payload);
            }
            outbox.Clear();

            AddAnnounced();

            Message message;
            while (!ended && !disposed && received.TryDequeue(out message))
            {
                if (listener != null)
                    HostReceive(message);
                else
                    GuestReceive(message);
            }

            double seconds = (DateTime.UtcNow - rateStart).TotalSeconds;
            if (seconds >= 1)
            {
                BytesPerSecondSent = (int)(Interlocked.Exchange(ref bytesSent, 0) / seconds);
                BytesPerSecondReceived = (int)(Interlocked.Exchange(ref bytesReceived, 0) / seconds);
                rateStart = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The host ends the session for everyone; a guest leaves it.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            foreach (Link link in links)
            {
                if (listener != null)
                    link.Write(MessageKind.End, new byte[0]);
                link.Close();
            }
            if (listener != null)
                listener.Stop();
        }

        internal void Send(LocalNetworkGamer sender, NetworkGamer recipient, byte[] data)
        {
            byte[] payload = new byte[data.Length + 2];
            payload[0] = sender.Id;
            payload[1] = recipient == null ? Everyone : recipient.Id;
            data.CopyTo(payload, 2);
            outbox.Add(new Message(null, MessageKind.Data, payload));
        }

        internal void CountSent(int bytes)
        {
            Interlocked.Add(ref bytesSent, bytes);
        }

        internal void CountReceived(Message message)
        {
            Interlocked.Add(ref bytesReceived, message.Payload.Length + Link.HeaderSize);
            received.Enqueue(message);
        }

        internal void LinkClosed(Link link)
        {
            received.Enqueue(new Message(link, MessageKind.Closed, null));
        }

        void HostReceive(Message message)
        {
            if (message.Kind == MessageKind.Join)
            {
                if (allGamers.Count >= maxGamers)
                {
                    message.From.Write(MessageKind.Refused, new byte[0]);
                    message.From.Close();
                    return;
                }
                NetworkGamer gamer = new NetworkGamer(this, nextId++, new BinaryReader(new MemoryStream(message.Payload)).ReadString());
                message.From.Gamer = gamer;
                message.From.Write(MessageKind.Welcome, Pack(writer =>
                {
                    writer.Write(gamer.Id);
                    writer.Write((byte)allGamers.Count);
                    foreach (NetworkGamer other in allGamers)
                    {
                        writer.Write(other.Id);
                        writer.Write(other.Gamertag);
                    }
                }));
                byte[] joined = Pack(writer =>
                {
                    writer.Write(gamer.Id);
                    writer.Write(gamer.Gamertag);
                });
                foreach (Link link in links)
                    link.Write(MessageKind.Joined, joined);
                links.Add(message.From);
                Interlocked.Increment(ref gamerCount);
                Add(gamer);
            }
            else if (message.Kind == MessageKind.Data && message.From.Gamer != null)
            {
                message.Payload[0] = message.From.Gamer.Id;
                Route(message.Payload[0], message.Payload[1], message.Payload);
            }
            else if (message.Kind == MessageKind.Closed && links.Remove(message.From))
            {
                foreach (Link link in links)
                    link.Write(MessageKind.Left, new[] { message.From.Gamer.Id });
                Remove(message.From.Gamer);
            }
        }

        void GuestReceive(Message message)
        {
            if (message.Kind == MessageKind.Welcome)
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(message.Payload));
                byte id = reader.ReadByte();
                for (int count = reader.ReadByte(); count > 0; count--)
                    Announce(new NetworkGamer(this, reader.ReadByte(), reader.ReadString()));
                Announce(new LocalNetworkGamer(this, id, gamertag));
                AddAnnounced();
            }
            else if (message.Kind == MessageKind.Joined)
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(message.Payload));
                byte id = reader.ReadByte();
                Interlocked.Increment(ref gamerCount);
                Add(new NetworkGamer(this, id, reader.ReadString()));
            }
            else if (message.Kind == MessageKind.Left)
            {
                Remove(allGamers.Find(gamer => gamer.Id == message.Payload[0]));
            }
            else if (message.Kind == MessageKind.Data)
            {
                Deliver(message.Payload[0], message.Payload[1], message.Payload);
            }
            else
            {
                ended = true;
                if (SessionEnded != null)
                {
                    NetworkSessionEndReason reason = message.Kind == MessageKind.End ? NetworkSessionEndReason.HostEndedSession
                        : message.Kind == MessageKind.Refused ? NetworkSessionEndReason.RemovedByHost : NetworkSessionEndReason.Disconnected;
                    SessionEnded(this, new NetworkSessionEndedEventArgs(reason));
                }
            }
        }

        /// <summary>
        /// At the host: hands a packet to the local gamer and passes it on to each guest it is meant for.
        /// </summary>
        void Route(byte senderId, byte recipientId, byte[] payload)
        {
            Deliver(senderId, recipientId, payload);
            foreach (Link link in links)
            {
                if (link.Gamer.Id != senderId && (recipientId == Everyone || recipientId == link.Gamer.Id))
                    link.Write(MessageKind.Data, payload);
            }
        }

        void Deliver(byte senderId, byte recipientId, byte[] payload)
        {
            NetworkGamer sender = allGamers.Find(gamer => gamer.Id == senderId);
            byte[] data = new byte[payload.Length - 2];
            Array.Copy(payload, 2, data, 0, data.Length);
            foreach (LocalNetworkGamer local in localGamers)
            {
                if (sender != null && local != sender && (recipientId == Everyone || recipientId == local.Id))
                    local.Deliver(sender, data);
            }
        }

        void Announce(NetworkGamer gamer)
        {
            announcing.Enqueue(gamer);
            Interlocked.Increment(ref gamerCount);
        }

        void AddAnnounced()
        {
            while (announcing.Count > 0)
                Add(announcing.Dequeue());
        }

        void Add(NetworkGamer gamer)
        {
            allGamers.Add(gamer);
            if (gamer.IsLocal)
                localGamers.Add((LocalNetworkGamer)gamer);
            else
                remoteGamers.Add(gamer);
            if (GamerJoined != null)
                GamerJoined(this, new GamerJoinedEventArgs(gamer));
        }

        void Remove(NetworkGamer gamer)
        {
            if (gamer == null || !allGamers.Remove(gamer))
                return;
            remoteGamers.Remove(gamer);
            Interlocked.Decrement(ref gamerCount);
            if (GamerLeft != null)
                GamerLeft(this, new GamerLeftEventArgs(gamer));
        }

        /// <summary>
        /// Runs at the host on a thread of its own: answers searches, and passes joins to Update.
        /// </summary>
        void AcceptGamers()
        {
            while (true)
            {
                Link link;
                try
                {
                    link = new Link(listener.AcceptTcpClient());
                }
                catch (Exception)
                {
                    return;
                }

                Message first = link.Read();
                if (first != null && first.Kind == MessageKind.Query)
                {
                    link.Write(MessageKind.Info, Pack(writer =>
                    {
                        writer.Write((byte)type);
                        writer.Write((byte)maxGamers);
                        writer.Write((byte)Volatile.Read(ref gamerCount));
                        writer.Write(gamertag);
                    }));
                    link.Close();
                }
                else if (first != null && first.Kind == MessageKind.Join)
                {
                    received.Enqueue(new Message(link, MessageKind.Join, first.Payload));
                    link.Listen(this);
                }
                else
                {
                    link.Close();
                }
            }
        }

        static string FirstGamertag(IEnumerable<SignedInGamer> gamers)
        {
            foreach (SignedInGamer gamer in gamers)
            {
                if (gamer != null)
                    return gamer.Gamertag;
            }
            throw new InvalidOperationException("A signed-in gamer is needed for a network session.");
        }

        static byte[] Pack(Action<BinaryWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
                write(writer);
            return stream.ToArray();
        }
    }
}
