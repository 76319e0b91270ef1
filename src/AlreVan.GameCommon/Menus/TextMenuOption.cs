using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
    /// <summary>
    /// A menu option that can be rendered with descriptive text.
    /// </summary>
    public class TextMenuOption : MenuOption
    {
        /// <summary>
        /// The display text of the menu option.
        /// </summary>
        public string Text { get; private set; }
        /// <summary>
        /// Reference to the sprite that renders this object.
        /// </summary>
        private TextSprite textSprite;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="optionText">The menu option's display text.</param>
        /// <param name="onSelectedDelegate">The code to execute when this menu option is selected on a GUI.</param>
        public TextMenuOption(string optionText, SelectedHandler onSelectedDelegate, bool Enabled)
            : base(onSelectedDelegate)
        {
            this.Text = optionText;
            this.IsEnabled = Enabled;
        }
        #endregion

        /// <summary>
        /// Updates the rendering of this control so it is representative
        /// of it's visual state.
        /// </summary>
        public override void UpdateVisuals()
        {
            base.UpdateVisuals();

            // create the handle on first use
            this.EnsureResources();

            // Disabled options are white at alpha 100 and never turn red; the hover color applies
            // only when enabled.
            Color desiredColor = this.IsEnabled ? (this.IsHovered ? Color.Red : Color.White) : Color.FromNonPremultiplied(255,255,255,100);

            textSprite.Text = this.Text;
            textSprite.Color = desiredColor;
            textSprite.LineHeight = 53;

            // Size is read after the text and line height are set, because it depends on them.
            Vector2 message_Size = textSprite.Size;

            // Centers the text. For example, Height 80 and text height 53 give y = 13 (integer
            // division), while x stays fractional.
            int message_y = (this.Height - (int)message_Size.Y) / 2;
            float message_x = (this.Width - message_Size.X) / 2;
            textSprite.Position = new Vector2(message_x, message_y);

        }

        private void EnsureResources()
        {
            if (textSprite == null)
            {
                textSprite = new TextSprite();
            }
            // This runs on every update, so the check keeps the sprite from being added twice.
            if (!this.View.Sprites.Contains(textSprite))
            {
                this.View.AddVisual(textSprite);
            }
            textSprite.FontName = "Fonts/BankGothicMedium";
        }
    }
}
