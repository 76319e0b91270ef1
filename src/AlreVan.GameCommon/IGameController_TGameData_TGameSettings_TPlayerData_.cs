/*
 * Defines a fully typed game controller that also extends the player-typed and untyped controller
 * interfaces. It exposes strongly typed game data, is configured from a settings object, and
 * builds the map from screen identifiers to screens for a given Game. Each of the three type
 * arguments needs a parameterless constructor.
 */
using System.Collections.Generic;

namespace AlreVan.GameCommon
{
    public interface IGameController<TGameData, TGameSettings, TPlayerData>
        : IGameController<TPlayerData>, IGameController
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        TGameData GameData { get; }

        void ConfigureByGameSettings(TGameSettings gameSettings);
        Dictionary<ScreenIdentifier, IScreen> BuildScreenMap(
            Game<TGameData, TGameSettings, TPlayerData> Game);
    }
}
