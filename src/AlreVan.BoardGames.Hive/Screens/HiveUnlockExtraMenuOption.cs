/*
 * A menu option for an extra the player can unlock. It shows a dimmed icon with "Select to
 * Unlock". Selecting it opens the Steam store page for the stored app ID. If the game runs
 * DRM-free, or the Steam overlay is off, a notice is shown instead. The icon and label use the
 * same sizes and layout as the modifier option.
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
    public class HiveUnlockExtraMenuOption : HiveGameSettingMenuOption
    {
        TextSprite unlockText;
        Tile iconTile;

        /// <summary>
        /// The AppID of the extra we would like to unlock
        /// </summary>
        uint appID;

        public HiveUnlockExtraMenuOption(string label, HiveGameData data, IconIndex iconIndex, uint AppID)
            : base(label, data)
        {
            this.appID = AppID;
            unlockText = new TextSprite();
            unlockText.LineHeight = 45;
            unlockText.Color = new Color(255, 180, 51, 255);
            unlockText.DropShadowColor = Color.Black;
            unlockText.DropShadowOffset = new Vector2(3, 3);
            unlockText.FontName = "Fonts/BankGothicMedium";
            unlockText.Text = "Select to Unlock";
            View.AddVisual(unlockText);

            iconTile = new Tile(6, iconIndex, true, false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f)
            };

            View.AddView(iconTile);
        }

        /// <summary>
        /// DRM-free mode is checked first, so the overlay is only queried when Steam is in use.
        /// </summary>
        protected override void OnSelected()
        {
            base.OnSelected();

            if (Steam.IsDrmFreeMode)
            {
                MessageBoxUtil.Notify("Running in DRM-Free mode. To see the expansions, please run Steam or visit vendor.example");
            }
            else if (Steam.IsOverlayEnabled())
            {
                // appID is passed through unchanged from the constructor.
                Steam.OpenFullGameStorePage(this.appID);
            }
            else
            {
                MessageBoxUtil.Notify("You have disabled Steam community features (like the overlay which shows the DLC).\n\nTo see the available DLC, please look in Steam.", 4000);
            }
        }
        public override void UpdateVisuals() 
        {
            base.UpdateVisuals();

            // The icon always shows the dimmed look, with opacity 0.5 and background 2. These are
            // the same values the modifier option uses for a disabled modifier.
            iconTile.Opacity = 0.5f;
            iconTile.BackgroundIndex = 2;

            int iconTileY = (int)(Height * 0.5);
            // For example, Width 1280 and Height 90 put the icon at (600, 45), and a 45-pixel-high
            // label at (725, 22).
            iconTile.Position = new Vector2((int)(base.Width * 0.46875), iconTileY);
            int y = (int)((Height - unlockText.Height) * 0.5);
            unlockText.Position = new Vector2(iconTile.Position.X + 125, y);
        }
    }
}
