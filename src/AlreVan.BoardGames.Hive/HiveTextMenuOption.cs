using System;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// A text option of the Hive main menu whose text, which may have several lines,
    /// is sized to fit the option and centered in it.
    /// </summary>
    public class HiveTextMenuOption : MenuOption
    {
        /// <summary>The line height the text is drawn with when it fits.</summary>
        private const int MAX_LINE_HEIGHT = 53;

        /// <summary>
        /// Sized and recolored on every UpdateVisuals call, so changes to the option's Width,
        /// Height, IsEnabled or IsHovered show after the next call.
        /// </summary>
        private TextSprite textSprite;

        public HiveTextMenuOption(string optionText, SelectedHandler onSelectedDelegate)
            : base(onSelectedDelegate)
        {
            textSprite = new TextSprite();
            textSprite.FontName = "Fonts/BankGothicMedium";
            textSprite.Justification = TextJustification.Center;
            textSprite.Text = optionText;
            View.AddVisual(textSprite);
        }

        public override void UpdateVisuals()
        {
            base.UpdateVisuals();

            textSprite.Color = this.IsEnabled ? (this.IsHovered ? Color.Red : Color.White) : Color.FromNonPremultiplied(255, 255, 255, 100);

            // Shrink the text until all its lines fit the option.
            textSprite.LineHeight = MAX_LINE_HEIGHT;
            // Measured at MAX_LINE_HEIGHT, so the ratios below scale from that height.
            Vector2 size = textSprite.Size;
            // Empty text measures zero, which would divide by zero.
            if (size.X > 0 && size.Y > 0)
            {
                // Never above 1, so the text never grows past MAX_LINE_HEIGHT. Example: 600 wide
                // in a 300 wide option gives 0.5, so line height 26.
                float fit = Math.Min(1f, Math.Min(this.Width / size.X, this.Height / size.Y));
                // Kept at 1 or more for very small options.
                textSprite.LineHeight = Math.Max(1, (int)(MAX_LINE_HEIGHT * fit));
            }

            textSprite.CenterInBounds(new Rectangle(0, 0, this.Width, this.Height));
        }
    }
}
