using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// A game controller for a board game whose players hold data of type TPlayerData.
    /// </summary>
    public interface IBoardGameController<TPlayerData> : IGameController<TPlayerData>
        where TPlayerData : IBoardGamePlayerData, new()
    {
    }
}
