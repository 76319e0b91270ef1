using System.IO;
using System.Runtime.InteropServices;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam.Net;
using Steamworks;
using Steamworks.Messages;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// What an online game sends as P2P packets: the plies (HivePlayerController writes them with a PacketWriter,
    /// HiveRemotePlayerController reads them from a PacketReader) and the rematch message (sent as its C structure,
    /// read with SteamMessageReader once the packet is found not to be a ply).
    /// </summary>
    [Collection("Game")]   // plies come from the pools the game's threads use
    public class OnlinePacketTests
    {
        [Fact]
        public void EachKindOfPlyArrivesAsItWasSent()
        {
            HivePly_Placement placement = Factory<HivePly_Placement>.Create(BoardCoord2D.Get(2, -3));
            placement.PieceTypeToPlace = HiveGamePieceType.Grasshopper;
            IHivePly[] plies = { Factory<HivePly_Pass>.Create(true), placement, Factory<HivePly_Movement>.Create(BoardCoord2D.Get(0, 0), BoardCoord2D.Get(-1, 4)) };

            foreach (IHivePly sent in plies)
            {
                PacketWriter writer = new PacketWriter();
                sent.Write(writer);
                // ToArray copies only the bytes written, not the stream's spare capacity.
                PacketReader reader = Carry(((MemoryStream)writer.BaseStream).ToArray());

                // Read is static on the ply type. The packet's own bytes must decide which kind of
                // ply comes back, so the type check below holds for every kind sent.
                IHivePly received = HivePly<HivePly_Pass>.Read(reader);
                Assert.Equal(sent.GetType(), received.GetType());
                Assert.Equal(sent.ToShortString(), received.ToShortString());
                // Every byte written must be read back, no more and no fewer.
                Assert.Equal(reader.BaseStream.Length, reader.Position);
            }
        }

        [Fact]
        public void ARematchRequestIsNoPlyAndReadsBackAsTheRematchMessage()
        {
            CSteamID server = new CSteamID(0x0140000000000007UL);
            MsgRematchRequest_t sent = new MsgRematchRequest_t(server, true);
            byte[] packet = new byte[Marshal.SizeOf(typeof(MsgRematchRequest_t))];
            GCHandle pinned = GCHandle.Alloc(packet, GCHandleType.Pinned);
            Marshal.StructureToPtr(sent, pinned.AddrOfPinnedObject(), false);
            // The structure is already copied into the array, so the pin can be released before
            // the packet is read.
            pinned.Free();

            PacketReader reader = Carry(packet);
            // A rematch packet must be refused as a ply, which is what sends the online reader on
            // to the message reader.
            Assert.Throws<InvalidDataException>(() => HivePly<HivePly_Pass>.Read(reader));
            // The failed ply read has moved the position, so the message reader must start again
            // from byte zero.
            reader.Position = 0;
            ISteamGameMessages received = SteamMessageReader.ReadSteamGameMessage(reader);

            Assert.Equal(EMessage.EMsgChatRematchRequest, received.MessageType);
            Assert.Equal(server.allBits, received.ServerID.allBits);
            Assert.True(((MsgRematchRequest_t)received).Accepted);
        }

        /// <summary>The packet as the other machine's reader holds it.</summary>
        static PacketReader Carry(byte[] packet)
        {
            PacketReader reader = new PacketReader();
            reader.BaseStream.Write(packet, 0, packet.Length);
            // Writing leaves the position at the end, so it is rewound to read from the first
            // byte.
            reader.Position = 0;
            return reader;
        }
    }
}
