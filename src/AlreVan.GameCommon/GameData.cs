/*
 * Holds the shared state of one game round (player list, settings, network session, pause flag,
 * outcome and screen navigation) and raises events when these change. Players enter through
 * AddPlayer and leave through ClearPlayers or when their remote gamer leaves the network session,
 * and each path reports the change through PlayersChanged. Storing an outcome marks the game as
 * over, and a gamer leaving mid-game stores a forfeited outcome. The constructor runs
 * NewGame(false). A later NewGame(true) keeps the players and resets each of their controllers.
 */
#region Using Statements

using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.Net;
using Microsoft.Xna.Framework.Steam.GamerServices;

#endregion

namespace AlreVan.GameCommon
{
    public abstract class GameData<TGameSettings, TPlayerData> : IGameData<TGameSettings, TPlayerData>, IGameData
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {

        public event EventHandler<PlayersChangedEventArgs> PlayersChanged;
        public event EventHandler<EventArgs> PauseStateChanged;

        #region Fields
        
        private NetworkSession session;
        private bool isPaused;
        private GameOutcome _gameOutcome;
        private ScreenIdentifier nextScreenIdentifier;
        private IScreen activeScreen;

        public event EventHandler<EventArgs> GameOverStateChangedCallback;
        public event EventHandler<EventArgs> PlyAnimationFinished;
        #endregion



        #region Properties
        
        // The information for every player in the game.
        private BList<IPlayer<TPlayerData>> players =
            Factory<BList<IPlayer<TPlayerData>>>.Create(16);

        #region IGameData implementations

        IEnumerable IGameData.Players { get { return players; } }

        public IReadOnlyList<IPlayer<TPlayerData>> Players
        {
            get { return players; }
        }

        public bool RematchRequested { get; set; }
        #endregion

        public TGameSettings GameSettings { get; set; }

        public string GameType { get; set; }

        public NetworkSession NetworkSession
        {
            get
            {
                return session;
            }
            set
            {
                // The previous session is unhooked from GamerLeft and disposed only when a
                // different value is assigned; assigning null releases the current session and
                // leaves none.
                if (session != null
                    && session != value)
                {
                    session.GamerLeft -= new EventHandler<GamerLeftEventArgs>(session_GamerLeft);
                    session.Dispose();
                }
                session = value;
                if (session != null)
                {
                    session.GamerLeft += new EventHandler<GamerLeftEventArgs>(session_GamerLeft);
                }
            }
        }

        /// <summary>
        /// Removes the first non-local player whose network gamer is the one that left; local
        /// players are skipped, so the cast to IRemotePlayerData is only tried on the others.
        /// </summary>
        void session_GamerLeft(object sender, GamerLeftEventArgs e)
        {
            IPlayer<TPlayerData> removedGamer = null;
            for (int playerIndex = 0; playerIndex < this.Players.Count; playerIndex++)
            {
                if (!this.Players[playerIndex].IsLocal
                    && ((IRemotePlayerData)Players[playerIndex].Data).NetworkGamer == e.Gamer)
                {
                    removedGamer = Players[playerIndex];
                    players.Remove(removedGamer);
                    break;
                }
            }

            // Only when a player was actually removed and PlayersChanged has subscribers does this
            // mark an unfinished game as forfeited and report the removal; a departing gamer with
            // no matching player changes nothing.
            if (removedGamer != null && PlayersChanged != null)
            {
                // Was in the middle of a game => game forfeited
                if (!IsGameOver)
                    GameOutcome = new ForfeitedGameOutcome();
                PlayersChanged(this, new PlayersChangedEventArgs(null, new IPlayer<TPlayerData>[]{ removedGamer }));
            }
        }

        public bool IsPaused
        {
            get { return isPaused; }
            set
            {
                // The event fires only on a real change, so setting the same value twice raises
                // PauseStateChanged once.
                if (isPaused != value)
                {
                    isPaused = value;
                    if (PauseStateChanged != null)
                        PauseStateChanged(this, EventArgs.Empty);
                }
            }
        }

        public void FirePlyAnimationFinished()
        {
            if (PlyAnimationFinished != null)
                PlyAnimationFinished(this, EventArgs.Empty);
        }

        public GameOutcome GameOutcome
        {
            get
            {
                return _gameOutcome;
            }
            set
            {
                // Only a switch between no outcome and some outcome is stored: null to an outcome
                // ends the game, an outcome to null reopens it. Replacing one outcome with another
                // is ignored, so the first outcome stays until cleared, and each accepted change
                // raises GameOverStateChangedCallback.
                if (GameOutcome == null && value != null
                    || GameOutcome != null && value == null)
                {
                    _gameOutcome = value;
                    if (GameOverStateChangedCallback != null)
                        GameOverStateChangedCallback(this, EventArgs.Empty);
                }
            }
        }

        public bool IsGameOver { get { return GameOutcome != null; } }

        /// <summary>
        /// True when the stored outcome is a ForfeitedGameOutcome, which session_GamerLeft stores
        /// when a remote player leaves before the game is over.
        /// </summary>
        public bool IsAborted { get { return GameOutcome is ForfeitedGameOutcome; } }

        public ScreenIdentifier PreviousScreenIdentifier { get; private set; }
        public ScreenIdentifier NextScreenIdentifier
        {
            get { return nextScreenIdentifier; }
            set
            {
                // Every assignment shifts the old value into PreviousScreenIdentifier, even an
                // unchanged one, so assigning X twice leaves both previous and next as X.
                PreviousScreenIdentifier = nextScreenIdentifier;
                nextScreenIdentifier = value;
            }
        }

        public IScreen ActiveScreen
        {
            get { return activeScreen; }
        }

        /// <summary>
        /// The number of the highest scores that should be stored in the player profiles.
        /// </summary>
        public int NumHighScoresToTrack
        {
            get;
            protected set;
        }

        /// <summary>
        /// When the game started.
        /// </summary>
        public DateTime TimeStarted { get; protected set; }

        
        #endregion
        #region Constructors
        /// <summary>
        /// Creates a new game state container.
        /// </summary>
        public GameData()
        {
            NumHighScoresToTrack = 11;
            // Running the reset here gives a new instance default settings, an empty player list
            // and a start time.
            this.NewGame(false);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets game data in anticipation of a new round of play.
        /// </summary>
        public virtual void NewGame(bool maintainPlayers)
        {
            // Goes through the setter, so the identifier in use before the reset becomes
            // PreviousScreenIdentifier.
            NextScreenIdentifier = ScreenIdentifier.None;
            this.GameSettings = new TGameSettings();
            if (!maintainPlayers)
            {
                ClearPlayers();
            }
            else
            {
                // Kept players stay in the list in their order; only their controllers are reset.
                for (int pI = 0; pI < this.Players.Count; ++pI)
                {
                    this.Players[pI].Controller.NewGame();
                }
            }

            // TimeStarted is stored as universal time converted from the local clock.
            TimeZone tz = TimeZone.CurrentTimeZone;
            DateTime date = tz.ToUniversalTime(DateTime.Now);
            TimeStarted = date;
        }

        /// <summary>
        /// Sets the currently active screen.
        /// </summary>
        /// <param name="Screen">the active screen</param>
        public void SetActiveScreen(IScreen Screen)
        {
            this.activeScreen = Screen;
        }

        public void ClearPlayers()
        {
            // The snapshot is taken before clearing so PlayersChanged can list every removed
            // player; with no players the event still fires, carrying empty lists.
            IPlayer<TPlayerData>[] removedPlayers = players.ToArray();
            players.Clear();

            if (PlayersChanged != null)
                PlayersChanged(this, new PlayersChangedEventArgs(null, removedPlayers));
        }

        void IGameData.AddPlayer(IPlayer Player)
        {
            // A player whose data type differs from TPlayerData is dropped without adding it or
            // raising an event.
            if (Player is IPlayer<TPlayerData>)
                AddPlayer((IPlayer<TPlayerData>)Player);
        }
        /// <summary>
        /// Each call raises PlayersChanged with just this player in the added list.
        /// </summary>
        public void AddPlayer(IPlayer<TPlayerData> Player)
        {
            this.players.Add(Player);

            if (PlayersChanged != null)
                PlayersChanged(this, new PlayersChangedEventArgs(new IPlayer<TPlayerData>[] { Player }, null));
        }

        /// <summary>
        /// Reports every current player as both added and removed, so handlers can rebuild from the
        /// full list when players changed in place.
        /// </summary>
        public void PlayersHaveBeenChanged()
        {
            if (PlayersChanged != null)
                PlayersChanged(this, new PlayersChangedEventArgs(players.ToArray(), players.ToArray()));
        }

        /// <summary>
        /// Returns the first player whose army type equals the argument, or null when none matches.
        /// </summary>
        public IPlayer GetPlayerByPlayerArmyType(PlayerArmyType playerArmyType)
        {
            IPlayer p = null;
            foreach (IPlayer r in this.players)
            {
                if (r.Data.PlayerArmyType.Equals(playerArmyType))
                {
                    p = r;
                    break;
                }
            }

            return p;
        }

        /// <summary>
        /// Counts players up to the first whose IsMyTurn is set; if none is, i ends at Count and
        /// the check below yields null. With three players where only the second has the turn, i
        /// stops at 1 and that player is returned.
        /// </summary>
        public IPlayer GetActivePlayer()
        {
            var plys = this.Players;
            int i = 0;
            for (int index = 0; index < this.Players.Count; ++index)
            {
                var p = this.Players[index];
                if (p.Data.IsMyTurn)
                    break;
                ++i;
            }

            IPlayer ply = null;
            if (plys.Count > i)
            {
                ply = plys[i];
            }

            return ply;
        }

        #endregion
    }
}
