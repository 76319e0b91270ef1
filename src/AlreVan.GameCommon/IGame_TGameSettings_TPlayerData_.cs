/*
 * Defines a game typed by settings and player data, whose Data is typed IGameData alongside
 * IGame.Data.
 */
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    public interface IGame<TGameSettings, TPlayerData> : IGame
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        IGameData<TGameSettings, TPlayerData> Data { get; }
    }
}
