/*
 * A menu option that shows one game modifier as an icon tile with an "Enabled" or "Disabled"
 * label. The on/off state is not stored here: the isEnabled delegate reads it and the toggle
 * delegate flips it, so whatever those delegates close over owns the state. Selecting the option
 * calls toggle, and UpdateVisuals reads the state back through isEnabled to dim the icon, swap its
 * background and relabel it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using Steamworks;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon.Screens;
using AlreVan.BoardGames.Hive.Views;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveGameModifierMenuOption : HiveGameSettingMenuOption
    {
        TextSprite enabledText;

        Tile iconTile;

        /// <summary>
        /// Callback to retrieve current enabled state of the modification
        /// </summary>
        IsEnabled isEnabled;

        /// <summary>
        /// Callback that toggles the modification
        /// </summary>
        ToggleEnabled toggle;

        public HiveGameModifierMenuOption(string label, HiveGameData data, IconIndex iconIndex, IsEnabled isEnabled, ToggleEnabled toggle)
            : base(label, data)
        {
            this.toggle = toggle;
            this.isEnabled = isEnabled;
            enabledText = new TextSprite();
            enabledText.LineHeight = 45;
            enabledText.Color = new Color(255, 180, 51, 255);
            enabledText.DropShadowColor = Color.Black;
            enabledText.DropShadowOffset = new Vector2(3, 3);
            enabledText.FontName = "Fonts/BankGothicMedium";
            // The label is set from the current state right away so it reads correctly before the
            // first UpdateVisuals call.
            enabledText.Text = isEnabled() ? "Enabled" : "Disabled";
            View.AddVisual(enabledText);

            iconTile = new Tile(6, iconIndex, true, false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f)
            };

            View.AddView(iconTile);
        }

        protected override void OnSelected()
        {
            base.OnSelected();

            // base.OnSelected runs before the state flips, and the icon and label only show the
            // new state after the next UpdateVisuals.
            toggle();
        }
        public override void UpdateVisuals()
        {
            base.UpdateVisuals();

            // isEnabled is called three times per update, so the callback should give the same
            // answer each time within one update.
            iconTile.Opacity = isEnabled() ? 1 : 0.5f;
            iconTile.BackgroundIndex = isEnabled() ? 1 : 2;
            enabledText.Text = isEnabled() ? "Enabled" : "Disabled";
            int iconTileY = (int)(Height * 0.5);
            // For example, Width 1280 and Height 90 put the icon at (600, 45), and a 45-pixel-high
            // label at (725, 22).
            iconTile.Position = new Vector2((int)(base.Width * 0.46875), iconTileY);
            int y = (int)((Height - enabledText.Height) * 0.5);
            enabledText.Position = new Vector2(iconTile.Position.X + 125, y);
        }
    }
}
