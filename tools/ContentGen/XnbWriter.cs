using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ContentGen
{
    /// <summary>
    /// Writes an uncompressed XNB file as MonoGame's ContentManager reads it (ContentManager.GetContentReaderFromXnb,
    /// ContentReader.ReadAsset): "XNB", platform 'd' (DesktopGL), version 5, flags (HiDef), file size, the type
    /// reader names, the shared resource count, the primary object, then the shared resources.
    /// </summary>
    public class XnbWriter
    {
        const string GraphicsAssembly = ", Microsoft.Xna.Framework.Graphics, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553";
        const string FrameworkAssembly = ", Microsoft.Xna.Framework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=842cf8be1de50553";

        public const string ModelReader = "Microsoft.Xna.Framework.Content.ModelReader" + GraphicsAssembly;
        public const string EffectReader = "Microsoft.Xna.Framework.Content.EffectReader" + GraphicsAssembly;
        public const string VertexBufferReader = "Microsoft.Xna.Framework.Content.VertexBufferReader" + GraphicsAssembly;
        public const string VertexDeclarationReader = "Microsoft.Xna.Framework.Content.VertexDeclarationReader" + GraphicsAssembly;
        public const string IndexBufferReader = "Microsoft.Xna.Framework.Content.IndexBufferReader" + GraphicsAssembly;
        public const string StringReader = "Microsoft.Xna.Framework.Content.StringReader" + FrameworkAssembly;
        public const string SoundEffectReader = "Microsoft.Xna.Framework.Content.SoundEffectReader" + FrameworkAssembly;

        readonly List<string> readers = new List<string>();
        readonly List<Action<BinaryWriter>> sharedResources = new List<Action<BinaryWriter>>();

        /// <summary>The body writer of the primary object and of the shared resources.</summary>
        public BinaryWriter Body { get; } = new BinaryWriter(new MemoryStream(), Encoding.UTF8);

        /// <summary>The 1-based type reader index of <paramref name="readerName"/>, added on first use.</summary>
        public int ReaderIndex(string readerName)
        {
            int i = readers.IndexOf(readerName);
            if (i < 0)
            {
                readers.Add(readerName);
                i = readers.Count - 1;
            }
            return i + 1;
        }

        /// <summary>Writes the type reader index that starts an object (ContentReader.InnerReadObject).</summary>
        public void WriteObjectHeader(string readerName)
        {
            Write7BitEncodedInt(Body, ReaderIndex(readerName));
        }

        /// <summary>Writes a null object reference (type reader index 0).</summary>
        public void WriteNullObject()
        {
            Write7BitEncodedInt(Body, 0);
        }

        /// <summary>Writes a string object (StringReader).</summary>
        public void WriteStringObject(string value)
        {
            WriteObjectHeader(StringReader);
            Body.Write(value);
        }

        /// <summary>
        /// Adds a shared resource written after the primary object and writes its 1-based reference.
        /// The writer must write the object's type reader index and data.
        /// </summary>
        public void WriteSharedResource(Action<BinaryWriter> writeObject)
        {
            sharedResources.Add(writeObject);
            Write7BitEncodedInt(Body, sharedResources.Count);
        }

        /// <summary>Writes the whole XNB file.</summary>
        public void Save(string path)
        {
            // Shared resources are written after the primary object; their type readers must be known first.
            var shared = new BinaryWriter(new MemoryStream(), Encoding.UTF8);
            var body = Body;
            foreach (var writeObject in sharedResources)
            {
                writeObject(shared);
            }

            var content = new BinaryWriter(new MemoryStream(), Encoding.UTF8);
            Write7BitEncodedInt(content, readers.Count);
            foreach (var reader in readers)
            {
                content.Write(reader);
                content.Write(0); // type reader version
            }
            Write7BitEncodedInt(content, sharedResources.Count);
            content.Write(((MemoryStream)body.BaseStream).ToArray());
            content.Write(((MemoryStream)shared.BaseStream).ToArray());
            byte[] contentBytes = ((MemoryStream)content.BaseStream).ToArray();

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = new BinaryWriter(File.Create(path)))
            {
                file.Write((byte)'X');
                file.Write((byte)'N');
                file.Write((byte)'B');
                file.Write((byte)'d');   // DesktopGL
                file.Write((byte)5);     // XNB version
                file.Write((byte)0x01);  // flags: HiDef, not compressed
                file.Write(10 + contentBytes.Length);
                file.Write(contentBytes);
            }
        }

        public static void Write7BitEncodedInt(BinaryWriter writer, int value)
        {
            uint v = (uint)value;
            while (v >= 0x80)
            {
                writer.Write((byte)(v | 0x80));
                v >>= 7;
            }
            writer.Write((byte)v);
        }
    }
}
