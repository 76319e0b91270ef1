/*
 * Defines a screen whose Game is narrowed to the concrete Game typed by game data, settings and
 * player data.
 */
namespace AlreVan.GameCommon
{
    public interface IScreen<TGameData, TGameSettings, TPlayerData>
        : IScreen
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        new Game<TGameData, TGameSettings, TPlayerData> Game { get; }        
    }
}
