/*
 * Defines flags for input devices: GamePad is 1, KeyboardMouse is 2, and GamePadOrKeyboard is both
 * (3). Every other name aliases one of these two bits, so Mouse equals Keyboard.
 */
using System;

namespace AlreVan.GameCommon
{
	[FlagsAttribute]
    public enum InputMode
    {
        GamePad = 1,
        KeyboardMouse = 2,
        GamePadOrKeyboard = GamePad | KeyboardMouse,
        Controller = GamePad,
        TwoDimensional = GamePad,
        KeyboardAndMouse = KeyboardMouse,
        Keyboard = KeyboardMouse,
        Mouse = KeyboardMouse,
        ThreeDimensional = KeyboardMouse
    }
}
