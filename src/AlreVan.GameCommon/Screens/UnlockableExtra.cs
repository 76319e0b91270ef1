using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Screens
{
	/// <summary>
	/// Represents an unlockable extra.  This is a simple container class, but the contents are used to populate a UI screen (Could be used for something else too).
	/// Contains a text message, an image, and whether the extra is unlocked.
	/// </summary>
	public class UnlockableExtra
	{
		/** Changing these is probably not a good idea, since it affects the memory usage of the Graveyard help screen and you can't click on individual extras any more. **/
		public const int TEXTURE_WIDTH = 128;
		/// <summary>
		/// Extras are laid out for 128 by 128 images.
		/// </summary>
		public const int TEXTURE_HEIGHT = 128;
		
		public string GameName { get; set; }
		
		public string ExtraName { get; set; }
		
		public string HowToUnlock { get; set; }
		public bool IsUnlocked { get; set; }
		public string ImageFileName {
			get {
				return _imageFileName;
			}
			set
			{
				_imageFileName = value;

				// A new name triggers a reload only if a texture was already loaded. Otherwise
				// loading waits for LoadTexture, which is the case during construction.
				if (ImageTexture != null) {
                
					ImageTexture = null;
					LoadTexture();
				}
			}
		}
		

		
		public TextBlobView DescriptionView;
		
		public Texture2D ImageTexture;
		
		public Rectangle Boundary { get; set; }
		
		public UnlockableExtra(string gameName, string extraName, string imageFileName, string howToUnlock, bool isUnlocked) {
			this.GameName = gameName;
			this.ExtraName = extraName;
			this.HowToUnlock = howToUnlock;
			this.IsUnlocked = isUnlocked;
			this.ImageFileName = imageFileName;
			
			// Defaults to the title-safe area, so the graphics device must already exist when an
			// extra is constructed.
			Boundary = GameBase.GraphicsDevice.Viewport.TitleSafeArea;
			
		}
		
		public void LoadTexture() {
			// Loads at most once. It does nothing when a texture is already present or no file
			// name is set.
			if (ImageTexture == null && !string.IsNullOrEmpty(ImageFileName)) {
				ImageTexture = MotiveUtil.LoadContent<Texture2D>(ImageFileName);				
			}
		}
		
		private string _imageFileName;
	}
}
