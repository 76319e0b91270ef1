/*
 * Builds a trial-mode purchase prompt: a controller X-button icon at (550, 655) with the purchase
 * text to its right. The text starts 40 + 10 pixels after the icon, at x = 600.
 */
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Screens
{
    public class BuyNowView : View
    {
        //assets
        private Sprite buttonSprite;
        private TextSprite textSprite;
        //strings and font attributes
        protected string pleaseBuyString = "Buy & Unlock full game";
        protected Color textColor = Color.White;
        //layout Attributes
        public int yOffset_text = 655;
        public int xOffset_buyGame = 550;
        protected int buttonWidth = 40;
        protected int buttonHeight = 40;
        protected int paddingBetweenTextAndButtons = 10;

        /// <summary>
        /// Field initialisers run before this body, but a subclass constructor runs after it. A
        /// subclass that changes the layout or colour fields therefore does not move or recolour
        /// these sprites.
        /// </summary>
        public BuyNowView()
        {
            // set up the buy button sprite                                                                   
            buttonSprite = new Sprite();
            buttonSprite.Texture = new ResourceTextureResolver("Textures/xboxControllerButtonX_40");
            buttonSprite.Position = new Vector2(xOffset_buyGame, yOffset_text);
            buttonSprite.Color = textColor;

            //Set up the text next to that button
            int startX_text = xOffset_buyGame + buttonWidth + paddingBetweenTextAndButtons;
            textSprite = new TextSprite();
            textSprite.Text = pleaseBuyString;
            textSprite.FontName = "Fonts/BankGothicMedium";
            textSprite.LineHeight = 32;
            textSprite.Position = new Vector2(startX_text, yOffset_text);
            textSprite.Color = textColor;
            // Trial mode is read only here, so both sprites keep this visibility if the mode
            // changes later.
            textSprite.IsVisible = GuideUtil.IsTrialMode;

            buttonSprite.IsVisible = GuideUtil.IsTrialMode;
            AddSprite(buttonSprite);
            AddSprite(textSprite);
        }  
    }
}
