/*
 * Part of the stand-in for XNA 3.1's Microsoft.Xna.Framework.Net (see NetworkSession.cs): one TCP
 * connection between a session's host and another process on this machine. Each message is framed
 * as its length, its kind and its payload; a reader thread hands the messages to the session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Microsoft.Xna.Framework.Net
{
    enum MessageKind : byte
    {
        Closed,
        Query,
        Info,
        Join,
        Welcome,
        Refused,
        Joined,
        Left,
        Data,
        End
    }

    sealed class Message
    {
        public Message(Link from, MessageKind kind, byte[] payload)
        {
            From = from;
            Kind = kind;
            Payload = payload;
        }

        public Link From { get; private set; }
        public MessageKind Kind { get; private set; }
        public byte[] Payload { get; private set; }
    }

    sealed class Link
    {
        public const int HeaderSize = 5;

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly BinaryReader reader;
        NetworkSession session;

        public Link(TcpClient client)
        {
            this.client = client;
            client.NoDelay = true;
            client.ReceiveTimeout = 5000;
            stream = client.GetStream();
            reader = new BinaryReader(stream);
        }

        /// <summary>
        /// The gamer at the other end, as the host numbered them.
        /// </summary>
        public NetworkGamer Gamer { get; set; }

        /// <summary>
        /// Connects to a port of this machine, or answers null where nothing listens.
        /// </summary>
        public static Link Connect(int port)
        {
            TcpClient client = new TcpClient();
            try
            {
                if (client.ConnectAsync(IPAddress.Loopback, port).Wait(1000))
                    return new Link(client);
            }
            catch (AggregateException)
            {
            }
            client.Close();
            return null;
        }

        /// <summary>
        /// Writes one message; a connection already gone is left to the reader to report.
        /// </summary>
        public void Write(MessageKind kind, byte[] payload)
        {
            byte[] frame = new byte[HeaderSize + payload.Length];
            BitConverter.GetBytes(payload.Length + 1).CopyTo(frame, 0);
            frame[4] = (byte)kind;
            payload.CopyTo(frame, HeaderSize);
            try
            {
                stream.Write(frame, 0, frame.Length);
                if (session != null)
                    session.CountSent(frame.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// Reads one message, or answers null once the connection is closed.
        /// </summary>
        public Message Read()
        {
            try
            {
                int length = reader.ReadInt32();
                MessageKind kind = (MessageKind)reader.ReadByte();
                byte[] payload = reader.ReadBytes(length - 1);
                return payload.Length == length - 1 ? new Message(this, kind, payload) : null;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return null;
            }
        }

        /// <summary>
        /// Hands every message from now on to the session, then tells it when the connection closes.
        /// </summary>
        public void Listen(NetworkSession session)
        {
            this.session = session;
            client.ReceiveTimeout = 0;
            new Thread(() =>
            {
                Message message;
                while ((message = Read()) != null)
                    session.CountReceived(message);
                session.LinkClosed(this);
            }) { IsBackground = true }.Start();
        }

        public void Close()
        {
            client.Close();
        }
    }
}
