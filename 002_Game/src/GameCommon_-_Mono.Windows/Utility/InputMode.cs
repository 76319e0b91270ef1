using System;

namespace AlreVan.GameCommon
{
	[FlagsAttribute]
    public enum InputMode
    {
        GamePad = 1,
        KeyboardMouse = 2
    }
}
