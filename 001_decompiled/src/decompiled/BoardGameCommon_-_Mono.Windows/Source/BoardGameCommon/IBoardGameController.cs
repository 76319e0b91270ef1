using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IBoardGameController<TGameData, TGameSettings, TPlayerData, TBoardType>
        : IGameController<TGameData, TGameSettings, TPlayerData>
        where TGameData : IBoardGameGameData<TGameSettings, TPlayerData, TBoardType>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IBoardGamePlayerData, new()
        where TBoardType : IBoard, new()
    {
    }
}
