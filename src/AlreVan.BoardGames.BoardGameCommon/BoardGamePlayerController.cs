/*
 * Base player controller for board games; it narrows player data and game controller to their
 * board-game interfaces and passes both unchanged to PlayerController.
 */
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public abstract class BoardGamePlayerController<TPlayerData, TGameController> : PlayerController<TPlayerData,TGameController>
            where TPlayerData : IBoardGamePlayerData, new()

            where TGameController : IBoardGameController<TPlayerData>

    {
        public BoardGamePlayerController(IPlayer<TPlayerData> player, TGameController GameController)
            : base(player, GameController)
        {
        }
    }
}
