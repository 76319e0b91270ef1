using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Texture creation helpers that stock MonoGame does not have.
    /// </summary>
    public static class Texture2DExtensions
    {
        /// <summary>
        /// An extension block adds a static member, called as Texture2D.FromByteArray(...).
        /// </summary>
        extension(Texture2D)
        {
            /// <summary>
            /// Creates a texture from raw RGBA pixel data, 4 bytes per pixel, row by row.
            /// </summary>
            /// <param name="GraphicsDevice">The device to create the texture on.</param>
            /// <param name="RgbaData">The pixels, at least width * height * 4 bytes.</param>
            /// <param name="Width">The width of the texture.</param>
            /// <param name="Height">The height of the texture.</param>
            public static Texture2D FromByteArray(GraphicsDevice GraphicsDevice, byte[] RgbaData, int Width, int Height)
            {
                Texture2D texture = new Texture2D(GraphicsDevice, Width, Height, false, SurfaceFormat.Color);
                // Copies exactly Width * Height * 4 bytes from the start of RgbaData. Any extra
                // bytes are ignored.
                texture.SetData(RgbaData, 0, Width * Height * 4);
                return texture;
            }
        }
    }
}
