/*
 * Defines a control tied to an optional keyboard key and controller button, told per gamer when
 * the hotkey goes down or up.
 */
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
    public interface IHasHotkeys : IControl, IView
    {
        Keys? KeyboardKey { get; }
        Buttons? ControllerButton { get; }

        void OnHotkeyDown(LogicalGamerIndex lgi);

        void OnHotkeyUp(LogicalGamerIndex lgi);
    }
}
