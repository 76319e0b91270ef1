/*
 * Three sealed sprite types built on SpriteBase: a solid rectangle, a hollow border and a textured
 * sprite. The rectangle and border both stretch SpriteBase.SingleWhitePixel over a destination
 * rectangle produced by ScaleRectangle and tint it with Color times Opacity. The textured sprite
 * draws the texture resolved from its Texture property, through ScalePosition and ScaleScale.
 * Width and Height come from SetSize for the first two and from lazily resolved texture bounds for
 * Sprite. Every draw call passes ZIndex as the layer depth and forwards PickID.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// This sprite renders a solid colored rectangle.
    /// </summary>
    public sealed class RectangleSprite : SpriteBase
    {
        /// <summary>The rectangle's size.</summary>
        private Vector2 size = Vector2.Zero;
        /// <inheritdoc/>
        public override float Width
        {
            // Reports the unscaled size last given to SetSize, so it stays zero until SetSize is
            // called.
            get { return size.X; }
        }
        /// <inheritdoc/>
        public override float Height
        {
            get { return size.Y; }
        }
        /// <summary>
        /// Resizes the rectangle.
        /// </summary>
        /// <param name="Size">The new size.</param>
        public void SetSize(Vector2 Size)
        {
            // No check is made here; Draw truncates each component to int when it builds the
            // destination rectangle.
            size = Size;
        }

        /// <summary>
        /// Draws the rectangle.
        /// </summary>
        /// <inheritdoc/>
        public override void Draw(GameTime GameTime, SpriteBatch SpriteBatch)
        {
            // A negative scale component becomes a flip flag, while its magnitude is kept in
            // absoluteScale.
            Vector2 absoluteScale = this.Scale;
            SpriteEffects effects = SpriteEffects.None;

            // For example, a Scale of (-2, 1) gives absoluteScale (2, 1) and FlipHorizontally.
            if (this.Scale.X < 0)
            {
                absoluteScale.X = Math.Abs(absoluteScale.X);
                effects |= SpriteEffects.FlipHorizontally;
            }

            if (this.Scale.Y < 0)
            {
                absoluteScale.Y = Math.Abs(absoluteScale.Y);
                effects |= SpriteEffects.FlipVertically;
            }

            // Origin is used unchanged because the source is a single pixel: an Origin of (0.5,
            // 0.5) is the pixel's centre, the same fraction Sprite multiplies by its texture size.
            Vector2 origin = new Vector2(this.Origin.X, this.Origin.Y);

            // At zero opacity the draw call is skipped entirely.
            if (Opacity > 0)
            {
                // Position and size are truncated to int before scaling, so a width of 500.7
                // becomes 500.
                Rectangle scaledDestination = ScaleRectangle(
                    new Rectangle((int)ScreenPosition.X, (int)ScreenPosition.Y, (int)size.X, (int)size.Y));

                // The 1x1 pixel, scaled by the destination's width and height, fills the whole
                // rectangle.
                SpriteBatch.Draw(
                    SpriteBase.SingleWhitePixel,
                    new Vector2(scaledDestination.X, scaledDestination.Y),
                    null,
                    this.Color * Opacity,
                    Rotation,
                    origin,
                    new Vector2(scaledDestination.Width, scaledDestination.Height),
                    effects,
                    (float)ZIndex,
                    PickID);
            }
        }
    }
    /// <summary>
    /// This sprite renders a solid line frame border; it is essentially
    /// reprsenting a colored rectangle that is thicker around the edges
    /// and hollow in the middle.
    /// </summary>
    public sealed class BorderSprite : SpriteBase
    {
        /// <summary>The size of the rectangle, including border.</summary>
        private Vector2 size = Vector2.Zero;
        /// <summary>How thick the surrounding border should be around the sprite.</summary>
        public int BorderThickness { get; set; }
        /// <inheritdoc/>
        public override float Width
        {
            get { return size.X; }
        }
        /// <inheritdoc/>
        public override float Height
        {
            get { return size.Y; }
        }
        /// <summary>
        /// Resizes the sprite.
        /// </summary>
        /// <param name="Size">The new size.</param>
        public void SetSize(Vector2 Size)
        {
            size = Size;
        }
        /// <summary>
        /// Constrcutor.
        /// </summary>
        public BorderSprite()
        {
            // A new border is one unit thick until BorderThickness is changed.
            BorderThickness = 1;
        }

        /// <inheritdoc/>
        public override void Draw(GameTime GameTime, SpriteBatch SpriteBatch)
        {

            // This draw has no opacity check, so at zero opacity the four strips are still drawn
            // with a fully transparent tint.
            Rectangle scaledDestination = ScaleRectangle(
                new Rectangle((int)ScreenPosition.X, (int)ScreenPosition.Y, (int)size.X, (int)size.Y));

            // The scaled thickness is clamped to at least one pixel so the frame does not vanish
            // when scaling rounds it down to 0. The right and bottom strips start at Right or
            // Bottom minus this value so they stay inside the rectangle: with X 100, width 50 and
            // thickness 2, the right strip starts at x 148.
            int borderHeight = Math.Max(1, ScaleLineHeight(BorderThickness));

            // Top border
            SpriteBatch.Draw(
                SpriteBase.SingleWhitePixel,
                new Vector2(scaledDestination.X, scaledDestination.Y),
                null,
                this.Color * Opacity,
                Rotation,
                Vector2.Zero,
                new Vector2(scaledDestination.Width, borderHeight),
                SpriteEffects.None,
                (float)ZIndex,
                PickID);

            // Left border
            SpriteBatch.Draw(
                SpriteBase.SingleWhitePixel,
                new Vector2(scaledDestination.X, scaledDestination.Y),
                null,
                this.Color * Opacity,
                Rotation,
                Vector2.Zero,
                new Vector2(borderHeight, scaledDestination.Height),
                SpriteEffects.None,
                (float)ZIndex,
                PickID);

            // Right border
            SpriteBatch.Draw(
                SpriteBase.SingleWhitePixel,
                new Vector2(scaledDestination.Right-borderHeight, scaledDestination.Y),
                null,
                this.Color * Opacity,
                Rotation,
                Vector2.Zero,
                new Vector2(borderHeight, scaledDestination.Height),
                SpriteEffects.None,
                (float)ZIndex,
                PickID);


            // Bottom border
            SpriteBatch.Draw(
                SpriteBase.SingleWhitePixel,
                new Vector2(scaledDestination.X, scaledDestination.Bottom - borderHeight),
                null,
                this.Color * Opacity,
                Rotation,
                Vector2.Zero,
                new Vector2(scaledDestination.Width, borderHeight),
                SpriteEffects.None,
                (float)ZIndex,
                PickID);
        }
    }
    /// <summary>
    /// This sprite renders a texture.
    /// </summary>
    public sealed class Sprite : SpriteBase
    {
        /// <summary>
        /// Holds a reference to the texture to rener.
        /// </summary>
        public ITextureResolver Texture { get; set; }

        /// <summary>
        /// The boundaries or size of the texture.
        /// </summary>
        private Rectangle textureBounds;
        /// <summary>
        /// Gets or sets the dimensions of the texture, relative to the <see cref="Texture"/>.
        /// </summary>
        public Rectangle TextureBounds
        {
            get
            {
                // Bounds are resolved on the first read and cached in the field. Once they are
                // non-empty, later changes to Texture do not refresh them. If Resolve returns
                // null, the bounds stay empty and the next read tries again.
                if (textureBounds.IsEmpty && Texture != null)
                {
                    Texture2D tex = Texture.Resolve();
                    if (tex != null)
                        textureBounds = tex.Bounds;
                }
                return textureBounds;
            }
            set
            {
                // Setting a non-empty rectangle selects a sub-region of the texture; setting
                // Rectangle.Empty makes the next read resolve the full texture bounds again.
                textureBounds = value;
            }
        }
        /// <inheritdoc/>
        public override float Width
        {
            // The size comes from the source rectangle before any Scale is applied.
            get { return TextureBounds.Width; }
        }
        /// <inheritdoc/>
        public override float Height
        {
            get { return TextureBounds.Height; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Sprite()
        {
            // Starting empty makes the first TextureBounds read resolve the texture's own bounds.
            textureBounds = Rectangle.Empty;
        }

        /// <inheritdoc/>
        public override void Draw(GameTime GameTime, SpriteBatch SpriteBatch)
        {
            Vector2 absoluteScale = this.Scale;
            SpriteEffects effects = SpriteEffects.None;
            
            if (this.Scale.X < 0)
            {
                absoluteScale.X = Math.Abs(absoluteScale.X);
                effects |= SpriteEffects.FlipHorizontally;
            }

            if (this.Scale.Y < 0)
            {
                absoluteScale.Y = Math.Abs(absoluteScale.Y);
                effects |= SpriteEffects.FlipVertically;
            }

            // Origin is a fraction of the source size: with bounds of 64x32 and an Origin of (0.5,
            // 0.5), the origin is (32, 16), the centre.
            Vector2 origin = new Vector2(this.TextureBounds.Width * this.Origin.X, this.TextureBounds.Height * this.Origin.Y);

            // Nothing is drawn until the texture resolves to a non-null Texture2D and opacity is
            // positive.
            if (Texture != null && Texture.Resolve() != null && Opacity > 0)
            {
                // TextureBounds is the source rectangle, so only that region is drawn; the scale
                // passed is the positive magnitude, and any mirroring comes from the flip flags.
                SpriteBatch.Draw(
                    Texture.Resolve(),
                    ScalePosition(ScreenPosition),
                    TextureBounds,
                    this.Color * Opacity,
                    this.Rotation,
                    origin,
                    ScaleScale(absoluteScale),
                    effects,
                    (float)ZIndex,
                    PickID);
            }
        }
    }
}
