using Steamworks;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
	public class SteamAvatarTextureResolver : ITextureResolver
	{
		public int Width { get { return _myTextureResolver.Width; } }
		public int Height { get { return _myTextureResolver.Height; } }

		public Texture2D Resolve()
		{
			// Load the texture
			return _myTextureResolver.Resolve();
		}

		protected const string DEFAULT_AVATAR_FILENAME = "Textures/64px-Nuvola_person_icon";
		private uint steamAccountId;
		private ITextureResolver _myTextureResolver;

		public SteamAvatarTextureResolver(uint steamAccountId)
			: this(steamAccountId, DEFAULT_AVATAR_FILENAME)
		{
		}

		/// <summary>
		/// The resource texture stays in use unless a handle, a non-zero size and a successful RGBA
		/// copy are all obtained.
		/// </summary>
		public SteamAvatarTextureResolver(uint steamAccountId, string defaultAvatarFilename)
		{
			this.steamAccountId = steamAccountId;

			// start off at the default texture
			_myTextureResolver = new ResourceTextureResolver(defaultAvatarFilename);

			int avatarHandle = Steam.GetMediumFriendAvatar(this.steamAccountId);
		
			if (avatarHandle != -1) // -1 means no handle
			{
				// this means we got a handle
				uint avatarWidth, avatarHeight;
				Steam.GetImageSize((uint)avatarHandle, out avatarWidth, out avatarHeight);

				if (avatarWidth > 0 && avatarHeight > 0) // if we had some error, these will be 0
				{
					// per the docs, 4 bytes per pixel.
					int bytesPerPixel = 4;
					// For example, a 64x64 avatar needs 64 * 64 * 4 = 16384 bytes.
					uint bytesOfAvatar = avatarWidth * avatarHeight * (uint)bytesPerPixel;
					byte[] dataArr = new byte[bytesOfAvatar];

					if (Steam.GetImageRGBA((uint)avatarHandle, dataArr, bytesOfAvatar))
					{
						// Got bytes!  Use them as the texture.
						_myTextureResolver = new ByteDataTextureResolver(
							dataArr,
							(int)avatarWidth,
							(int)avatarHeight
						);
					}
				}
			}
		}
	}
}
