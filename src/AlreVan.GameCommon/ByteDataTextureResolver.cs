/*
 * Wraps caller-supplied RGBA pixel bytes in a texture created once at construction on
 * GameBase.GraphicsDevice; Resolve and the size properties then return that same texture.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlreVan.GameCommon
{
	public class ByteDataTextureResolver : ITextureResolver
	{
		private Texture2D texture;
		public int Width { get { return texture.Width; } }
		public int Height { get { return texture.Height; } }

		public ByteDataTextureResolver(byte[] rgbaData, int width, int height)
		{
			texture = Texture2D.FromByteArray(GameBase.GraphicsDevice, rgbaData, width, height);
		}

		public Texture2D Resolve()
		{
			return texture;
		}
	}
}
