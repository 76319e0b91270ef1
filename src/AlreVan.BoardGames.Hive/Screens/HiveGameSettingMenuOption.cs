/*
 * Builds one row of the Hive settings menu: a fixed 1280 by 105 option that holds a HiveGameData
 * and shows a drop-shadowed text label over a setting background on hover. The base class gets an
 * empty callback, so choosing the row does nothing here. Each UpdateVisuals call places the label
 * so that its right edge ends at 36% of the row width and it sits centred vertically.
 */
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon.Dialogs;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.BoardGames.Hive.Screens
{
	public class HiveGameSettingMenuOption : GameSettingMenuOption
	{
		public HiveGameData Data { get; private set; }

		protected TextSprite label;

		public HiveGameSettingMenuOption (string label, HiveGameData GameData) : base(delegate(GameSettingMenuOption mo) {})
		{
			Width = 1280;
			Height = 105;

			Data = GameData;

			this.label = new TextSprite();

			this.label.FontName = "Fonts/BankGothicMedium";

			this.label.LineHeight = 45;
			this.label.DropShadowOffset = new Vector2(3.0f, 3.0f);
			this.label.Color = Color.White;
			this.label.DropShadowColor = Color.Black;
			this.label.Text = label;

			View.AddVisual(this.label);
			
			hoverSprite.Texture = new ResourceTextureResolver("Textures/settingbackground");
		}

		public override void UpdateVisuals()
		{
			base.UpdateVisuals();

			// The label is right-aligned to this x, so labelRight is really its left edge: with
			// Width 1280, labelCenter is 460, and a 200-wide label starts at x 260.
			int labelCenter = (int)(Width * .36f);

			int labelRight = labelCenter - (int)label.Width;
			int labelTop = (int)((Height - label.Height)*.5f);

			label.Position = new Vector2((float)labelRight, (float)labelTop);
		}

	}


}
