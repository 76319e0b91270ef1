using System;
using Microsoft.Xna.Framework;
using Steamworks;
using System.Collections.Generic;
using AlreVan.GameCommon.Screens;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Represents the game objects which understand game lifecycle. The implementation
    /// controls the progression on the game, and is responsible for initialization,
    /// update/draw, and termination of a game by controlling the logic behind current() game.
    /// 
    /// Multiple controllers may work simultaneously to simulate gameplay, environments, networking,
    /// resource loading/unloading. The number of such controllers that should exist at any
    /// given time is up to the specific implementation.
    /// 
    /// An example implementation might include a PrimaryGameController, along with one or
    /// more SecondaryGameControllers
    /// </summary>
    public interface IGameController
    {
        event System.EventHandler<System.EventArgs> RematchRequested;
        event System.EventHandler<System.EventArgs> RematchDeclined;

        Camera PrimaryCamera { get; }

        bool IsNetworkGame { get; }

        /// <summary>
        /// Both times can be set from outside the controller; LastNetworkDataReceivedTime records
        /// when network data last arrived, to be compared with CurrentGameTime.
        /// </summary>
        GameTime CurrentGameTime { get; set; }
        GameTime LastNetworkDataReceivedTime { get; set; }

        /// <summary>
        /// Initializes the game controller. Typically, this should be
        /// performed to setup everything for a new game.
        /// </summary>
        void LoadSettings();
        
        void IdleUpdate(GameTime GameTime);
        
        void Update(GameTime GameTime);
        
        void Draw(GameTime GameTime);
        
        /// <summary>
        /// Each pause call names the gamer who made it; the Silently forms are separate entry
        /// points, and two of them also come without a gamer.
        /// </summary>
        void TogglePause(LogicalGamerIndex lgi);
        void Pause(LogicalGamerIndex lgi);
        void PauseSilently();
        void PauseSilently(LogicalGamerIndex lgi);
        void UnPause(LogicalGamerIndex lgi);
        void UnPauseSilently();
        void UnPauseSilently(LogicalGamerIndex lgi);
        void ShowStatsDialog(LogicalGamerIndex lgi);

        /// <summary>
        /// Initializes the game controller. Typically, this should be
        /// performed to setup everything for a new game.
        /// </summary>
        void Initialize();

        /// <summary>
        /// With the default false, a plain call starts a new game without keeping the current
        /// players.
        /// </summary>
        void NewGame(bool maintainPlayers = false);

        void StartRematch();

        void RequestRematch(IPlayer Player);
        void DeclineRematch(IPlayer Player);

        IReadOnlyList<string> VALID_GAME_TYPES { get; }

        void SetGameType(string gameType);

        ScreenIdentifier GetInitialScreenIdentifier();
        /// <summary>
        /// Chooses the transition used when moving from oldScreenID to newScreenID.
        /// </summary>
        IScreenTransitionStrategy GetTransition(ScreenIdentifier oldScreenID, ScreenIdentifier newScreenID);
        
        /// <summary>
        /// Turns a colour read from the pick buffer into what lies under the cursor.
        /// </summary>
        IMousePickingResult DecodePick(Color pick);

        /// <summary>
        /// Called with the army whose turn just ended, so the outcome is judged after each
        /// completed turn.
        /// </summary>
        GameOutcome CheckIsGameOver(PlayerArmyType playerWhoseTurnJustEnded);

        event EventHandler<GameAbortedArgs> GameAborted;
        event EventHandler<GameEndedArgs> GameEnded;
        event EventHandler<PauseToggledEventArgs> PauseToggled;

        void GameHasAborted();
        void GameHasEnded(bool gameFinished);

        #region Steam Callback Handlers
        /// <summary>
        /// Hooks up the native network session events. This gets called before each new net
        /// game session starts.
        /// </summary>
        void HookNetworkSessionEvents();
        /// <summary>
        /// These handlers match the Steam event signatures so implementations can subscribe them
        /// directly.
        /// </summary>
        void SteamOverlayOnEventHandler(object sender, System.EventArgs args);
        void SteamOverlayOffEventHandler(object sender, System.EventArgs args);
        void SteamUserStatsReceivedEventHandler(object sender, UserStatsReceivedEventArgs args);
        void SteamGlobalStatsReceivedEventHandler(object sender, GlobalStatsReceivedEventArgs args);
        void SteamUserStatsStoredSuccessEventHandler(object sender, System.EventArgs args);
        void SteamUserStatsStoredFailedEventHandler(object sender, System.EventArgs args);
        void SteamLeaderboardFoundHandler(object sender, System.EventArgs args);
        void SteamLeaderboardInitalizationCompleteHandler(object sender, System.EventArgs args);
        void SteamLeaderboardCompletedScoreDownloadHandler(object sender, LeaderboardEventArgs args);
        void SteamLobbyMatchListHandler(object sender, LobbyMatchListEventArgs args);
        void SteamLobbyCreatedHandler(object sender, LobbyCreatedEventArgs args);
        void SteamServersConnected(object sender, System.EventArgs args);
        void SteamServersDisconnected(object sender, ResultCodeEventArgs args);
        void SteamServersConnectFailure(object sender, ResultCodeEventArgs args);
        void SteamP2PSessionConnectFailHandler(object sender, P2PSessionConnectFailEventArgs args);
        void SteamP2PSessionRequestHandler(object sender, P2PSessionRequestEventArgs args);
        #endregion

        #region Game Server Callbacks
        /// <summary>
        /// Attach and Detach form a pair; each attach should be matched by a detach.
        /// </summary>
        void AttachSteamGameServerEventHandlers();
        void DetachSteamGameServerEventHandlers();
        #endregion
    }
}
