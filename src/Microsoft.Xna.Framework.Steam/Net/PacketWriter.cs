using System.IO;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// Builds the data of one packet (a BinaryWriter over a growing buffer). LocalNetworkGamer.SendData sends
    /// what was written and empties the writer for the next packet.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        /// <summary>
        /// Takes the bytes written so far and empties the writer.
        /// </summary>
        internal byte[] TakeData()
        {
            // Flush so everything written has reached the stream before it is copied.
            Flush();
            MemoryStream buffer = (MemoryStream)BaseStream;
            byte[] data = buffer.ToArray();
            // ToArray made a copy, so clearing the buffer leaves the returned array intact and the
            // next packet starts empty at position 0.
            buffer.SetLength(0);
            return data;
        }
    }
}
