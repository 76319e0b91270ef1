using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IBoardGameController<TPlayerData> : IGameController<TPlayerData>
        where TPlayerData : IBoardGamePlayerData, new()
    {
    }
}
