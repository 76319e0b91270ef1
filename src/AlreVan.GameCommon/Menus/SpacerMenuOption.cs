/*
 * Adds an empty menu row that cannot be selected, is 1280 wide, and has a height the caller
 * chooses.
 */
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
	public class SpacerMenuOption : MenuOption
	{
		public override bool CanSelect
		{
			get { return false; }
		}

		public SpacerMenuOption( int Height )
		{
			this.Width  = 1280;
			this.Height = Height;
		}
	}
}
