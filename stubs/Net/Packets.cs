/*
 * Part of the stand-in for XNA 3.1's Microsoft.Xna.Framework.Net (see NetworkSession.cs): the
 * packet writer and reader that the game fills and reads, and the options it sends with.
 */
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// Every packet travels over TCP here, so each option is delivered reliably and in order.
    /// </summary>
    public enum SendDataOptions
    {
        None,
        Reliable,
        InOrder,
        ReliableInOrder,
        Chat
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        public int Length
        {
            get { return (int)BaseStream.Length; }
        }

        public void Write(Vector2 value)
        {
            Write(value.X);
            Write(value.Y);
        }

        /// <summary>
        /// Hands out what was written and empties the writer, as sending a packet does.
        /// </summary>
        internal byte[] TakeData()
        {
            Flush();
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] data = stream.ToArray();
            stream.SetLength(0);
            return data;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        public int Length
        {
            get { return (int)BaseStream.Length; }
        }

        public Vector2 ReadVector2()
        {
            float x = ReadSingle();
            return new Vector2(x, ReadSingle());
        }

        /// <summary>
        /// Replaces what the reader holds with one received packet, read from its start.
        /// </summary>
        internal void SetData(byte[] data)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
        }
    }
}
