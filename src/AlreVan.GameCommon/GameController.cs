using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Steam.Net;
using Microsoft.Xna.Framework.Audio;
using Steamworks;
using Steamworks.Messages;

using AlreVan.GameCommon.FakeNunit;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Screens;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Base controller that owns the game data and drives the per-frame update. It turns game end,
    /// abort, pause and network session events into screen changes and session shutdown.
    /// </summary>
    public abstract class GameController<TGameData, TGameSettings, TPlayerData> :
        IGameController<TGameData, TGameSettings, TPlayerData>
        where TGameData : IGameData<TGameSettings, TPlayerData>, IGameData, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new() {

        #region Private Fields
        private EventHandler<EventArgs> _rematchRequested;
        private EventHandler<EventArgs> _rematchDeclined;

        // Pause Menu Music
        private SoundEffectInstance _ambianceMusic;
        #endregion

        #region IGameController Implementation

        public abstract void LoadSettings();
        #endregion

        #region Abstract Methods
        /// <summary>
        /// SetGameType accepts only the values listed here.
        /// </summary>
        public abstract IReadOnlyList<string> VALID_GAME_TYPES { get; }
        /// <summary>
        /// Called from IdleUpdate on every pump once the game server is initialized and has an ID,
        /// and again from OnSGS_ServersConnected.
        /// </summary>
        protected abstract void SendUpdatedServerDetailsToSteam();

        public abstract Dictionary<ScreenIdentifier, IScreen> BuildScreenMap(Game<TGameData, TGameSettings, TPlayerData> Game);

        public abstract void ConfigureByGameSettings(TGameSettings gameSettings);

        public abstract void ShowStatsDialog(LogicalGamerIndex lgi);

        public abstract void ShowRulesDialog(LogicalGamerIndex lgi);

        public abstract GameOutcome CheckIsGameOver(PlayerArmyType playerWhoseTurnJustEnded);
        #endregion

        #region Events / Properties
        /// <summary>
        /// Add and remove use a compare-and-swap loop instead of a lock. A combined delegate is
        /// built from a snapshot and stored only if the field still holds that snapshot; if another
        /// thread changed the field meanwhile, the loop retries with the newer value.
        /// </summary>
        public event EventHandler<EventArgs> RematchRequested
        {
            add
            {
                var oldHandler = _rematchRequested;
                EventHandler<EventArgs> assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Combine(
                        assumedHandler,
                        value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(
                        ref _rematchRequested, 
                        newHandler, 
                        assumedHandler);
                } while (oldHandler != assumedHandler);
            }
            // Removing a handler that was never added leaves the list as it is. Removing the last
            // handler leaves the field null.
            remove
            {
                var oldHandler = _rematchRequested;
                EventHandler<EventArgs> assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Remove(
                        assumedHandler,
                        value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(
                        ref _rematchRequested,
                        newHandler,
                        assumedHandler);
                } while (oldHandler != assumedHandler);
            }
        }

        /// <summary>
        /// Same lock-free add and remove pattern as RematchRequested.
        /// </summary>
        public event EventHandler<EventArgs> RematchDeclined
        {
            add
            {
                var oldHandler = _rematchDeclined;
                EventHandler<EventArgs> assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Combine(
                        assumedHandler,
                        value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(
                        ref _rematchDeclined,
                        newHandler,
                        assumedHandler);
                } while (oldHandler != assumedHandler);
            }
            remove
            {
                var oldHandler = _rematchDeclined;
                EventHandler<EventArgs> assumedHandler;
                do
                {
                    assumedHandler = oldHandler;
                    var newHandler = (EventHandler<EventArgs>)Delegate.Remove(
                        assumedHandler,
                        value);
                    oldHandler = System.Threading.Interlocked.CompareExchange(
                        ref _rematchDeclined,
                        newHandler,
                        assumedHandler);
                } while (oldHandler != assumedHandler);
            }
        }

        public TGameData GameData { get; private set; }
        #endregion
        #region IGameController Implementation

        /// <summary>
        /// Null whenever there is no active screen.
        /// </summary>
        public Camera PrimaryCamera
        {
            get
            {
                Camera cam = null;
                if (GameData.ActiveScreen != null)
                    cam = GameData.ActiveScreen.PrimaryCamera;
                return cam;
            }
        }

        public GameTime CurrentGameTime { get; set; }

        /// <summary>
        /// Should be used to create a new timespan when a networked message is read in.
        /// (Bridge/etc may use this value to calculate compensation for latency.)
        /// </summary>
        public GameTime LastNetworkDataReceivedTime { get; set; }

        /// <summary>
        /// True if the session is not singlePlayer (meaning that it could be Multiplayer or Multiplayer via Console).
        /// </summary>
        public bool IsNetworkGame
        {
            // A session that exists but has been disposed counts as not networked, so disposing
            // the session turns this false at once.
            get
            {
                if (GameData.NetworkSession != null && !GameData.NetworkSession.IsDisposed)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        // Default Transition determines how the game plays when you navigate from a pair of screen, if not specified otherwise
        public virtual ScreenIdentifier GetInitialScreenIdentifier()
        {
            return ScreenIdentifier .MainMenu;
        }

        /// <summary>
        /// Every screen pair gets a fresh CrossFadeTransition unless a subclass overrides this.
        /// </summary>
        public virtual IScreenTransitionStrategy GetTransition(ScreenIdentifier oldScreenID, ScreenIdentifier newScreenID)
        {
            return new CrossFadeTransition();
        }
        #endregion

        #region IGameController (Events)
        /// <summary>
        /// The end of game
        /// </summary>
        public event EventHandler<GameAbortedArgs> GameAborted;
        /// <summary>
        /// The end of game
        /// </summary>
        public event EventHandler<GameEndedArgs> GameEnded;

        /// <summary>
        /// Event when pause state is toggled
        /// </summary>
        public event EventHandler<PauseToggledEventArgs> PauseToggled;
        #endregion EVENTS

        #region Constructor
        public GameController() {

            // These have to be done here, because the instance is created during this constructor.

            GameData = new TGameData();

            // Subscribed here, so these run before any handler added later by subclasses or other
            // code, because multicast delegates run in subscription order.
            GameEnded += OnGameEnded_ReturnToLobby;
            GameAborted += OnGameAborted_KillNetworkGame;

            // (Note that in theory, this is a publisher/subscriber coupling.)
            GameData.PlayersChanged += GameData_PlayersChanged;
        }

        /// <summary>
        /// Game Data announces that the collection of players has changed
        /// </summary>
        private void GameData_PlayersChanged(object sender, PlayersChangedEventArgs e) {

            // Only network games need any handling here.
            if (!IsNetworkGame) {
                return;
            }

            // Local players that we are removing, that are not being replaced with an updated version, or that are not 
            // being replaced with a new version that has no session data, 
            // then we need to also perform the network disconnect behavior.

            foreach (var oldPlayer in e.RemovedPlayers) {

                // A removed player that also appears among the added players (compared with ==)
                // counts as replaced rather than gone, and triggers no disconnect.
                var playerJustGotReplacedWithASimilarOne = false;
                foreach (var newPlayer in e.AddedPlayers) {
                    if (newPlayer == oldPlayer) {
                        playerJustGotReplacedWithASimilarOne = true;
                        break;
                    }
                }

                if (!playerJustGotReplacedWithASimilarOne) {
                    // Only a local player leaving without a replacement disconnects this machine
                    // from the game server.
                    if (oldPlayer.IsLocal) {

                        if (!playerJustGotReplacedWithASimilarOne) {
                            if (GameData.NetworkSession != null && !GameData.NetworkSession.IsDisposed) {
                                // Disconnect the player.
                                GameData.NetworkSession.DisconnectFromGameServer();
                            }
                        }
                    }
                }
            }
            
        }
        #endregion

        #region IGameController Methods
        public virtual IMousePickingResult DecodePick(Color pick) {

            // We just want to effectively wrap the ControlEncoder.Decode(), so right now this virtual method does nothing different.

            return ControlEncoder.DecodePick(pick);
        }

        /// <summary>
        /// reset the game because they quit early or something.
        /// </summary>
        public virtual void GameHasAborted() {

            // Queue Game Aborted Event Subscribers - let them handle it how they specifically want to handle it.
            if (GameAborted != null) {

                // Broadcast the event.
                GameAborted(this, new GameAbortedArgs());
            }

            // Always send Game Ended Event too.
            GameHasEnded(false);
        }

        /// <summary>
        /// The end of the game. 
        /// This should happen in Hive for most games after someone wins.
        /// The concept is basically that the game is in the past at that moment,
        /// and now its time to consider the possibility of a new one.
        /// 
        /// Network Need-Know Notes:
        /// Only the host (or a local player) will call this function.
        /// If it was called due to a remote client actually winning the game, then the other remote clients won't know 
        /// it and will still have the game show with its current state.
        /// A player forcibly backing out of a network game is also transparent to the other clients/host that the player isn't playing anymore.
        /// </summary>
        public virtual void GameHasEnded(bool gameFinished) {

            // Queue Game Ended Event Subscribers - let them handle it how they specifically want to handle it.
            if (GameEnded != null) {
                // gameFinished is false when reached through GameHasAborted.
                // OnGameEnded_ReturnToLobby is among the subscribers, so every end, finished or
                // aborted, disposes any live session and clears the players. GameAborted
                // subscribers run earlier and still see both.
                GameEnded(this, new GameEndedArgs(gameFinished));
            }
        }

        /// <summary>
        /// Handles the Game Ended event in a way that the host should always handle it: return to game lobby.
        /// </summary>
        private void OnGameEnded_ReturnToLobby(object sender, GameEndedArgs args) {

            // Keep any screen that was already requested.
            ScreenIdentifier maintainScreenSpecified = GameData.NextScreenIdentifier;
            if (maintainScreenSpecified != null) {
                GameData.NextScreenIdentifier = maintainScreenSpecified;
            }

            // If its a network game, make sure we kill that session.
            if (GameData.NetworkSession != null && !GameData.NetworkSession.IsDisposed) {

                // If we're the host, we have to tell the session to end its service.
                if (GameData.NetworkSession.IsHost) {

                    // EndNetworkSession needs the live session, so it must run before the Dispose
                    // below. It only runs while a game is actually playing.
                    if (GameData.NetworkSession.SessionState == NetworkSessionState.Playing) {
                        // Getting this out there first.
                        EndNetworkSession();
                    }

                    GameData.NetworkSession.Dispose();

                    // Finally, back to a nice neutral area.
                    GameData.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
                }

                // If we're not the host, we merely want to kill the game session that we're playing in.
                else {
                    // A client disposes only its own session and announces nothing to the other
                    // peers.
                    GameData.NetworkSession.Dispose();

                    // Finally, back to a nice neutral area.
                    GameData.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
                }
            }

            
            // Destroy the Controllers in order to: a) deallocate the controllers, and b) so that we don't respond to input after this.
            for (int p = 0; p < GameData.Players.Count; p++) {
                if (GameData.Players[p].Controller != null)
                    GameData.Players[p].Controller.Dispose();
            }
            // ClearPlayers comes after the controllers are disposed, because the players list is
            // the only path to them here. Any session is already disposed, so IsNetworkGame is
            // false for anything reached from this call.
            GameData.ClearPlayers();

        }


        /// <summary>
        /// Handles the Game Aborted event in a way that the host should always handle it: kill network game.
        /// 
        /// (NOT CURRENTLY FUNCTIONAL)
        /// </summary>
        private void OnGameAborted_KillNetworkGame(object sender, GameAbortedArgs args) {

            // Nothing to do here; the session shutdown happens in OnGameEnded_ReturnToLobby.
        }

        /// <summary>
        /// <para>Announces to all remote clients that the game session is ending.</para>
        /// <para>Serves to tell the clients to shut down/finish whatever the current game session is.</para>
        /// <para>Once this is properly called, the game controller (GameData) is free to quit the game itself.</para>
        /// </summary>
        protected virtual void EndNetworkSession() {

            // (Host Only) Before we send the messages to tell the clients that everything's ending, let's detach ourselves from the server.
            if (GameData.NetworkSession.IsHost) {
                // Detaching first means server callbacks that arrive during shutdown, such as
                // OnSGS_ServersConnected, no longer act on this session. GameData.NetworkSession
                // must be non-null here.
                DetachSteamGameServerEventHandlers();
            }

            // Send EndGame message to every remote peer.
            GameData.NetworkSession.EndGame();

            // Rather than keep updating the state of the session ourselves, it's easier to let the update loop
            // do it for us. This gives all clients a consistent view of what is going on.
            GameData.NetworkSession.Update();
        }

        /// <summary>
        /// Typically common stuff for wiring-up to a steam game server successful connection event.
        /// 
        /// (Attaching in theory could be inline each time it's needed, but they don't directly address more "local" data in the instance.)
        /// </summary>
        public virtual void AttachSteamGameServerEventHandlers() {

            // Each call adds another subscription, so calling this twice makes every handler run
            // twice. Pair each call with one DetachSteamGameServerEventHandlers.
            Steam.SteamGameServer_ServersConnected += OnSGS_ServersConnected;
            Steam.SteamGameServer_ServersDisconnected += OnSGS_ServersDisconnected;
            Steam.SteamGameServer_ServersConnectFailure += OnSGS_ServersConnectFailure;
            Steam.SteamGameServer_PolicyResponse += OnSGS_PolicyResponse;
            Steam.SteamGameServer_ValidateAuthTicketResponse += OnSGS_ValidateAuthTicketResponse;
            Steam.SteamGameServer_P2PSessionConnectFail += OnSGS_P2PSessionConnectFail;
            Steam.SteamGameServer_P2PSessionRequest += OnSGS_P2PSessionRequest;
        }

        /// <summary>
        /// Typically common stuff for detaching from a steam game server successful connection event.
        /// 
        /// (Attaching in theory could be inline each time it's needed, but they don't directly address more "local" data in the instance.)
        /// </summary>
        public virtual void DetachSteamGameServerEventHandlers() {

            // Removing a handler that is not subscribed has no effect, so this can run even when
            // the handlers were never attached.
            Steam.SteamGameServer_ServersConnected -= OnSGS_ServersConnected;
            Steam.SteamGameServer_ServersDisconnected -= OnSGS_ServersDisconnected;
            Steam.SteamGameServer_ServersConnectFailure -= OnSGS_ServersConnectFailure;
            Steam.SteamGameServer_PolicyResponse -= OnSGS_PolicyResponse;
            Steam.SteamGameServer_ValidateAuthTicketResponse -= OnSGS_ValidateAuthTicketResponse;
            Steam.SteamGameServer_P2PSessionConnectFail -= OnSGS_P2PSessionConnectFail;
            Steam.SteamGameServer_P2PSessionRequest -= OnSGS_P2PSessionRequest;
        }
        #endregion ENDEVENT

        #region Initialization
        public virtual void Initialize() {
            // Optional
        }
        #endregion NEW

        #region IGameController Methods
        public virtual void NewGame(bool maintainPlayers) {
            GameData.NewGame(maintainPlayers);
        }

        /// <summary>
        /// Raises RematchRequested for remote players too, with the player as sender. Only a local
        /// player's request is broadcast, and only when a session with a known game-server ID
        /// exists.
        /// </summary>
        public void RequestRematch(IPlayer Player) {
            if (Player.IsLocal) {

                // Send request to host by broadcasting to all clients.
                if (GameData.NetworkSession != null && GameData.NetworkSession.SteamGameServerId != null)
                    GameData.NetworkSession.BroadcastMessageToRemoteSteamPlayers(
                        new MsgRematchRequest_t((CSteamID)GameData.NetworkSession.SteamGameServerId, true));
            }
            if (_rematchRequested != null) {
                _rematchRequested(Player, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Mirrors RequestRematch, sending the same message type with false.
        /// </summary>
        public void DeclineRematch(IPlayer Player) {
            if (Player.IsLocal) {

                // Send request to host by broadcasting to all clients.
                if (GameData.NetworkSession != null && GameData.NetworkSession.SteamGameServerId != null)
                    GameData.NetworkSession.BroadcastMessageToRemoteSteamPlayers(
                        new MsgRematchRequest_t((CSteamID)GameData.NetworkSession.SteamGameServerId, false));
            }
            if (_rematchDeclined != null) {
                _rematchDeclined(Player, EventArgs.Empty);
            }
        }

        public virtual void StartRematch() {
            // A rematch keeps the current players.
            NewGame(true);
        }

        public void LoadContent() {}

        /// <summary>
        /// General DUMP routine to do stuff that doesn't depend on updating during active game play, such as in a lobby menu.
        /// </summary>
        public virtual void IdleUpdate(GameTime gameTime) {

            // If we have a live network session, keep it pumped.
            if (GameData.NetworkSession != null && !GameData.NetworkSession.IsDisposed) {

                // This is needed to communicate with the backend connection. (Though this doesn't include update/process type functionality in there anymore, just send/receive.)
                try {
                    // If the session is disposed during this call, the ObjectDisposedException is
                    // swallowed. The next call then sees IsDisposed and skips this block.
                    GameData.NetworkSession.Update();

                    // Because this runs on every pump, the server details are resent each frame
                    // once the game server has initialized and has an ID.
                    if (Steam.SteamGameServerHasInitialized) {
                        // And this maybe should be done whenever the server changes, but to make it less contagious for a quick version, we just do it whenever.
                        if (GameData.NetworkSession.SteamGameServerId != null)
                            SendUpdatedServerDetailsToSteam();
                    }
                }
                catch (ObjectDisposedException) {
                    // Ultimately we'd probably put up a network reconnection attempt dialog.
                }
            }
        }

        /// <summary>
        /// General logic for overall running game (controller), without having to enforce any sort of 
        /// idle/dedicated/pausable game logic. 
        /// 
        /// In other words:
        /// - Subclasses/etc. may or may not run this if the game is in the PAUSED state. It is not 
        /// handled for that specifically at this abstract base-class level.
        /// - Subclasses/etc. may or may not run this if this is a dedicated game server (not showing
        /// a client to the player on that computer.) It is not handled for that specifically at this
        /// abstract base-class level.
        /// </summary>
        public virtual void Update(GameTime gameTime) {

            // Stored first, so everything run later in this frame, including code that copies it
            // into LastNetworkDataReceivedTime, sees this frame's time.
            CurrentGameTime = gameTime;

            // --- HANDLE CONTROLLER DISCONNECTION ---------------------
            // --- -----------------------------------------------------
            HandleControllerDisconnection();


            // --- PUMP NETWORK ----------------------------------------
            // --- -----------------------------------------------------
            IdleUpdate(gameTime);


            // --- GAME UPDATE -----------------------------------------
            // --- -----------------------------------------------------

            // --- Iterate over all possible total players
            for (int _localPlayerNumber = 0;
                 _localPlayerNumber < GameData.Players.Count;
                 _localPlayerNumber++) {

                // NOTE: this logic has since been found to handle multiple local players/inputs. ;)
                IPlayer<TPlayerData> player = GameData.Players[_localPlayerNumber];

                // Update our PLAYER state for the next game loop invocation (the update we just did)
                if (player.Controller != null) {
                    // Controllers update after the network pump, and players without a controller
                    // are skipped.
                    player.Controller.Update(gameTime);
                }

            } // for local players

        } // Update()


        public virtual void Draw(GameTime gameTime) {
        }

        public void SetGameType(string gameType) {
            // gameType must be one of VALID_GAME_TYPES, and the check runs before
            // GameData.GameType is assigned.
            Assert.True(VALID_GAME_TYPES.Contains(gameType), "Game type: '" + gameType + "' is not valid for this game.");
            GameData.GameType = gameType;
        }
        #endregion IGameController
        #region IGameController (Pausing)
        /// <summary>
        /// Hook for handling controller/session disconnection; currently does nothing.
        /// </summary>
        public void HandleControllerDisconnection() {
        }

        public void TogglePause(LogicalGamerIndex lgi)
        {
            // The pause state is a single flag in GameData, not per gamer; lgi only tags the
            // PauseToggled event.
            if (GameData.IsPaused)
                UnPause(lgi);
            else
                Pause(lgi);
        }

        public void Pause(LogicalGamerIndex lgi)
        {
            PauseSilently(lgi);
            Sound.PlayEffect(HiveSound.Pause);
            // Starts the ambiance track when there is no live instance, resumes a paused one, and
            // leaves a playing one alone.
            if (_ambianceMusic == null || _ambianceMusic.IsDisposed)
            {
                _ambianceMusic = Sound.PlayMusic(HiveSound.Music_Ambiance, false);
            }
            else if (_ambianceMusic.State == SoundState.Paused)
            {
                _ambianceMusic.Resume();
            }
        }

        public void PauseSilently()
        {
            // The parameterless form attributes the pause to LogicalGamerIndex.One.
            PauseSilently(LogicalGamerIndex.One);
        }
        /// <summary>
        /// Sets the flag and raises PauseToggled with no sound. The event is raised on every call,
        /// even when IsPaused already had this value.
        /// </summary>
        public virtual void PauseSilently(LogicalGamerIndex lgi)
        {
            GameData.IsPaused = true;

            // Notify subscribers
            if (PauseToggled != null)
                PauseToggled(this, new PauseToggledEventArgs(GameData.IsPaused, lgi));
        }

        public void UnPause(LogicalGamerIndex lgi)
        {
            UnPauseSilently(lgi);
            // Pausing and unpausing play the same effect.
            Sound.PlayEffect(HiveSound.Pause);
            if (_ambianceMusic!= null && !_ambianceMusic.IsDisposed)
            {
                // The music is paused, not stopped, so the next Pause resumes it from the same
                // point instead of starting it over.
                _ambianceMusic.Pause();
            }
        }
        public void UnPauseSilently()
        {
            // The parameterless form attributes the unpause to LogicalGamerIndex.One.
            UnPauseSilently(LogicalGamerIndex.One);
        }
        public virtual void UnPauseSilently(LogicalGamerIndex lgi)
        {
            GameData.IsPaused = false;

            // Notify subscribers
            if (PauseToggled != null)
                PauseToggled(this, new PauseToggledEventArgs(GameData.IsPaused, lgi));
        }
        #endregion IGameController (Pausing)
        #region Game Networking Wrap Code (mostly debugging stuffs)
        /// <summary>
        /// GameData.NetworkSession must be non-null. Each call adds one more subscription per
        /// event.
        /// </summary>
        public virtual void HookNetworkSessionEvents() {
            GameData.NetworkSession.GamerJoined += NetworkSession_GamerJoined;
            GameData.NetworkSession.GamerLeft += NetworkSession_GamerLeft;
            GameData.NetworkSession.GameStarted += NetworkSession_GameStarted;
            GameData.NetworkSession.GameEnded += NetworkSession_GameEnded;
            GameData.NetworkSession.SessionEnded += NetworkSession_SessionEnded;
        }

        public virtual void NetworkSession_GamerJoined(object sender, GamerJoinedEventArgs gamerJoinedEventArgs) {

        }

        /// <summary>
        /// Only the host acts here, and only while a game is playing; it ends the game for the
        /// remaining peers.
        /// </summary>
        public virtual void NetworkSession_GamerLeft(object sender, GamerLeftEventArgs gamerLeftEventArgs) {

            // If we are the host, we have to end the session for everyone who remains.
            if (GameData.NetworkSession.IsHost) {

                // If the session was in the middle of a game, make sure we end it.
                if (GameData.NetworkSession.SessionState == NetworkSessionState.Playing) {

                    EndNetworkSession();
                }
            }

        } // gamer left

        public virtual void NetworkSession_GameStarted(object sender, GameStartedEventArgs gameStartedEventArgs) {

        }

        public virtual void NetworkSession_GameEnded(object sender, GameEndedEventArgs gameEndedEventArgs) {

            // Clients end their game when the host ends it.
            if (!GameData.NetworkSession.IsHost) {
                // GameHasEnded(true) runs OnGameEnded_ReturnToLobby, which disposes this client's
                // session and clears its players.
                GameHasEnded(true);
            }
        }

        public virtual void NetworkSession_SessionEnded(object sender,
            NetworkSessionEndedEventArgs networkSessionEndedEventArgs) {

            Logger.log(
                LogLevel.INFO,
                "Network session ended. Reason: " + networkSessionEndedEventArgs.EndReason.ToString());

            // If a game was still in progress, end it.
            if ((GameData.NetworkSession != null) &&
                GameData.NetworkSession.SessionState == NetworkSessionState.Playing) {
                EndNetworkSession();
            }


            // Go back to the lobby. :)
            GameData.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
        }
        #endregion
        #region NEW
        #region Some random throwaway methods - hopefully we get to this as we try to eventually figure out anything related to this:
        public virtual void SteamOverlayOnEventHandler(object sender, EventArgs args) {

        }

        public virtual void SteamOverlayOffEventHandler(object sender, EventArgs args) {

        }

        public virtual void SteamUserStatsReceivedEventHandler(object sender, UserStatsReceivedEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("STEAMWORKS: User Stats Recieved from Steam.");
            }
        }

        public virtual void SteamGlobalStatsReceivedEventHandler(object sender, GlobalStatsReceivedEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("STEAMWORKS: Global Stats Recieved from Steam.");
            }
        }

        public virtual void SteamUserStatsStoredSuccessEventHandler(object sender, EventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("STEAMWORKS: Stats stored successfully :)");
            }
        }

        public virtual void SteamUserStatsStoredFailedEventHandler(object sender, EventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("STEAMWORKS: Failed storing user stats.");
            }

            // Not sure if this will work, but it seems to break out of some infinite loop/etc. failure.
            Steam.Stats.GetCurrentStats();
            Steam.Stats.RequestGlobalStats();
        }

        public virtual void SteamLeaderboardFoundHandler(object sender, EventArgs args) {

        }

        public virtual void SteamLeaderboardInitalizationCompleteHandler(object sender, EventArgs args) {

        }

        public virtual void SteamLeaderboardCompletedScoreDownloadHandler(object sender, LeaderboardEventArgs args) {

        }

        public virtual void SteamLobbyMatchListHandler(object sender, LobbyMatchListEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("Found a list of " + args.numLobbiesFound + " lobbies. " + (args.bIOFailure ? "\n\nWARNING: IO FAILURE!" : " - success."));

                // Lobby indexes run from 0 to numLobbiesFound - 1, and they are read only when
                // DebugRenderer is enabled.
                for (int i = 0; i < args.numLobbiesFound; i++) {
                    CSteamID lobbyCSteamID = new CSteamID(Steam.Matchmaking.GetLobbyByIndex(i));
                    MessageBoxUtil.Notify("LOBBY ID: " + lobbyCSteamID.unAccountID);
                }
            }
        }

        public virtual void SteamLobbyCreatedHandler(object sender, LobbyCreatedEventArgs args) {

        }

        public virtual void SteamServersConnected(object sender, EventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("Client: Servers Connected event fired.");
            }
        }

        public virtual void SteamServersDisconnected(object sender, ResultCodeEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("Client: Servers Disconnected event fired.");
            }
        }
        public virtual void SteamServersConnectFailure(object sender, ResultCodeEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("Client: Servers Connect Failure event fired.");
            }
        }

        public virtual void SteamP2PSessionConnectFailHandler(object sender, P2PSessionConnectFailEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("Connection lost.\n\nGame will continue automatically if connection is restored.",
                                      4000);
            }
        }

        public virtual void SteamP2PSessionRequestHandler(object sender, P2PSessionRequestEventArgs args) {

            // The notice is debug-only, but the accept below runs for every request whatever
            // DebugRenderer is set to.
            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("Session requested to connect TO THIS CLIENT.");
            }

            // Just accept.
            Steam.Networking.AcceptP2PSessionWithUser(args.steamId_remote.allBits);
        }
        #endregion

        #region Steamworks: Dedicated Server Functions
        /// <summary>
        /// These are the GameServer (Dedicated Server Version) typed connection handlers. 
        /// These methods basically do all the logic for:
        /// 
        /// (Server Listing)
        /// - Establishing a GameServer (Dedicated Server Instance) connection to Steam.
        /// - Informing all clients to change their dedicated server IPs and ports ACCORDINGLY.
        /// - Connecting on the client to the GameServer (Dedicated Server Instance) correctly.
        /// 
        /// (Friend Lobby)
        /// - Establishing a GameServer (Dedicated Server Instance) connection to Steam.
        /// - NOT sending an message to all clients to change their server ip/port explicitly; instead, watch for lobby metadata changes.
        /// - On host/server, call functions to update the lobby metadata properly.
        /// - Connecting on the client to the GameServer (Dedicated Server Instance): change their dedicated IP and Port, but don't reconnect until they learn that the GameServer IP and port changed through a metadata update.
        /// </summary>
        public void OnSGS_ServersConnected(object sender, EventArgs args) {

            // GameData.NetworkSession must be non-null. The order is: publish server details,
            // point the lobby at the server, stamp the receive time, connect, then request the
            // game screen.
            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("SGS: Servers Connected event fired.");
            }

            // Foremost goal is that client connects to the server.
            SendUpdatedServerDetailsToSteam();

            // For Lobby Updates
            if (GameData.NetworkSession.SteamLobbyId != null) {
                // IP and port are passed as 0, leaving the server's Steam ID as the only server
                // address stored in the lobby. Sessions without a lobby skip this.
                Steam.Matchmaking.SetLobbyGameServer(GameData.NetworkSession.SteamLobbyId.Value.allBits, 0, 0, Steam.GameServer.GetSteamID());
            }

            // CurrentGameTime holds the time of the last Update call, or null if Update has not
            // run yet.
            LastNetworkDataReceivedTime = CurrentGameTime;

            // Connect to the Server.
            GameData.NetworkSession.ConnectToSteamGameServer(new CSteamID(Steam.GameServer.GetSteamID()));

            // The game screen is requested from here, once the game server reports that it is
            // connected to Steam.
            GameData.NextScreenIdentifier = ScreenIdentifier.PlayingMainGame;
        }


        public void OnSGS_ServersDisconnected(object sender, ResultCodeEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("SGS: Servers Disconnected event fired.");
            }
        }

        public void OnSGS_ServersConnectFailure(object sender, ResultCodeEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("SGS: Servers Connect Failure event fired.");
            }
        }


        public void OnSGS_PolicyResponse(object sender, PolicyResponseEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("SGS: Policy Response.");
            }
        }


        public void OnSGS_ValidateAuthTicketResponse(object sender, ValidateAuthTicketResponseEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("SGS: Validate Auth Ticket Response event fired.");
            }
        }


        public void OnSGS_P2PSessionConnectFail(object sender, P2PSessionConnectFailEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("SGS: P2P Session Connect Fail event fired.");
            }
        }


        public void OnSGS_P2PSessionRequest(object sender, P2PSessionRequestEventArgs args) {

            if (DebugRenderer.Enabled) {
                MessageBoxUtil.Notify("SGS: P2P Session Request event fired.");
            }
        }

        #endregion EVENTHANDLE
        #endregion NEW
    }
}
