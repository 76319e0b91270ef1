/*
 * Defines a fully typed game whose Controller is typed by game data, settings and player data.
 * This Controller exists alongside the same-named untyped IGame.Controller.
 */
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    public interface IGame<TGameData, TGameSettings, TPlayerData> : IGame<TGameSettings, TPlayerData>, IGame
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        IGameController<TGameData, TGameSettings, TPlayerData> Controller { get; }
    }
}
