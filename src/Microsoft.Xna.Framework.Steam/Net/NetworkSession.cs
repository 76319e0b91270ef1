using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Steamworks;
using Steamworks.Messages;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// A multiplayer session, as XNA's, carried by Steam:
    /// - the gamers are the members of a Steam lobby, the host is the lobby's owner, the session properties
    ///   are lobby data and a gamer's ready state is lobby member data;
    /// - packets are Steam P2P packets;
    /// - to play, the host starts a Steam game server (StartGame) and every gamer, the host too, connects to it
    ///   (ConnectToSteamGameServer). The server tells its clients when the game ends; clients tell it when they leave.
    /// The game code lists the lobbies itself, and hands the session the created lobby's id (SteamLobbyId)
    /// and the game server's id (ConnectToSteamGameServer).
    /// </summary>
    public class NetworkSession : IDisposable
    {
        #region Constants
        // The host's game server ports (those of Valve's SpaceWar sample)
        private const ushort GAME_SERVER_AUTHENTICATION_PORT = 8766;
        private const ushort GAME_SERVER_PORT = 27015;
        private const ushort GAME_SERVER_MASTER_SERVER_UPDATER_PORT = 27016;

        /// <summary>
        /// Player and game-server packets all use this one channel; they are told apart by sender.
        /// </summary>
        private const int P2P_CHANNEL = 0;
        #endregion

        #region Fields
        /// <summary>
        /// Static, so each invite is announced only once per process, across sessions.
        /// </summary>
        private static CSteamID? _lastAnnouncedInvite;
        /// <summary>
        /// Guards the SteamGameJoinRequest hook so that ProcessInvites subscribes only once.
        /// </summary>
        private static bool _isListeningForJoinRequests;

        /// <summary>
        /// Always holds the local gamer, first, plus one entry per remote lobby member.
        /// </summary>
        private readonly List<NetworkGamer> _allGamers = new List<NetworkGamer>();
        private readonly LocalNetworkGamer _localGamer;
        /// <summary>
        /// True for Create; decides the host until Steam names a lobby owner.
        /// </summary>
        private readonly bool _isCreator;
        /// <summary>
        /// Account ids removed by RemoveRemoteGamer while still in the lobby; they stay out of
        /// AllGamers until they leave the lobby.
        /// </summary>
        private readonly HashSet<uint> _removedGamers = new HashSet<uint>();
        /// <summary>
        /// Full Steam ids of the clients connected to this machine's game server (host only).
        /// </summary>
        private readonly HashSet<ulong> _gameServerClients = new HashSet<ulong>();

        private NetworkSessionProperties _sessionProperties;
        private CSteamID? _steamLobbyId;
        /// <summary>
        /// The lobby owner at the last refresh; comparing against it detects that the host left.
        /// </summary>
        private uint? _lastKnownHost;
        /// <summary>
        /// Set only once the game server has initialized. Update and Dispose check it before
        /// touching the server.
        /// </summary>
        private bool _isGameServerHost;
        #endregion

        #region Events
        /// <summary>
        /// A Steam invitation to a lobby was accepted (on the command line or through the Steam overlay).
        /// </summary>
        public static event EventHandler<InviteAcceptedEventArgs> InviteAccepted;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;
        public event EventHandler<GameStartedEventArgs> GameStarted;
        public event EventHandler<GameEndedEventArgs> GameEnded;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;
        #endregion

        #region Constructor
        /// <summary>
        /// Create and JoinLobby send the Steam request first, then build the session here. The new
        /// session becomes Current, replacing any earlier one.
        /// </summary>
        private NetworkSession(bool isCreator, NetworkSessionProperties sessionProperties, CSteamID? steamLobbyId)
        {
            _isCreator = isCreator;
            _sessionProperties = sessionProperties;
            _steamLobbyId = steamLobbyId;
            SessionState = NetworkSessionState.Lobby;

            // The local gamer is the Steam user; the callers check that Steam is initialized.
            _localGamer = new LocalNetworkGamer(this, Steamworks.Steam.GetUserAccountID(), Steamworks.Steam.GetPlayersName());
            _allGamers.Add(_localGamer);

            // These are static events, so Dispose must remove them, or this session keeps reacting
            // and stays reachable.
            Steamworks.Steam.SteamLobbyEnteredEvent += OnSteamLobbyEntered;
            Steamworks.Steam.SteamLobbyChatUpdatedEvent += OnSteamLobbyChatUpdated;
            Steamworks.Steam.SteamLobbyDataUpdatedEvent += OnSteamLobbyDataUpdated;

            Current = this;
        }
        #endregion

        #region Creating and joining
        /// <summary>
        /// Creates a session: asks Steam for a lobby of maxGamers members, listed publicly unless all the
        /// slots left for others are private. Steam answers with its lobby-created callback; the game then
        /// hands the lobby's id to SteamLobbyId.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            if (!Steamworks.Steam.HasInitialized)
            {
                throw new GamerPrivilegeException("Online play needs Steam running, with a user signed in.");
            }

            // Counted only to work out the slots left for others.
            int localGamerCount = 0;
            foreach (SignedInGamer gamer in localGamers)
            {
                localGamerCount++;
            }
            // Public when some non-private slot is left for others. For example, with 8 gamers and
            // 1 local: 2 private gives 2 < 7, public; 7 private gives 7 < 7 false, private.
            ELobbyType lobbyType = (privateGamerSlots < maxGamers - localGamerCount)
                ? ELobbyType.k_ELobbyTypePublic
                : ELobbyType.k_ELobbyTypePrivate;
            // The lobby id arrives asynchronously. Until the game sets SteamLobbyId, only the
            // local gamer is in the session, and the host is decided by _isCreator.
            Steamworks.Steam.Matchmaking.CreateLobby((int)lobbyType, maxGamers);

            // No lobby id yet, so gamer refreshes wait for the SteamLobbyId setter.
            return new NetworkSession(true, sessionProperties, null);
        }

        /// <summary>
        /// Joins a session found in the lobby list. Steam answers with its lobby-entered callback.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            return JoinLobby(availableSession.SteamLobbyId, availableSession.SessionProperties);
        }

        /// <summary>
        /// Joins the lobby of the last accepted Steam invitation.
        /// </summary>
        public static NetworkSession JoinInvited(int maxLocalGamers)
        {
            // The invite isn't cleared here, so JoinInvited can join the same lobby again.
            if (Steamworks.Steam.LastLobbyInvite == null)
            {
                throw new InvalidOperationException("There is no accepted invitation to join.");
            }
            CSteamID lobby = Steamworks.Steam.LastLobbyInvite.Value;
            // Read from the lobby data now. For non-hosts they are read again on each lobby data
            // update.
            return JoinLobby(lobby, NetworkSessionProperties.FromSteamLobby(lobby));
        }

        private static NetworkSession JoinLobby(CSteamID lobby, NetworkSessionProperties sessionProperties)
        {
            if (!Steamworks.Steam.HasInitialized)
            {
                throw new NetworkException("Online play needs Steam running, with a user signed in.");
            }
            // The lobby id is known at once, so lobby events are matched from the start. The
            // member list fills on the lobby-entered callback.
            Steamworks.Steam.Matchmaking.JoinLobby(lobby.allBits);
            return new NetworkSession(false, sessionProperties, lobby);
        }

        /// <summary>
        /// Ends a session search: the search's IAsyncResult is a Task, whose result this waits for and returns.
        /// </summary>
        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            // Blocks until the search Task finishes. A Task of any other result type fails the
            // cast.
            return ((Task<AvailableNetworkSessionCollection>)result).Result;
        }

        /// <summary>
        /// Raises InviteAccepted for a Steam lobby invitation not yet announced, now and whenever Steam
        /// reports that the user accepted one.
        /// </summary>
        public static void ProcessInvites()
        {
            if (!_isListeningForJoinRequests)
            {
                // Runs ProcessInvites again on each Steam join request, so invites are announced
                // then too, not only when this is polled.
                Steamworks.Steam.SteamGameJoinRequest += delegate { ProcessInvites(); };
                _isListeningForJoinRequests = true;
            }

            CSteamID? invite = Steamworks.Steam.LastLobbyInvite;
            // Compared by full id: the same invite is announced once, and a different lobby is
            // announced again.
            if (invite != null && (_lastAnnouncedInvite == null || _lastAnnouncedInvite.Value.allBits != invite.Value.allBits))
            {
                _lastAnnouncedInvite = invite;
                if (InviteAccepted != null)
                {
                    // Static event, so the sender is null.
                    InviteAccepted(null, new InviteAcceptedEventArgs());
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The session most recently created or joined, while it is not disposed.
        /// </summary>
        internal static NetworkSession Current { get; private set; }

        public bool IsDisposed { get; private set; }

        public NetworkSessionState SessionState { get; private set; }

        public bool AllowHostMigration { get; set; }

        /// <summary>
        /// Whether the lobby stays open to joiners while the game is played.
        /// </summary>
        public bool AllowJoinInProgress { get; set; }

        public bool IsHost
        {
            get { return _localGamer.IsHost; }
        }

        public NetworkGamer Host
        {
            // Null while the lobby owner isn't in AllGamers yet.
            get { return _allGamers.Find(gamer => gamer.IsHost); }
        }

        public GamerCollection<NetworkGamer> AllGamers
        {
            // A snapshot: later joins and leaves don't change the returned collection.
            get { return new GamerCollection<NetworkGamer>(_allGamers.ToArray()); }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            // There is one local gamer per machine: the Steam user.
            get { return new GamerCollection<LocalNetworkGamer>(new LocalNetworkGamer[] { _localGamer }); }
        }

        /// <summary>
        /// The session properties: the host's own; for the others, as read from the lobby data.
        /// </summary>
        public NetworkSessionProperties SessionProperties
        {
            get { return _sessionProperties; }
        }

        /// <summary>
        /// The session's Steam lobby (for a created session, known once the game hands it over).
        /// </summary>
        public CSteamID? SteamLobbyId
        {
            get { return _steamLobbyId; }
            set
            {
                // Setting it syncs the gamers at once; setting null leaves the gamer list as it
                // is.
                _steamLobbyId = value;
                RefreshGamers();
            }
        }

        /// <summary>
        /// The Steam game server this machine is connected to, if any.
        /// </summary>
        public CSteamID? SteamGameServerId { get; private set; }
        #endregion

        #region Playing
        /// <summary>
        /// (Host) Starts the Steam game server the game is played on. Steam reports the server's connection
        /// through Steam.SteamGameServer_ServersConnected; if it can't start, Steam.SteamGameServerHasInitialized
        /// stays false.
        /// </summary>
        public void StartGame(string version, string product, string modDir, string description)
        {
            // If the start fails, the session is left unchanged: not a game server host, and no
            // P2P handler.
            if (!Steamworks.Steam.GameServer.Initialize(GAME_SERVER_AUTHENTICATION_PORT, GAME_SERVER_PORT, GAME_SERVER_MASTER_SERVER_UPDATER_PORT, version))
            {
                return;
            }
            // Set before the settings and logon, so Update starts pumping server callbacks as soon
            // as the server has initialized.
            _isGameServerHost = true;
            // Accepts P2P connections only while hosting; removed in ShutDownGameServer.
            Steamworks.Steam.SteamGameServer_P2PSessionRequest += OnGameServerP2PSessionRequest;

            Steamworks.Steam.GameServer.SetModDir(modDir);
            Steamworks.Steam.GameServer.SetProduct(product);
            Steamworks.Steam.GameServer.SetGameDescription(description);
            Steamworks.Steam.GameServer.SetDedicatedServer(false);
            Steamworks.Steam.GameServer.LogOnAnonymous();
            Steamworks.Steam.GameServer.EnableHeartbeats(true);
        }

        /// <summary>
        /// Connects to the game's Steam game server and starts playing: the session goes to Playing, and
        /// the host closes the lobby to joiners unless AllowJoinInProgress.
        /// </summary>
        public void ConnectToSteamGameServer(CSteamID gameServerId)
        {
            SteamGameServerId = gameServerId;
            // On this message the game server adds the sender to its clients.
            SendMessage(gameServerId.allBits, new MsgClientInitiateConnection_t(gameServerId));

            // Connecting again still sends the message, but GameStarted is raised only once per
            // game.
            if (SessionState != NetworkSessionState.Playing)
            {
                SessionState = NetworkSessionState.Playing;
                if (IsHost && _steamLobbyId != null)
                {
                    // Keeps the lobby open or closes it according to AllowJoinInProgress;
                    // EndGameLocally reopens it.
                    Steamworks.Steam.Matchmaking.SetLobbyJoinable(_steamLobbyId.Value.allBits, AllowJoinInProgress);
                }
                if (GameStarted != null)
                {
                    GameStarted(this, new GameStartedEventArgs());
                }
            }
        }

        /// <summary>
        /// Leaves the game server: tells it, and the other gamers, that this gamer quits.
        /// </summary>
        public void DisconnectFromGameServer()
        {
            // When not connected, there is nothing to tell and this does nothing.
            if (SteamGameServerId == null)
            {
                return;
            }
            CSteamID gameServerId = SteamGameServerId.Value;
            MsgClientLeavingServer_t leaving = new MsgClientLeavingServer_t(gameServerId);

            SendMessage(gameServerId.allBits, leaving);
            // Peers get this message through ReceiveData like any other packet.
            BroadcastMessageToRemoteSteamPlayers(leaving);
            Steamworks.Steam.Networking.CloseP2PSessionWithUser(gameServerId.allBits);
            SteamGameServerId = null;
        }

        /// <summary>
        /// Ends the game: the session goes back to Lobby and GameEnded is raised. The host's game server
        /// tells its clients, whose sessions then end their game too.
        /// </summary>
        public void EndGame()
        {
            // The host is also a client of its own server. When its server's exiting message
            // arrives, the session is already in Lobby, so nothing more happens.
            if (_isGameServerHost)
            {
                TellGameServerClientsTheGameIsOver();
            }
            EndGameLocally();
        }

        /// <summary>
        /// Sends a game message to every other gamer in the session.
        /// </summary>
        public void BroadcastMessageToRemoteSteamPlayers(ISteamGameMessages message)
        {
            // Marshalled once, then sent reliably to each remote gamer.
            byte[] packet = MessageToBytes(message);
            foreach (NetworkGamer gamer in _allGamers)
            {
                if (!gamer.IsLocal)
                {
                    SendPacket(gamer.SteamId.allBits, packet, EP2PSend.k_EP2PSendReliable);
                }
            }
        }

        /// <summary>
        /// Takes a remote gamer out of the session (he quit the game) and raises GamerLeft.
        /// </summary>
        public void RemoveRemoteGamer(NetworkGamer gamer)
        {
            // The local gamer and gamers not in the session are ignored.
            if (gamer.IsLocal || !_allGamers.Contains(gamer))
            {
                return;
            }
            // Remembered so that the next lobby refresh doesn't add the gamer back while still a
            // lobby member.
            _removedGamers.Add(gamer.SteamAccountId);
            RemoveGamer(gamer);
        }

        /// <summary>
        /// Pumps the session: the host's game server (its Steam callbacks and the packets its clients send)
        /// and the packets that reach this machine.
        /// </summary>
        public void Update()
        {
            if (IsDisposed)
            {
                return;
            }
            // Server callbacks are pumped only once the server has initialized.
            if (_isGameServerHost && Steamworks.Steam.SteamGameServerHasInitialized)
            {
                Steamworks.Steam.GameServer.RunCallbacks();
                ReceiveGameServerPackets();
            }
            ReceiveIncomingPackets();
        }

        /// <summary>
        /// Leaves the session: the game server, the host's own game server, and the Steam lobby.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            // Leaves the game server before shutting this machine's own one down, so the leaving
            // message reaches a running server.
            DisconnectFromGameServer();
            if (_isGameServerHost)
            {
                ShutDownGameServer();
            }
            // P2P sessions with remote gamers are closed before the lobby is left.
            foreach (NetworkGamer gamer in _allGamers)
            {
                if (!gamer.IsLocal)
                {
                    Steamworks.Steam.Networking.CloseP2PSessionWithUser(gamer.SteamId.allBits);
                }
            }
            if (_steamLobbyId != null)
            {
                Steamworks.Steam.Matchmaking.LeaveLobby(_steamLobbyId.Value.allBits);
            }

            Steamworks.Steam.SteamLobbyEnteredEvent -= OnSteamLobbyEntered;
            Steamworks.Steam.SteamLobbyChatUpdatedEvent -= OnSteamLobbyChatUpdated;
            Steamworks.Steam.SteamLobbyDataUpdatedEvent -= OnSteamLobbyDataUpdated;

            // Gates Update and packet reads; a second Dispose returns early.
            IsDisposed = true;
            // A newer session stays Current.
            if (Current == this)
            {
                Current = null;
            }
        }
        #endregion

        #region Gamers
        /// <summary>
        /// Whether the gamer with that account id is the host: the lobby's owner, or, before the lobby is
        /// known, the creator of the session.
        /// </summary>
        internal bool IsHostAccount(uint steamAccountId)
        {
            // The lobby owner decides once Steam knows it; 0 means it is not known yet.
            if (_steamLobbyId != null)
            {
                uint owner = Steamworks.Steam.Matchmaking.GetLobbyOwner(_steamLobbyId.Value.allBits);
                if (owner != 0)
                {
                    return steamAccountId == owner;
                }
            }
            // Until then, only the creating machine's own user counts as host.
            return _isCreator && steamAccountId == _localGamer.SteamAccountId;
        }

        /// <summary>
        /// Brings the gamers in line with the lobby's members, raising GamerJoined and GamerLeft; when the
        /// host left and the host may not migrate, the session has ended.
        /// </summary>
        private void RefreshGamers()
        {
            if (_steamLobbyId == null)
            {
                return;
            }
            ulong lobby = _steamLobbyId.Value.allBits;

            // Steam lists the members of the lobbies this user is in; until then there's nothing to compare
            int memberCount = Steamworks.Steam.Matchmaking.GetNumLobbyMembers(lobby);
            // With 0 members, Steam has no list yet, so gamers aren't removed because of an empty
            // answer.
            if (memberCount == 0)
            {
                return;
            }
            HashSet<uint> members = new HashSet<uint>();
            for (int i = 0; i < memberCount; i++)
            {
                members.Add(Steamworks.Steam.Matchmaking.GetLobbyMemberByIndex(lobby, i));
            }
            // Forgets removed gamers who have left the lobby, so they can be added again if they
            // rejoin.
            _removedGamers.IntersectWith(members);

            // Walks backwards, because RemoveGamer takes items out of the list being walked.
            for (int i = _allGamers.Count - 1; i >= 0; i--)
            {
                if (!_allGamers[i].IsLocal && !members.Contains(_allGamers[i].SteamAccountId))
                {
                    RemoveGamer(_allGamers[i]);
                }
            }
            // Skips the local user, gamers removed by RemoveRemoteGamer and gamers already known,
            // so each member appears only once.
            foreach (uint member in members)
            {
                if (member != _localGamer.SteamAccountId && !_removedGamers.Contains(member) && FindGamer(member) == null)
                {
                    _allGamers.Add(new NetworkGamer(this, member, Steamworks.Steam.GetFriendNameByID(member)));
                    if (GamerJoined != null)
                    {
                        GamerJoined(this, new GamerJoinedEventArgs());
                    }
                }
            }

            uint? previousHost = _lastKnownHost;
            // Read after the member list, so it reflects this refresh.
            _lastKnownHost = Steamworks.Steam.Matchmaking.GetLobbyOwner(lobby);
            // The former owner, if not this user, is no longer a member, so the host left. This is
            // raised once, since _lastKnownHost now holds the new owner. The session isn't
            // disposed here.
            if (previousHost != null && previousHost.Value != _localGamer.SteamAccountId
                && !members.Contains(previousHost.Value) && !AllowHostMigration)
            {
                if (SessionEnded != null)
                {
                    SessionEnded(this, new NetworkSessionEndedEventArgs(NetworkSessionEndReason.HostEndedSession));
                }
            }
        }

        private void RemoveGamer(NetworkGamer gamer)
        {
            _allGamers.Remove(gamer);
            // The P2P session is closed before GamerLeft, so handlers see a gamer already cut off.
            Steamworks.Steam.Networking.CloseP2PSessionWithUser(gamer.SteamId.allBits);
            if (GamerLeft != null)
            {
                GamerLeft(this, new GamerLeftEventArgs(gamer));
            }
        }

        private NetworkGamer FindGamer(uint steamAccountId)
        {
            return _allGamers.Find(gamer => gamer.SteamAccountId == steamAccountId);
        }

        private void OnSteamLobbyEntered(object sender, LobbyEnteredEventArgs args)
        {
            // Only a successful entry into this lobby triggers a refresh.
            if (IsThisLobby(args.steamLobbyId)
                && args.eChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
            {
                RefreshGamers();
            }
        }

        private void OnSteamLobbyChatUpdated(object sender, LobbyChatUpdatedEventArgs args)
        {
            if (IsThisLobby(args.steamId_lobby))
            {
                RefreshGamers();
            }
        }

        private void OnSteamLobbyDataUpdated(object sender, LobbyDataUpdatedEventArgs args)
        {
            if (IsThisLobby(args.steamId_lobby))
            {
                // The host keeps its own properties; the others take them from the lobby data.
                if (!IsHost)
                {
                    _sessionProperties = NetworkSessionProperties.FromSteamLobby(args.steamId_lobby);
                }
                RefreshGamers();
            }
        }

        private bool IsThisLobby(CSteamID lobby)
        {
            // Compared by full 64-bit id.
            return _steamLobbyId != null && _steamLobbyId.Value.allBits == lobby.allBits;
        }
        #endregion

        #region Game server
        /// <summary>
        /// Matched by 32-bit account id against AllGamers, so the requesting gamer must already
        /// have been added by a lobby refresh.
        /// </summary>
        private void OnGameServerP2PSessionRequest(object sender, P2PSessionRequestEventArgs args)
        {
            // the game server takes connections from the session's gamers only
            if (FindGamer(args.steamId_remote.unAccountID) != null)
            {
                Steamworks.Steam.GameServer.Networking.AcceptP2PSessionWithUser(args.steamId_remote.allBits);
            }
        }

        /// <summary>
        /// The game server keeps track of the clients connected to it.
        /// </summary>
        private void ReceiveGameServerPackets()
        {
            uint packetSize;
            // Drains every waiting server packet on each Update.
            while (Steamworks.Steam.GameServer.Networking.IsP2PPacketAvailable(out packetSize, P2P_CHANNEL))
            {
                ulong remote;
                byte[] packet = ReadPacket(packetSize, true, out remote);
                if (packet == null)
                {
                    // A failed read ends the loop for this frame rather than retrying the same
                    // packet.
                    break;
                }

                ISteamGameMessages message = new BinaryReader(new MemoryStream(packet)).ReadSteamGameMessage();
                if (message == null)
                {
                    continue;
                }
                switch (message.MessageType)
                {
                    case EMessage.k_EMsgClientInitiateConnection:
                        // Keyed by full Steam id, the id the server sends back to.
                        _gameServerClients.Add(remote);
                        break;
                    case EMessage.k_EMsgClientLeavingServer:
                        _gameServerClients.Remove(remote);
                        break;
                }
            }
        }

        private void TellGameServerClientsTheGameIsOver()
        {
            // With no server running, there is nobody to tell.
            if (!Steamworks.Steam.SteamGameServerHasInitialized)
            {
                return;
            }
            // Sent through the server's own networking, so clients see it come from their
            // SteamGameServerId.
            byte[] packet = MessageToBytes(new MsgServerExiting_t(new CSteamID(Steamworks.Steam.GameServer.GetSteamID())));
            foreach (ulong client in _gameServerClients)
            {
                SendPacket(client, packet, EP2PSend.k_EP2PSendReliable, true);
            }
        }

        private void ShutDownGameServer()
        {
            // Clients are told before the server logs off and shuts down, while it can still send.
            TellGameServerClientsTheGameIsOver();
            _gameServerClients.Clear();
            if (Steamworks.Steam.SteamGameServerHasInitialized)
            {
                Steamworks.Steam.GameServer.LogOff();
                Steamworks.Steam.GameServer.Shutdown();
            }
            Steamworks.Steam.SteamGameServer_P2PSessionRequest -= OnGameServerP2PSessionRequest;
            _isGameServerHost = false;
        }

        private void EndGameLocally()
        {
            // Already in Lobby: GameEnded isn't raised a second time.
            if (SessionState != NetworkSessionState.Playing)
            {
                return;
            }
            SessionState = NetworkSessionState.Lobby;
            if (IsHost && _steamLobbyId != null)
            {
                // Reopened whatever AllowJoinInProgress was.
                Steamworks.Steam.Matchmaking.SetLobbyJoinable(_steamLobbyId.Value.allBits, true);
            }
            if (GameEnded != null)
            {
                GameEnded(this, new GameEndedEventArgs());
            }
        }
        #endregion

        #region Packets
        /// <summary>
        /// Takes the P2P packets that reached this machine: the game server's messages are handled here,
        /// the other gamers' packets wait for the local gamer's ReceiveData.
        /// </summary>
        internal void ReceiveIncomingPackets()
        {
            uint packetSize;
            // IsDisposed is checked again on each pass, since handlers run from here (GameEnded)
            // may dispose the session.
            while (!IsDisposed && Steamworks.Steam.Networking.IsP2PPacketAvailable(out packetSize, P2P_CHANNEL))
            {
                ulong remote;
                byte[] packet = ReadPacket(packetSize, false, out remote);
                if (packet == null)
                {
                    // Stops rather than spinning on a packet that Steam won't hand over.
                    break;
                }

                // The game server's packets are never queued for ReceiveData.
                if (SteamGameServerId != null && remote == SteamGameServerId.Value.allBits)
                {
                    // The message type is the first 4 bytes, read in this machine's byte order;
                    // shorter packets are dropped.
                    if (packet.Length >= sizeof(int) && (EMessage)BitConverter.ToInt32(packet, 0) == EMessage.k_EMsgServerExiting)
                    {
                        EndGameLocally();
                    }
                    continue;
                }

                // Packets from senders who aren't in the session are dropped.
                NetworkGamer sender = FindGamer(new CSteamID(remote).unAccountID);
                if (sender != null)
                {
                    _localGamer.EnqueueReceivedPacket(sender, packet);
                }
            }
        }

        internal static bool SendPacket(ulong remote, byte[] packet, EP2PSend sendType)
        {
            return SendPacket(remote, packet, sendType, false);
        }

        private static bool SendPacket(ulong remote, byte[] packet, EP2PSend sendType, bool fromGameServer)
        {
            // Pinned so the GC can't move the array while Steam reads it.
            GCHandle pinned = GCHandle.Alloc(packet, GCHandleType.Pinned);
            try
            {
                IntPtr data = pinned.AddrOfPinnedObject();
                // The server's and the client's networking send from different Steam ids, so the
                // receiver sees a different sender depending on the choice.
                return fromGameServer
                    ? Steamworks.Steam.GameServer.Networking.SendP2PPacket(remote, data, (uint)packet.Length, (int)sendType, P2P_CHANNEL)
                    : Steamworks.Steam.Networking.SendP2PPacket(remote, data, (uint)packet.Length, (int)sendType, P2P_CHANNEL);
            }
            finally
            {
                pinned.Free();
            }
        }

        private static byte[] ReadPacket(uint packetSize, bool toGameServer, out ulong remote)
        {
            // Sized from IsP2PPacketAvailable. For example, 100 bytes announced and 60 read leaves
            // a 60-byte array.
            byte[] packet = new byte[packetSize];
            uint received;
            bool wasRead;
            GCHandle pinned = GCHandle.Alloc(packet, GCHandleType.Pinned);
            try
            {
                IntPtr data = pinned.AddrOfPinnedObject();
                wasRead = toGameServer
                    ? Steamworks.Steam.GameServer.Networking.ReadP2PPacket(data, packetSize, out received, out remote, P2P_CHANNEL)
                    : Steamworks.Steam.Networking.ReadP2PPacket(data, packetSize, out received, out remote, P2P_CHANNEL);
            }
            finally
            {
                pinned.Free();
            }

            if (!wasRead)
            {
                return null;
            }
            if (received < packetSize)
            {
                Array.Resize(ref packet, (int)received);
            }
            return packet;
        }

        /// <summary>
        /// Always reliable, since connect and leave messages must arrive.
        /// </summary>
        private static void SendMessage(ulong remote, ISteamGameMessages message)
        {
            SendPacket(remote, MessageToBytes(message), EP2PSend.k_EP2PSendReliable);
        }

        /// <summary>
        /// A game message's bytes, laid out as the C structure (see SteamMessageReader).
        /// </summary>
        private static byte[] MessageToBytes(ISteamGameMessages message)
        {
            // The size of the struct's marshalled layout, not its managed size.
            byte[] bytes = new byte[Marshal.SizeOf(message.GetType())];
            GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                // false: the new buffer holds no earlier structure to free.
                Marshal.StructureToPtr(message, pinned.AddrOfPinnedObject(), false);
            }
            finally
            {
                pinned.Free();
            }
            return bytes;
        }
        #endregion
    }
}
