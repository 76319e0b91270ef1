#region

using System.IO;
using System.Runtime.InteropServices; // Marshal

#endregion

namespace Steamworks.Messages
{
    // Extracted here into another class to allow me to
    // keep the structure definitions looking nice
    public static class SteamMessageReader
    {
        // Top-level function which will read in a game message
        // from a given reader object is possible, then return
        // it as a valid class instance.
        public static ISteamGameMessages ReadSteamGameMessage(this BinaryReader reader)
        {
            // First thing in any message is the enum, do an initial read and check this
            var enumType = (EMessage) reader.ReadInt32();

            // Rewind to the start of the stream again, since next function will need to be
            // able to read the first enum block
            reader.BaseStream.Position = 0;

            // Setup a message class instance to be passed back
            ISteamGameMessages messageInstance = null;

            // What's the big verbose switch statement do?
            // Reads a different structure type back for each relevant case
            switch (enumType)
            {
                // Only these three message types are decoded. Any other enum value leaves
                // messageInstance null. Each typed read starts again from position 0, so the enum
                // is part of the structure being filled.
                case EMessage.k_EMsgClientInitiateConnection:
                    messageInstance = ReadTypedGameMessage<MsgClientInitiateConnection_t>(reader);
                    break;
                case EMessage.k_EMsgClientLeavingServer:
                    messageInstance = ReadTypedGameMessage<MsgClientLeavingServer_t>(reader);
                    break;
                case EMessage.k_EMsgRematchRequest:
                    messageInstance = ReadTypedGameMessage<MsgRematchRequest_t>(reader);
                    break;
            }

            // Return the message after all is done.  Might be null if it was a failure somewhere.
            return messageInstance;
        }

        /// <summary>
        /// Fills TType from exactly Marshal.SizeOf(TType) bytes, taken straight from BaseStream at
        /// its current position. The field order in TType therefore fixes which bytes land in which
        /// field.
        /// </summary>
        private static TType ReadTypedGameMessage<TType>(BinaryReader reader)
        {
            // Make sure we get the exact size of the target structure so we can
            // totally fill it from the raw binary data, and albeit a bit naughty
            // it's just a byte array, so fill it
            var byteVersion = new byte[Marshal.SizeOf(typeof (TType))];
            var offset = 0;
            // Stream.Read can return fewer bytes than asked for, so keep reading until the buffer
            // is full.
            while (offset < byteVersion.Length)
            {
                var bytesRead = reader.BaseStream.Read(byteVersion, offset, byteVersion.Length - offset);
                // At the end of the stream, stop early. Unfilled bytes stay zero, so a short
                // message yields zeroed trailing fields rather than an error.
                if (bytesRead <= 0) break;
                offset += bytesRead;
            }

            // Now pin it in memory so we can use it from C
            var pinnedHandle = GCHandle.Alloc(byteVersion, GCHandleType.Pinned);
            // PtrToStructure copies into a new value, so the buffer no longer needs to stay pinned
            // once this returns.
            var messageInstance = (TType) Marshal.PtrToStructure(
                pinnedHandle.AddrOfPinnedObject(),
                typeof (TType));
            pinnedHandle.Free();

            // Return what we've got
            return messageInstance;
        }
    }
}
