/*
 * Decodes a texture from a stream once at construction using GameBase.GraphicsDevice, then returns
 * that texture from Resolve and reports its width and height.
 */
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlreVan.GameCommon
{
	public class StreamTextureResolver : ITextureResolver
	{
		private Texture2D texture;
		public int Width { get { return texture.Width; } }
		public int Height { get { return texture.Height; } }

		public StreamTextureResolver(Stream stream)
		{
			texture = Texture2D.FromStream(GameBase.GraphicsDevice, stream);
		}

		public Texture2D Resolve()
		{
			return texture;
		}
	}
}
