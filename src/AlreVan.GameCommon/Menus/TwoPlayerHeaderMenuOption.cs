/*
 * Builds a 1280-by-40 menu row that cannot be selected and holds two white text labels with black
 * shadows, one per player, side by side.
 */
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
	public class TwoPlayerHeaderMenuOption : MenuOption
	{
		private TextSprite _p1HeaderSprite;
		private TextSprite _p2HeaderSprite;

		public override bool CanSelect
		{
			get { return false; }
		}

		public TwoPlayerHeaderMenuOption( string p1Text, string p2Text )
		{
			this.Width  = 1280;
			this.Height = 40;

			_p1HeaderSprite = new TextSprite();
			_p1HeaderSprite.LineHeight = 51;
			_p1HeaderSprite.Color = Color.White;
			_p1HeaderSprite.DropShadowColor = Color.Black;
			_p1HeaderSprite.DropShadowOffset = new Vector2( 3, 3 );
			_p1HeaderSprite.FontName = "Fonts/BankGothicMedium";
			_p1HeaderSprite.Text = p1Text;
			// x = 507 matches where HeaderMenuOption places its text at the default width (1280 -
			// 773).
			_p1HeaderSprite.Position = new Vector2( 507, 0 );
			View.AddVisual( _p1HeaderSprite );

			_p2HeaderSprite = new TextSprite();
			_p2HeaderSprite.LineHeight = 51;
			_p2HeaderSprite.Color = Color.White;
			_p2HeaderSprite.DropShadowColor = Color.Black;
			_p2HeaderSprite.DropShadowOffset = new Vector2( 3, 3 );
			_p2HeaderSprite.FontName = "Fonts/BankGothicMedium";
            _p2HeaderSprite.Text = p2Text;
			// The second column starts 326 pixels right of the first, at x = 833.
			_p2HeaderSprite.Position = new Vector2( 833, 0 );
			View.AddVisual( _p2HeaderSprite );
		}
	}
}
