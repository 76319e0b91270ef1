/*
 * A menu row that shows whether the game is fullscreen as On or Off and toggles it when selected.
 * It uses the same hover highlight and layout as the display-mode row.
 */
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;

using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive
{
    public class FullScreenOption : MenuOption
    {
        private TextSprite _textSprite;
        private TextSprite _valueSprite;
        private RectangleSprite _background;

        public FullScreenOption(string Label)
        {
            _background = new RectangleSprite() { Color = Color.FromNonPremultiplied(150, 150, 150, 100) };
            _background.SetSize(new Vector2(880, 76));
            _background.IsVisible = false;

            View.AddVisual(_background);

            _textSprite = new TextSprite(Vector2.Zero, Label, Color.Black);
            _textSprite.Position = new Vector2(80, 20);
            _textSprite.FontName = "Fonts/BankGothicMedium";
            _textSprite.LineHeight = 38;

            View.AddVisual(_textSprite);

            _valueSprite = new TextSprite(Vector2.Zero, Label, Color.FromNonPremultiplied(255, 180, 51, 255));
            _valueSprite.Position = new Vector2(510, 20);
            _valueSprite.FontName = "Fonts/BankGothicMedium";
            _valueSprite.LineHeight = 38;
            // Created with the label text, which this line replaces with the current fullscreen
            // state.
            _valueSprite.Text = GameBase.Game.IsFullscreen ? "On" : "Off";

            View.AddVisual(_valueSprite);

            Height = 76;
            Width = 880;
        }

        protected override void OnSelected()
        {
            base.OnSelected();

            GameBase.Game.ToggleFullScreen();

            // The text is read back from IsFullscreen after the toggle instead of flipped, so it
            // shows the game's actual state.
            _valueSprite.Text = GameBase.Game.IsFullscreen ? "On" : "Off";
        }

        public override bool ProcessInputs(LogicalGamerIndex lgi)
        {
            // Re-read on every input pass so a fullscreen change made elsewhere shows here too.
            _valueSprite.Text = GameBase.Game.IsFullscreen ? "On" : "Off";
            return base.ProcessInputs(lgi);
        }

        public override void UpdateVisuals()
        {
            base.UpdateVisuals();
            // The gray highlight follows the hover state on each visual update.
            _background.IsVisible = IsHovered;
        }
    }
}
