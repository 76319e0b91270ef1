/*
 * Draws a texture at the input helper's cursor position, scaled so its size follows the game's
 * output width. Draw skips drawing when there is no position, no texture, or a negative
 * coordinate.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Represents the cursor for the game.
    /// </summary>
    public class Cursor
    {
        /// <summary>
        /// With a null texture, Draw never draws anything for this cursor.
        /// </summary>
        public static Cursor None = new Cursor(null);

        /// <summary>
        /// The cursor's image.
        /// </summary>
        protected ITextureResolver Texture { get; private set; }

        /// <summary>
        /// The percentage of the game screen's width that the cursor arrow should take up.
        /// </summary>
        protected float WidthPercentage { get; private set; }

        public Cursor(ITextureResolver CursorTexture)
            : this(CursorTexture, 0.0375f)
        {
        }

        public Cursor(ITextureResolver Texture, float WidthPercentage)
        {
            this.Texture = Texture;
            this.WidthPercentage = WidthPercentage;
        }

        public void Draw(SpriteBatch Batch)
        {
            if (InputHelper.CursorPosition != null && Texture != null && InputHelper.CursorPosition.Value.X >= 0 && InputHelper.CursorPosition.Value.Y >= 0)
            {
                // The on-screen size is a fraction of output width: 1280 pixels times 0.0375 gives
                // 48.
                int cursorHeight = (int)Math.Round(GameBase.OutputWidth * WidthPercentage);

                // The scale is the same on both axes, so a 32-pixel-wide texture drawn at 48 gives
                // a scale of 1.5.
                Vector2 cursorScale = new Vector2((float)cursorHeight / Texture.Width);

                Texture2D cursor = Texture != null ? Texture.Resolve() : null;

                // Draw opens and closes its own batch, so the caller's batch must not already be
                // between Begin and End.
                Batch.Begin();
                Batch.Draw(cursor, InputHelper.CursorPosition.Value, null, Color.White, 0, Vector2.Zero,
                    cursorScale, SpriteEffects.None, 0, null);
                Batch.End();
            }
        }
    }
}
