/*
 * Part of the stand-in for XNA 3.1's Microsoft.Xna.Framework.Net (see NetworkSession.cs): the
 * gamers of a session and the local gamer's packet inbox.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : NetworkGamer
    {
        internal GamerCollection(IList<T> gamers)
            : base(gamers)
        {
        }
    }

    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(NetworkSession session, byte id, string gamertag)
        {
            Session = session;
            Id = id;
            Gamertag = gamertag;
        }

        internal NetworkSession Session { get; private set; }

        /// <summary>
        /// The host is gamer 0; the host numbers the others as they join.
        /// </summary>
        internal byte Id { get; private set; }

        public bool IsHost
        {
            get { return Id == 0; }
        }

        public virtual bool IsLocal
        {
            get { return false; }
        }

        /// <summary>
        /// There are no headsets here.
        /// </summary>
        public bool IsTalking
        {
            get { return false; }
        }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, byte id, string gamertag)
            : base(session, id, gamertag)
        {
        }

        public override bool IsLocal
        {
            get { return true; }
        }

        public bool IsDataAvailable
        {
            get { return inbox.Count > 0; }
        }

        /// <summary>
        /// Sends the packet to every other gamer of the session at the next Update, emptying the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            Session.Send(this, null, data.TakeData());
        }

        /// <summary>
        /// Sends the packet to one gamer at the next Update, emptying the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            Session.Send(this, recipient, data.TakeData());
        }

        /// <summary>
        /// Fills the reader with the oldest packet received, and tells who sent it.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet = inbox.Dequeue();
            data.SetData(packet.Value);
            sender = packet.Key;
            return packet.Value.Length;
        }

        internal void Deliver(NetworkGamer sender, byte[] data)
        {
            inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(sender, data));
        }
    }
}
