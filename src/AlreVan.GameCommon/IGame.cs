/*
 * Defines the untyped game root. It exposes the service container, game data, controller and
 * current screen, turns mouse state and cursor positions into vectors, and reports or toggles
 * fullscreen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
    public interface IGame
    {
    	GameServiceContainer Services { get; }
    	IGameData Data { get; }
    	IGameController Controller { get; }
        IScreen CurrentScreen { get; }
        
        Vector2 TranslateCursorPosition(MouseState MouseState);
        Vector2 CursorPositionToViewportPosition(Vector2 CursorPosition);
        
        bool IsFullscreen { get; }
        void ToggleFullScreen();
    }
}
