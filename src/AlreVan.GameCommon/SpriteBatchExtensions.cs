using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Stand-in for the maker's changed MonoGame SpriteBatch, whose Draw took an extra
    /// pick color and also wrote the sprite in that color to the pick buffer. Stock
    /// MonoGame has no such overload: this one draws the sprite as the plain overload
    /// does and leaves the pick buffer alone (menus are used with the keyboard or a gamepad).
    /// </summary>
    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// Draws a sprite, as <see cref="SpriteBatch.Draw(Texture2D, Vector2, Rectangle?, Color, float, Vector2, Vector2, SpriteEffects, float)"/> does.
        /// </summary>
        /// <param name="PickID">The pick color of the sprite; the stand-in does not render it.</param>
        public static void Draw(this SpriteBatch SpriteBatch, Texture2D Texture, Vector2 Position, Rectangle? SourceRectangle,
            Color Color, float Rotation, Vector2 Origin, Vector2 Scale, SpriteEffects Effects, float LayerDepth, Color? PickID)
        {
            // PickID is dropped. The instance method takes precedence over extensions, so this
            // binds to SpriteBatch's own nine-argument Draw.
            SpriteBatch.Draw(Texture, Position, SourceRectangle, Color, Rotation, Origin, Scale, Effects, LayerDepth);
        }
    }
}
