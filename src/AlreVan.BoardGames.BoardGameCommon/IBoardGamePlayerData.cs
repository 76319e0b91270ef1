using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// The data of a board game player: whose turn it is (IsMyTurn, TurnMode), whether it is still choosing
    /// its move (IsDeterminingMove) and its army (PlayerArmyType), all from IPlayerData.
    /// </summary>
    public interface IBoardGamePlayerData : IPlayerData
    {
    }
}
