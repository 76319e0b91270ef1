/*
 * Defines flag values for mouse buttons, so Left|Right gives 5, and None is zero.
 */
using System;

namespace AlreVan.GameCommon
{
    [FlagsAttribute]
    public enum MouseButton
    {
        Left = 0x1,
        Middle = 0x2,
        Right = 0x4,
        None = 0x0
    }
}
