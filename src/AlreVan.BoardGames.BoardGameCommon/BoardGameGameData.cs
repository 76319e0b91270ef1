/*
 * Adds a board and a stack of played plies to the generic game data, and resets both when a new
 * game starts. The board type needs a parameterless constructor so it can be created here and
 * recreated if it is ever null.
 */
using System.Collections.Generic;
using System.Collections;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public abstract class BoardGameGameData<TGameSettings, TPlayerData, TBoardType> : GameData<TGameSettings, TPlayerData>, IBoardGameGameData<TGameSettings, TPlayerData, TBoardType>
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IBoardGamePlayerData, new()
        where TBoardType : IBoard, new()
    {
        public TBoardType Board { get; protected set; }

        public BoardGameGameData()
        {
            Board = new TBoardType();

            PlyHistory = new Stack<IPly>();
        }

        public Stack<IPly> PlyHistory;

        public override void NewGame(bool maintainPlayers)
        {
            base.NewGame(maintainPlayers);

            // Reuses the existing board through Reset when there is one, so other objects that
            // hold a reference to it keep seeing the live board.
            if (Board == null)
                Board = new TBoardType();
            else
                Board.Reset(); ;

            if (PlyHistory == null)
                PlyHistory = new Stack<IPly>();
            else
                PlyHistory.Clear();

            // Called after both the board and the history are cleared, so the refresh sees the
            // fully reset state.
            Board.NeedsToRefresh();
        }

        /// <summary>
        /// Returns the data of the first player in Players order whose IsMyTurn is set; if no
        /// player has the turn, it returns default(TPlayerData).
        /// </summary>
        public TPlayerData GetActivePlayerData()
        {
            TPlayerData playerActiveData = default(TPlayerData);

            for (int i = 0; i < Players.Count; i++ )
            {
                IPlayer<TPlayerData> playerInfo = Players[i];

                if (playerInfo.Data.IsMyTurn)
                {
                    playerActiveData = playerInfo.Data;
                    break;
                }
            }

            return playerActiveData;
        }
    }
}
