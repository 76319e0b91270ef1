/*
 * Loads a texture from content by resource name, lazily: setting a different name only marks it
 * stale, and the next Resolve, Width or Height call loads it and caches the result.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlreVan.GameCommon
{
	public class ResourceTextureResolver : ITextureResolver
	{
		private bool shouldReresolve;
		private Texture2D resolvedTexture;
		public int Width { get { var t = Resolve(); return t == null ? 0 : t.Width; } }
		public int Height { get { var t = Resolve(); return t == null ? 0 : t.Height; } }

		private string _textureResourceName;
		public string TextureResourceName
		{
			get { return _textureResourceName; }
			set
			{
				if (_textureResourceName != value)
				{
					_textureResourceName = value;
					shouldReresolve = true;
				}
			}
		}

		public ResourceTextureResolver(string TextureResourceName)
		{
			resolvedTexture = null;
			shouldReresolve = false;
			// Going through the setter marks a load pending for any non-null name; a null name
			// leaves the texture null and the size 0.
			this.TextureResourceName = TextureResourceName;
		}

		public Texture2D Resolve()
		{
			if (shouldReresolve)
			{
				resolvedTexture = MotiveUtil.LoadContent<Texture2D>(_textureResourceName);
				shouldReresolve = false;
			}

			return resolvedTexture;
		}
	}
}
