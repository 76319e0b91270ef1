using System.Collections.Generic;
using Steamworks;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// The session's gamer on this machine: it sends packets to the other gamers and receives theirs.
    /// </summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        /// <summary>
        /// Packets in arrival order, each with its sender; filled by
        /// NetworkSession.ReceiveIncomingPackets.
        /// </summary>
        private readonly Queue<KeyValuePair<NetworkGamer, byte[]>> _receivedPackets = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, uint steamAccountId, string displayName)
            : base(session, steamAccountId, displayName)
        {
        }

        /// <summary>
        /// Whether a packet from another gamer waits to be read.
        /// </summary>
        public bool IsDataAvailable
        {
            get
            {
                // Pulls Steam's waiting packets first, so polling only this property keeps the
                // queue current.
                Session.ReceiveIncomingPackets();
                return _receivedPackets.Count > 0;
            }
        }

        /// <summary>
        /// Reads the next waiting packet into the reader (from its start) and tells who sent it.
        /// Returns the packet's length; 0 and no sender when nothing waits.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            if (_receivedPackets.Count == 0)
            {
                sender = null;
                return 0;
            }

            KeyValuePair<NetworkGamer, byte[]> packet = _receivedPackets.Dequeue();
            data.Fill(packet.Value);
            sender = packet.Key;
            // This is the packet's length: an empty packet also returns 0, but it comes with a
            // sender.
            return packet.Value.Length;
        }

        /// <summary>
        /// Sends what was written to every other gamer in the session, as Steam P2P packets, and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            // Taken before sending, so the writer is emptied even when no other gamer is in the
            // session.
            byte[] packet = data.TakeData();
            // Only the Reliable flag decides; every other option is sent unreliably.
            EP2PSend sendType = ((options & SendDataOptions.Reliable) != 0)
                ? EP2PSend.k_EP2PSendReliable
                : EP2PSend.k_EP2PSendUnreliable;

            foreach (NetworkGamer gamer in Session.AllGamers)
            {
                if (!gamer.IsLocal)
                {
                    NetworkSession.SendPacket(gamer.SteamId.allBits, packet, sendType);
                }
            }
        }

        internal void EnqueueReceivedPacket(NetworkGamer sender, byte[] packet)
        {
            _receivedPackets.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(sender, packet));
        }
    }
}
