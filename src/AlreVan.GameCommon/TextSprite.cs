using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// This sprite renders a text with a <see cref="Font"/>, at a given line height,
    /// optionally with a drop shadow.
    /// </summary>
    public class TextSprite : SpriteBase
    {
        /// <summary>The font used when none is set.</summary>
        private const string DEFAULT_FONT_NAME = "Fonts/GillSansBold";
        /// <summary>The line height used when none is set.</summary>
        private const int DEFAULT_LINE_HEIGHT = 30;

        /// <summary>
        /// Null or empty leaves the sprite fontless: Size is zero and Draw draws nothing.
        /// </summary>
        private string fontName;
        private Font font;
        private string text;
        /// <summary>The width the text is wrapped to, or null when it is not wrapped.</summary>
        private int? wrapWidth;

        /// <summary>
        /// Gets or sets the asset name of the font folder the text is drawn with.
        /// </summary>
        public string FontName
        {
            get { return fontName; }
            set
            {
                if (fontName != value)
                {
                    fontName = value;
                    // Dropping the cached font makes the Font getter load the new one on next use.
                    // Setting the same name keeps the loaded font.
                    font = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of one line of text, in virtual screen units.
        /// </summary>
        public int LineHeight { get; set; }

        /// <summary>
        /// Gets or sets the text to draw. Line breaks start new lines.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Gets or sets the color of the drop shadow; transparent draws no shadow.
        /// </summary>
        public Color DropShadowColor { get; set; }

        /// <summary>
        /// Gets or sets how far the drop shadow is drawn from the text.
        /// </summary>
        public Vector2 DropShadowOffset { get; set; }

        /// <summary>
        /// Gets or sets how the lines of a text of several lines are aligned to each other.
        /// </summary>
        public TextJustification Justification { get; set; }

        /// <summary>
        /// Gets the size of the text as drawn, not including <see cref="SpriteBase.Scale"/>.
        /// </summary>
        public Vector2 Size
        {
            get
            {
                Font textFont = Font;
                if (textFont == null)
                {
                    return Vector2.Zero;
                }
                // Measures the wrapped text, so Width and Height match what Draw renders.
                return textFont.MeasureString(DisplayedText, LineHeight);
            }
        }

        /// <inheritdoc/>
        public override float Width
        {
            get { return Size.X; }
        }

        /// <inheritdoc/>
        public override float Height
        {
            get { return Size.Y; }
        }

        /// <summary>
        /// Gets the font, loading it on first use.
        /// </summary>
        private Font Font
        {
            get
            {
                // Loads on first use. While the name is null or empty this stays null, and every
                // access tries again.
                if (font == null && !string.IsNullOrEmpty(fontName))
                {
                    font = MotiveUtil.LoadContent<Font>(fontName);
                }
                return font;
            }
        }

        /// <summary>
        /// Gets the text as it is drawn: wrapped to the wrap width, if one is set.
        /// </summary>
        private string DisplayedText
        {
            get
            {
                if (wrapWidth.HasValue && !string.IsNullOrEmpty(text))
                {
                    return WrapText(text, wrapWidth.Value);
                }
                return text;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TextSprite()
            : this(Vector2.Zero, string.Empty, Color.White)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Position">The position of the text, relative to its parent view.</param>
        /// <param name="Text">The text to draw.</param>
        /// <param name="Color">The color of the text.</param>
        public TextSprite(Vector2 Position, string Text, Color Color)
        {
            this.Position = Position;
            this.text = Text;
            this.Color = Color;
            this.fontName = DEFAULT_FONT_NAME;
            this.LineHeight = DEFAULT_LINE_HEIGHT;
            this.DropShadowColor = Color.Transparent;
            this.DropShadowOffset = Vector2.Zero;
            this.Justification = TextJustification.Left;
        }

        /// <summary>
        /// Positions the text so that it is centered in the given bounds.
        /// </summary>
        /// <param name="Bounds">The bounds, in the coordinates of the sprite's position.</param>
        /// <param name="WrapText">If true, the text is broken into lines that fit the width of the bounds.</param>
        public void CenterInBounds(Rectangle Bounds, bool WrapText = false)
        {
            // The wrap width stays in effect after this call, so later Size and Draw keep wrapping
            // until the next call changes it. WrapText measures without Scale, so the width is
            // compared to unscaled text.
            wrapWidth = WrapText ? (int?)Bounds.Width : null;

            // Example: Bounds X 100, width 200, scaled text width 80, origin 0 gives X = 100 +
            // (200 - 80) / 2 = 160. The origin offset is added back because Position is where the
            // origin lands. The result is rounded to whole units.
            Vector2 size = Size * Scale;
            Vector2 origin = Origin * size;
            Position = new Vector2(
                (float)Math.Round(Bounds.X + (Bounds.Width - size.X) / 2f + origin.X),
                (float)Math.Round(Bounds.Y + (Bounds.Height - size.Y) / 2f + origin.Y));
        }

        /// <summary>
        /// Draws the text, and its drop shadow under it.
        /// </summary>
        /// <inheritdoc/>
        public override void Draw(GameTime GameTime, SpriteBatch SpriteBatch)
        {
            Font textFont = Font;
            string displayedText = DisplayedText;

            if (textFont == null || string.IsNullOrEmpty(displayedText) || Opacity <= 0)
            {
                return;
            }

            // The shadow goes first so the text covers it. A zero offset would hide it fully under
            // the text, so it is skipped then.
            if (DropShadowColor.A > 0 && DropShadowOffset != Vector2.Zero)
            {
                DrawText(SpriteBatch, textFont, displayedText, ScreenPosition + DropShadowOffset, DropShadowColor * Opacity);
            }
            DrawText(SpriteBatch, textFont, displayedText, ScreenPosition, Color * Opacity);
        }

        /// <summary>
        /// Draws the text at the given position, line by line when the lines are not left-justified.
        /// </summary>
        private void DrawText(SpriteBatch SpriteBatch, Font TextFont, string DisplayedText, Vector2 TextPosition, Color TextColor)
        {
            // The origin comes from the whole block, so all lines share one pivot and rotate and
            // scale together.
            Vector2 size = TextFont.MeasureString(DisplayedText, LineHeight);
            Vector2 origin = Origin * size;
            Vector2 drawScale = ScaleScale(Scale);

            if (Justification == TextJustification.Left)
            {
                TextFont.DrawString(SpriteBatch, DisplayedText, ScalePosition(TextPosition), drawScale, origin, LineHeight, TextColor);
                return;
            }

            // Assumes the measured height splits evenly over the lines. Example: 3 lines, 90 high,
            // gives a spacing of 30.
            string[] lines = DisplayedText.Split('\n');
            float lineSpacing = size.Y / lines.Length;
            for (int i = 0; i < lines.Length; i++)
            {
                // An empty line draws nothing but still takes its slot, since i sets the vertical
                // offset.
                if (lines[i].Length == 0)
                {
                    continue;
                }
                float lineWidth = TextFont.MeasureString(lines[i], LineHeight).X;
                float indent = Justification == TextJustification.Center ? (size.X - lineWidth) / 2f : size.X - lineWidth;
                // The offset is in unscaled text units, so it is scaled to match drawScale.
                Vector2 lineOffset = new Vector2(indent, i * lineSpacing) * Scale;
                TextFont.DrawString(SpriteBatch, lines[i], ScalePosition(TextPosition + lineOffset), drawScale, origin, LineHeight, TextColor);
            }
        }

        /// <summary>
        /// Breaks the text into lines at spaces, so that each line fits the given width.
        /// A word wider than the width gets a line of its own.
        /// </summary>
        private string WrapText(string Text, int Width)
        {
            Font textFont = Font;
            if (textFont == null)
            {
                return Text;
            }

            StringBuilder wrapped = new StringBuilder();
            string[] paragraphs = Text.Split('\n');
            for (int p = 0; p < paragraphs.Length; p++)
            {
                // Keeps the original line breaks between paragraphs.
                if (p > 0)
                {
                    wrapped.Append('\n');
                }

                string line = string.Empty;
                foreach (string word in paragraphs[p].Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    // The first word of a line is always taken, even when it is wider than Width,
                    // so an overlong word gets a line of its own instead of an empty line before
                    // it.
                    if (line.Length > 0 && textFont.MeasureString(candidate, LineHeight).X > Width)
                    {
                        wrapped.Append(line).Append('\n');
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                wrapped.Append(line);
            }
            return wrapped.ToString();
        }
    }
}
