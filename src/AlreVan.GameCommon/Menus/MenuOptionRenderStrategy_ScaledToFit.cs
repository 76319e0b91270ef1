using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
	/// <summary>
	/// Lays the menu options out one below the other, dividing the height of the
	/// viewing area evenly between them, each as wide as the viewing area.
	/// </summary>
	public class MenuOptionRenderStrategy_ScaledToFit : IMenuOptionRenderStrategy
	{
		public void RecalculateOptionBounds(List<MenuOption> menuOptions, Rectangle optionViewingArea, List<Rectangle> optionBounds)
		{
			optionBounds.Clear();

			// Returning early avoids dividing by zero below and leaves optionBounds empty.
			if (menuOptions.Count == 0)
			{
				return;
			}

			// Integer division leaves the remainder unused at the bottom: a height of 100 with 3
			// options gives 33 each, ending at 99.
			int optionHeight = optionViewingArea.Height / menuOptions.Count;
			for (int i = 0; i < menuOptions.Count; i++)
			{
				optionBounds.Add(new Rectangle(optionViewingArea.X, optionViewingArea.Y + i * optionHeight,
					optionViewingArea.Width, optionHeight));
			}
		}
	}
}
