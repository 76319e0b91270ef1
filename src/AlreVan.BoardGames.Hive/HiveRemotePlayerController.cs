/*
 * Polls the network session each frame for packets from the remote opponent. Each packet becomes
 * either a Hive ply or a Steam control message about quitting or rematches. Update first runs the
 * base update, then drains every local gamer's incoming queue into one shared PacketReader. A
 * packet that fails to parse as a ply is rewound and read again as a Steam message. After the
 * queues are drained, this remote player's turn mode decides whether a received non-pass ply is
 * enacted or only reported to the user.
 */
using System;
using Microsoft.Xna.Framework;
using AlreVan.BoardGames.Hive.AI;
using AlreVan.BoardGames.Hive.Plies;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam.Net;
using Steamworks;
using Steamworks.Messages;

namespace AlreVan.BoardGames.Hive
{
    public class HiveRemotePlayerController : HivePlayerController
    {
        /// <summary>
        /// Reused from packet to packet while packets parse as plies; it is swapped for a fresh
        /// reader only after a packet has been handled as a Steam message.
        /// </summary>
        PacketReader _packetReader;

        public HiveRemotePlayerController(IPlayer<HivePlayerData> player, HiveController gameController)
            : base(player, gameController)
        {
            _packetReader = new PacketReader();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Figure out if it is our turn.  If it is, we can get a network packet and enact it

            IHivePly plyReceived = null;

            // With no session, or a disposed one, nothing is read, so plyReceived stays null and
            // no ply is enacted this frame.
            if(GameController.GameData.NetworkSession != null && !GameController.GameData.NetworkSession.IsDisposed)
            {
                foreach (LocalNetworkGamer gamer in GameController.GameData.NetworkSession.LocalGamers)
                {
                    // Drains every queued packet. If several plies arrive in one frame, each
                    // overwrites plyReceived, and only the last one reaches the enactment check
                    // below.
                    while (gamer.IsDataAvailable)
                    {
                        NetworkGamer sender;

                        gamer.ReceiveData(_packetReader, out sender);

                        if (sender != null)
                        {
                            // Packets whose sender is a local gamer are skipped, so only data from
                            // the remote side is parsed.
                            if (!sender.IsLocal)
                            {
                                // Read a single value from the incoming packet.
                                try
                                {
                                    // The generic read works out the concrete ply type from the
                                    // packet. Any exception is taken to mean the packet is not a
                                    // ply, and control moves to the Steam message path.
                                    plyReceived = HivePly<HivePly_Pass>.Read(_packetReader);
                                }
                                catch (Exception)
                                {
                                    // Read into Steam game messages to determine the type...
                                    _packetReader.Position = 0; // Bad assumption here about their being a position reset in SteamMessageReader methods

                                    ISteamGameMessages steamMessage = SteamMessageReader.ReadSteamGameMessage(_packetReader);

                                    // A Steam message is acted on only when this player's session
                                    // has a game server id and the message carries the same id;
                                    // any other message is dropped.
                                    if (Player.Data.NetworkGamer.Session.SteamGameServerId != null && steamMessage.ServerID.allBits == Player.Data.NetworkGamer.Session.SteamGameServerId.Value.allBits)
                                    {
                                        switch (steamMessage.MessageType)
                                        {
                                            case EMessage.EMsgServerFailed:
                                                {
                                                    break;
                                                }

                                            case EMessage.EMsgClientQuit:
                                                {
                                                    // The opponent quit, so this controller's network
                                                    // gamer is removed from the session.
                                                    GameController.GameData.NetworkSession.RemoveRemoteGamer(this.Player.Data.NetworkGamer);
                                                    break;
                                                }

                                            case EMessage.EMsgChatRematchRequest:
                                                {
                                                    MsgRematchRequest_t networkMessageRematchRequest = (MsgRematchRequest_t)steamMessage;
                                                    // If Accepted is true, the remote player's rematch
                                                    // request is passed on to the game controller; if
                                                    // false, the rematch is declined on their behalf.
                                                    if(networkMessageRematchRequest.Accepted)
                                                    {
                                                        GameController.RequestRematch(Player);
                                                    }
                                                    else
                                                    {
                                                        GameController.DeclineRematch(Player);
                                                    }
                                                    break;
                                                }

                                            default:
                                                break;
                                        }
                                    }

                                    // A new reader replaces the used one, so the next packet does
                                    // not start from this message's reader state.
                                    _packetReader = new PacketReader();
                                }
                            }
                        }
                    }
                }
            }

            // Pass plies are never enacted here. Any other received ply is enacted only while this
            // remote player's turn mode is something other than Inactive.
            if (Player.Data.TurnMode != TurnMode.Inactive)
            {
                if(null != plyReceived && !(plyReceived is HivePly_Pass))
                {
                    EnactPly(plyReceived);
                }
            }
            else if (null != plyReceived && !(plyReceived is HivePly_Pass))
            {
                // When this remote player is Inactive, the turn belongs to the local side. A
                // non-pass ply from the remote side is then dropped, and the user is warned for
                // seven seconds.
                MessageBoxUtil.Notify("We received a turn from the other player, but it is YOUR turn.  Ignoring their message for now.\n\nThis may indicate a problem where your game has become out-of-sync. Please contact support@puzzleworks.example", 7000);
            }
        }
    }
}
