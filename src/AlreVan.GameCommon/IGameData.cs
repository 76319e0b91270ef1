using System;
using System.Collections;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.GameCommon
{
    public interface IGameData
    {
        event EventHandler<EventArgs> PauseStateChanged;
        event EventHandler<EventArgs> GameOverStateChangedCallback;
        event EventHandler<EventArgs> PlyAnimationFinished;
        event EventHandler<PlayersChangedEventArgs> PlayersChanged;

        /// <summary>
        /// Contains a reference to the current NetworkSession; this might happen at
        /// the GameplayScreen level, in which case this will be the native
        /// implementation.
        /// </summary>
        NetworkSession NetworkSession { get; set; }
        /// <summary>
        /// Untyped list of players. IGameData&lt;TGameSettings, TPlayerData&gt; hides it with a
        /// typed IReadOnlyList.
        /// </summary>
        IEnumerable Players { get; }

        void NewGame(bool maintainPlayers);

        void ClearPlayers();
		/// <summary>
		/// Accepts a plain IPlayer. The generic interface adds an overload for
		/// IPlayer&lt;TPlayerData&gt;.
		/// </summary>
		void AddPlayer(IPlayer Player);

        bool IsPaused { get; set; }

        /// <summary>
        /// IsGameOver and IsAborted are read-only here, whereas GameOutcome can be set.
        /// </summary>
        bool IsGameOver { get; }
        bool IsAborted { get; }

        IPlayer GetPlayerByPlayerArmyType(PlayerArmyType playerArmyType);
        GameOutcome GameOutcome { get; set; }

        /// <summary>
        /// NextScreenIdentifier can be set, but PreviousScreenIdentifier is read-only.
        /// </summary>
        ScreenIdentifier NextScreenIdentifier { get; set; }
        ScreenIdentifier PreviousScreenIdentifier { get; }
        
        /// <summary>
        /// The IScreen implementation that is currently rendering and
        /// accepting input.
        /// </summary>
        IScreen ActiveScreen { get; }
        /// <summary>
        /// ActiveScreen is read-only, so this method is the only way this interface offers to
        /// change it.
        /// </summary>
        void SetActiveScreen(IScreen Screen);

        /// <returns>Returns the gamer whos turn it is in the game.</returns>
        IPlayer GetActivePlayer();

        string GameType { get; set; }

        int NumHighScoresToTrack { get; }
    }

    public interface IGameData<TGameSettings, TPlayerData> : IGameData
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        /// <summary>
        /// Typed settings, available without a cast.
        /// </summary>
        TGameSettings GameSettings { get; }

        #region Player Accesors
        /// <summary>
        /// Declared without new, so it hides IGameData.Players. Callers that hold only an IGameData
        /// still see the untyped IEnumerable.
        /// </summary>
        IReadOnlyList<IPlayer<TPlayerData>> Players { get; }
        void AddPlayer(IPlayer<TPlayerData> Player);
        #endregion
    }
}
