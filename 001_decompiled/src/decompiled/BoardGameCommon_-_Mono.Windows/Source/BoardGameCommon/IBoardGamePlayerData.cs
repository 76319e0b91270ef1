using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IBoardGamePlayerData : IPlayerData
    {
    }
}
