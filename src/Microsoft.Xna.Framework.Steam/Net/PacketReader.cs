using System.IO;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// Reads the data of one received packet (a BinaryReader over a buffer that LocalNetworkGamer.ReceiveData
    /// refills with each packet, starting at position 0).
    /// </summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// The read position in the current packet.
        /// </summary>
        public int Position
        {
            // Packets are byte arrays, so every position in one fits in an int.
            get { return (int)BaseStream.Position; }
            set { BaseStream.Position = value; }
        }

        /// <summary>
        /// Replaces the buffer's content with one packet and rewinds to its start.
        /// </summary>
        internal void Fill(byte[] packet)
        {
            MemoryStream buffer = (MemoryStream)BaseStream;
            // Truncate first, so bytes from a longer earlier packet don't linger past this
            // packet's end.
            buffer.SetLength(0);
            buffer.Write(packet, 0, packet.Length);
            // Write left the position at the end, where reads would find nothing.
            buffer.Position = 0;
        }
    }
}
