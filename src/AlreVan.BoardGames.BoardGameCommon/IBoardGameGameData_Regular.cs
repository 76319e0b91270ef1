/*
 * Extends game data with a board of the given type, exposed through a read-only Board property.
 */
using AlreVan.GameCommon;
namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IBoardGameGameData<TGameSettings, TPlayerData, TBoardType> : IGameData<TGameSettings, TPlayerData>
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
        where TBoardType : IBoard, new()
    {
        TBoardType Board { get; }
    }
}
