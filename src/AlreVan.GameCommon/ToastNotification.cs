/*
 * Draws a short word-wrapped message in a bordered, translucent box that fades during its last 200
 * ms. Update splits Message into lines that fit the given width and adds their measured heights
 * into Height. The drawing overload calls Update once on first use, then draws the border
 * rectangle, the inner background inset by BorderSize and the centred text, all scaled by the
 * current opacity. The framework's Draw override does nothing, so the owner must call the overload
 * and pass position, width, padding, sprite batch and font.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Toast Notifications are 2-3 lines long
    /// Each must be to some degree movable - ie it either needs to fit more text OR it needs to have a smaller font.
    /// </summary>
    public class ToastNotification : DrawableGameComponent
    {
        private string _iconPath;
        private Texture2D _boxBackgroundTexture;

        private TextSprite textSprite;
        private RectangleSprite borderSprite;
        private RectangleSprite rectSprite;
        /// <summary>
        /// Set by Update. The drawing overload wraps only while this is false, so a later change to
        /// Message needs a direct call to Update.
        /// </summary>
        private bool updated;

        #region Properties
        public string Message { get; set; }
        public int TotalDurationInMilliseconds { get; set; }
        public int RemainingMilliseconds { get; set; }

        public int Height { get; private set; }

        public int BorderSize = 5;
        public Color BorderColor = Color.FromNonPremultiplied(255, 255, 255, 191);
        public Color BackgroundColor = Color.FromNonPremultiplied(255, 255, 255, 191);
        public Color TextColor = Color.Black;
        #endregion

        private int lineHeight = 34;

        public ToastNotification(Game game, string message, int durationInMilliseconds, string iconPath) : base(game)
        {
            Message = message;
            _iconPath = iconPath;
            TotalDurationInMilliseconds = durationInMilliseconds;
            RemainingMilliseconds = durationInMilliseconds;
            this.Height = 0;

            this.Initialize();
            textSprite = new TextSprite();
            rectSprite = new RectangleSprite();
            borderSprite = new RectangleSprite();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // A 1x1 texture filled with BackgroundColor as it stands when content loads.
            _boxBackgroundTexture = new Texture2D(GraphicsDevice, 1, 1);
            _boxBackgroundTexture.SetData(new Color[] {BackgroundColor});
        }

        public void Update(int fullWidth, int padding, Font font)
        {
            textSprite.Text = string.Empty;
            padding += BorderSize;
            Height = 2*padding;

            // The border is added to the padding on both sides. For example, fullWidth 400,
            // padding 10 and BorderSize 5 give 15-pixel margins, a starting Height of 30 and 370
            // pixels for text.
            int availableWidth = fullWidth - 2 * padding;

            //Make sure that the line doesn't start with a line break and break the loop
            string remainderString = Message.Trim();
            if (remainderString.Length > 0 && remainderString[0] == '\n')
            {
                remainderString = " " + remainderString;
            }
            while (remainderString.Length > 0)
            {   
                //pluck out the part of the message that fits
                //chop it off at the first linebreak
                string lineMessage = remainderString;
                // A line break left at the front of the remainder by the previous line is dropped
                // here.
                if (lineMessage.Length > 0 && lineMessage[0] == '\n')
                {
                    lineMessage = lineMessage.Substring(1);
                    remainderString = remainderString.Substring(1);
                }
                
                // A second break right after the first means an empty line. It is emitted as a
                // single space so it still has height, and that break is consumed as the line's
                // one character.
                if (lineMessage.IndexOf("\n") == 0)
                {
                    lineMessage = " ";
                }
                else if (lineMessage.IndexOf("\n") != -1)
                {
                    lineMessage = lineMessage.Substring(0, lineMessage.IndexOf("\n"));
                }
                // Drops whole words from the end until the line fits; a line with no space left
                // collapses to empty.
                while (font.MeasureString(lineMessage, lineHeight).X > availableWidth && lineMessage.Length > 0)
                {
                    int lastIndexOfSpace = lineMessage.LastIndexOf(" ") ;
                    if (lastIndexOfSpace == -1)
                    {
                        lineMessage = "";
                    }
                    else
                    {
                        lineMessage = lineMessage.Substring(0, lastIndexOfSpace);
                    }
                }
                //In case the first word is too long, we need to keep continuing until we find a breakpoint.
                if (lineMessage.Length == 0)
                {
                    lineMessage = remainderString;
                    // Fallback when the first word alone is too wide: characters are trimmed one
                    // at a time, splitting the word.
                    while (font.MeasureString(lineMessage, lineHeight).X > availableWidth && lineMessage.Length > 0)
                    {
                        lineMessage = lineMessage.Substring(0, lineMessage.Length - 1);
                    }
                }
                // If even one character is too wide it is placed anyway, so every pass consumes at
                // least one character and the loop ends.
                if (lineMessage.Length == 0)
                {
                    lineMessage = remainderString.Substring(0, 1);  
                }

                //Add our line of text to the ToastNotification. If we picked out the whole remainder, we're done.
                textSprite.Text += lineMessage;
                // Height grows by each line's measured height rather than by a fixed lineHeight.
                Height += (int)font.MeasureString(lineMessage, lineHeight).Y;
                if (remainderString.Length > lineMessage.Length)
                {
                    // Leading spaces are dropped so the next line does not begin with the space
                    // where the break fell. A line break stays at the front and is removed at the
                    // top of the loop.
                    remainderString = remainderString.Substring(lineMessage.Length).TrimStart(' ');
                    textSprite.Text += "\n";
                }
                else
                {
                    remainderString = "";
                }
            }
            updated = true;
        }

        public override void Draw(GameTime gameTime)
        {
        }

        public void Draw(GameTime gameTime, int xOffset, int yOffset, int fullWidth, int padding, SpriteBatch spriteBatch, Font font)
        {
            // Wrapping happens lazily on the first draw, using that call's width, padding and
            // font.
            if (updated == false)
            {
                this.Update(fullWidth, padding, font);
            }

            float opacity = GetOpacity();

            //Draw outer border
            borderSprite.Position = new Vector2(xOffset, yOffset);
            borderSprite.SetSize(new Vector2(fullWidth, Height));
            borderSprite.Color = BorderColor * opacity;
            borderSprite.Draw(gameTime, spriteBatch);

            //Draw inner background
            rectSprite.Position = new Vector2(xOffset + BorderSize, yOffset + BorderSize);
            rectSprite.SetSize(new Vector2(fullWidth - 2 * BorderSize, Height - 2 * BorderSize));
            rectSprite.Color = BackgroundColor * opacity;
            rectSprite.Draw(gameTime, spriteBatch);
            
            //Draw the text inside those two rectangles
            padding += BorderSize;
            textSprite.Color = TextColor * opacity;
            textSprite.FontName = "Fonts/GillSansBold";
            textSprite.LineHeight = lineHeight;
            textSprite.Justification = TextJustification.Center;
            // Text is centred in the inner rectangle, whose height Update built from the padded
            // line heights, so the lines sit with equal margins above and below.
            textSprite.CenterInBounds(new Rectangle((int)rectSprite.Position.X, (int)rectSprite.Position.Y, (int)rectSprite.Width, (int)rectSprite.Height));
            textSprite.Draw(gameTime, spriteBatch);
        }

        private float GetOpacity()
        {
            const int lastTwoHundredMilliseconds = 200;
            float opacity = 1;

            //Message with large duration won't disappear. 
            if ( TotalDurationInMilliseconds > 1000 && RemainingMilliseconds <= lastTwoHundredMilliseconds)
            {
                // Example: 100 ms left of a 3000 ms toast gives 100 / 200 = 0.5. Toasts of 1000 ms
                // or less always draw at full opacity.
                opacity = (float) RemainingMilliseconds/lastTwoHundredMilliseconds;
            }

            return opacity;
        }
    }
}
