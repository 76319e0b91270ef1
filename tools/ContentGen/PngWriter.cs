/*
 * Builds a PNG file from a callback that gives the colour of each pixel. It lays out unfiltered
 * scanlines, zlib-compresses them as a whole and writes the signature, then IHDR, a single IDAT
 * and IEND chunks. Each chunk has a big-endian length and a CRC-32 over its type and data.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ContentGen
{
    /// <summary>Writes an 8-bit RGBA PNG (colour type 6, no interlace), which Texture2D.FromStream reads.</summary>
    public static class PngWriter
    {
        /// <summary>
        /// rgbaAt(x, y) returns 0xRRGGBBAA, split here from the high byte down. Each row takes 1 +
        /// 4*width bytes, so a width of 2 gives 9 bytes per row.
        /// </summary>
        public static void Save(string path, int width, int height, Func<int, int, uint> rgbaAt)
        {
            // Raw scanlines: filter byte 0, then RGBA per pixel.
            var raw = new byte[(width * 4 + 1) * height];
            int i = 0;
            for (int y = 0; y < height; y++)
            {
                raw[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    uint rgba = rgbaAt(x, y);
                    raw[i++] = (byte)(rgba >> 24);
                    raw[i++] = (byte)(rgba >> 16);
                    raw[i++] = (byte)(rgba >> 8);
                    raw[i++] = (byte)rgba;
                }
            }

            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                // leaveOpen keeps the memory stream usable after the zlib stream is disposed. That
                // disposal flushes the last compressed block, so ToArray must come after the inner
                // using block ends.
                using (var z = new ZLibStream(ms, CompressionLevel.SmallestSize, true))
                {
                    z.Write(raw, 0, raw.Length);
                }
                compressed = ms.ToArray();
            }

            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // RGBA
            header[10] = 0; // deflate
            header[11] = 0; // adaptive filtering
            header[12] = 0; // no interlace

            // Creates missing folders on the way, such as the 2dTiles subfolder under Textures.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
            {
                file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                WriteChunk(file, "IHDR", header);
                WriteChunk(file, "IDAT", compressed);
                WriteChunk(file, "IEND", Array.Empty<byte>());
            }
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteBigEndian(len, 0, (uint)data.Length);
            s.Write(len);
            byte[] typeBytes = Encoding.ASCII.GetBytes(type);
            s.Write(typeBytes);
            s.Write(data);
            // The CRC covers the type bytes and then the data, but not the length. It is seeded
            // with all ones, carried across both calls, then inverted.
            uint crc = Crc32(typeBytes, 0xFFFFFFFFu);
            crc = Crc32(data, crc) ^ 0xFFFFFFFFu;
            var crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc);
            s.Write(crcBytes);
        }

        /// <summary>
        /// PNG stores every multi-byte integer most significant byte first.
        /// </summary>
        static void WriteBigEndian(byte[] b, int offset, uint v)
        {
            b[offset] = (byte)(v >> 24);
            b[offset + 1] = (byte)(v >> 16);
            b[offset + 2] = (byte)(v >> 8);
            b[offset + 3] = (byte)v;
        }

        /// <summary>
        /// Bitwise reflected CRC-32 with polynomial 0xEDB88320 and no lookup table. The caller
        /// supplies the running value and applies the initial and final inversion.
        /// </summary>
        static uint Crc32(byte[] data, uint crc)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            return crc;
        }
    }
}
