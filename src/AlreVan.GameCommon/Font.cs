/*
 * Picks among several sizes of one font, loaded from every file in a content folder, and scales
 * the closest one to a requested line height. Each size's height is measured from the letter X.
 * SelectFont chooses the smallest size at least as tall as the request, or falls back to the
 * tallest, and caches that choice per requested height. It also returns the scale that
 * MeasureString and DrawString apply.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace AlreVan.GameCommon
{
    public class Font
    {
        private struct FontDefinition
        {
            #region Instance Variables
            SpriteFont _spriteFont;
            float _fontHeight;
            #endregion

            #region Properties
            public SpriteFont SpriteFont
            {
                get { return _spriteFont; }
            }
            public float FontHeight
            {
                get { return _fontHeight; }
            }
            #endregion

            public FontDefinition(SpriteFont spriteFont)
            {
                _spriteFont = spriteFont;
                if (_spriteFont != null)
                {
                    // Line height is taken as the measured height of "X"; a null font gets height
                    // 0.
                    _fontHeight = spriteFont.MeasureString("X").Y;
                }
                else
                {
                    _fontHeight = 0;
                }

            }
        }
        private List<FontDefinition> fontDefs = new List<FontDefinition>();

        private Dictionary<int, FontDefinition> sizeMapping = new Dictionary<int, FontDefinition>();

        /// <summary>
        /// Starts as an empty definition with height 0, so the first loaded font with any height
        /// replaces it. With no fonts loaded, it remains the fallback.
        /// </summary>
        private FontDefinition largestFont = new FontDefinition(null);


        internal Font(string assetName)
        {
            string assetRootPath = Path.Combine(MotiveUtil.ContentDirectory, assetName);
            string[] fileNames = Directory.GetFiles(assetRootPath);

            foreach (string fileName in fileNames)
            {
                string fileNameWitoutExtension = Path.GetFileNameWithoutExtension(fileName);
                SpriteFont spriteFont = MotiveUtil.LoadContent<SpriteFont>(assetName + "/" + fileNameWitoutExtension);

                FontDefinition fontDefinition = new FontDefinition(spriteFont);
                // The strict comparison keeps the first of several equally tall fonts.
                if (fontDefinition.FontHeight > largestFont.FontHeight)
                {
                    largestFont = fontDefinition;
                }

                this.fontDefs.Add(fontDefinition);
            }
        }

        private FontDefinition SelectFont(int desiredLineHeight, out float textScale)
        {
            FontDefinition selectedFontDef;

            if (!this.sizeMapping.TryGetValue(desiredLineHeight, out selectedFontDef))
            {
                selectedFontDef = this.largestFont;
                for (int index = 0; index < this.fontDefs.Count; ++index)
                {
                    FontDefinition fontDef = this.fontDefs[index];
                    // Example: with heights 20, 40 and 80, a request of 30 picks 40 with scale
                    // 0.75, and a request of 100 keeps 80 with scale 1.25.
                    if (fontDef.FontHeight >= desiredLineHeight && fontDef.FontHeight < selectedFontDef.FontHeight)
                    {
                        selectedFontDef = fontDef;
                    }
                }
                this.sizeMapping[desiredLineHeight] = selectedFontDef;
            }

            textScale = desiredLineHeight / (float)selectedFontDef.FontHeight;
            return selectedFontDef;
        }

        public Vector2 MeasureString(string text, int desiredLineHeight)
        {
            // Null or empty text returns zero without selecting or caching a font.
            if (!string.IsNullOrEmpty(text))
            {
                float textScale = 1f;
                Vector2 measureString = this.SelectFont(desiredLineHeight, out textScale).SpriteFont.MeasureString(text);
                return measureString * textScale;
            }
            return Vector2.Zero;
        }

        public void DrawString(SpriteBatch spriteBatch, string text, Vector2 position, Vector2 scale, Vector2 origin, int desiredLineHeight, Color color)
        {
            float textScale;
            FontDefinition selectedFontDef = SelectFont(desiredLineHeight, out textScale);
            // The origin is divided by textScale to put it in the unscaled font's units; only
            // scale.X is used, as a uniform factor.
            spriteBatch.DrawString(selectedFontDef.SpriteFont, text, position, color, 0f, origin / textScale, textScale * scale.X, SpriteEffects.None, 0f);
        }
    }
}
