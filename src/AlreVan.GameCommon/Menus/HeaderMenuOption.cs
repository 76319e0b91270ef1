/*
 * Builds a menu row that cannot be selected and shows one header text sprite with a black drop
 * shadow in the BankGothicMedium font.
 */
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
	public class HeaderMenuOption : MenuOption
	{
		private TextSprite _gameSettingsHeader;
		public override bool CanSelect
		{
			get { return false; }
		}

		public HeaderMenuOption( string headerText, int Width=1280, int Height=56 )
		{
			this.Width  = Width  ;
			this.Height = Height ;

			_gameSettingsHeader = new TextSprite();
			_gameSettingsHeader.LineHeight = 69;
			_gameSettingsHeader.Color = Color.FromNonPremultiplied(255, 180, 51, 255);
			_gameSettingsHeader.DropShadowColor = Color.Black;
			_gameSettingsHeader.DropShadowOffset = new Vector2(4, 4);
			_gameSettingsHeader.FontName = "Fonts/BankGothicMedium";
			_gameSettingsHeader.Text = headerText;
			// The text starts 773 pixels left of the row's right edge, so at the default width of
			// 1280 it starts at x = 507.
			_gameSettingsHeader.Position = new Vector2( this.Width - 773, 0 );
			View.AddVisual( _gameSettingsHeader );
		}
	}
}
