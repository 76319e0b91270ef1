/*
 * Defines a disposable player driver that is reset for a new game, updated with game time, and
 * told when turns start and end.
 */
using Microsoft.Xna.Framework;
using System;

namespace AlreVan.GameCommon
{
    public interface IPlayerController : IDisposable
    {
        void NewGame();
		void Update(GameTime gameTime);
        void OnTurnStart();
        void OnTurnEnd();
        bool IsHuman { get; }
    }
}
