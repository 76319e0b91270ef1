/*
 * Defines a screen layer whose Screen is narrowed to the screen typed by game data, settings and
 * player data.
 */
namespace AlreVan.GameCommon
{
    public interface IScreenLayer<TGameData, TGameSettings, TPlayerData>
        : IScreenLayer
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        new IScreen<TGameData, TGameSettings, TPlayerData> Screen { get; }
    }
}
