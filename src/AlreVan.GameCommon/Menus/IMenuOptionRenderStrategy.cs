/*
 * Computes bounds for menu options within a viewing area and writes them into a rectangle list the
 * caller supplies.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
    public interface IMenuOptionRenderStrategy
    {
        void RecalculateOptionBounds(List<MenuOption> menuOptions, Rectangle optionViewingArea, List<Rectangle> optionBounds);
    }
}
