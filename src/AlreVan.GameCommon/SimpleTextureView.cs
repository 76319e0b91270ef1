#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System;
#endregion

namespace AlreVan.GameCommon
{
	/// <summary>
	/// This control can simply take in a path to a texture, and it'll just display it.  You can also use the VerticalPercent and
	/// HorizontalPercent properties to set it's stretch factor.
	/// </summary>
	public class SimpleTextureView : View
	{
		#region Instance Fields
		Sprite sprite = null;

	    #endregion

		/// <summary>
		/// The vertical percent to stretch the image out to, as a fraction of the screen height.  Think of this as a percent.  However, if you set this to
		/// null, then it will scale based on the image aspect ratio, and the HorizontalPercent property.
		/// </summary>
		public float? VerticalPercent { get; set; }

		/// <summary>
		/// The horizontal percent to stretch the image out to, as a fraction of the screen width.  Think of this as a percent.  However, if you set this to
		/// null, then it will scale based on the image aspect ratio, and the VerticalPercent property.
		/// </summary>
		public float? HorizontalPercent { get; set; }

		/// <summary>
		/// The dock position for the view, used to position the control inside of its bounding box.
		/// </summary>
		public Dock Dock { get; set; }

		#region Constructors
		/// <summary>
		/// Creates a new instance without an image path.
		/// </summary>
		public SimpleTextureView() : this( null )
		{
		}

		/// <summary>
		/// Creates a new instance with the supplied ImagePath.
		/// </summary>
		/// <param name="ImagePath">The relative path to the content, without the extension.</param>
		public SimpleTextureView( string ImagePath )
		{
			// Centred on the screen unless Dock is changed.
			Dock = Dock.Center;
			IsVisible = true;
			sprite = new Sprite();

			sprite.Texture = new ResourceTextureResolver( ImagePath );

			AddSprite( sprite );
		}

		public void SetOpacity( float opacity )
		{
			sprite.Opacity = opacity;
		}
		#endregion

		protected override void UpdateLayout()
		{
			base.UpdateLayout();

			// Percents are fractions of the target screen size, so 0.5 is half. Only the magnitude
			// sizes the image; the sign becomes scale below. A null percent uses the sprite's own
			// size.
			int w = HorizontalPercent != null ? ( int )( GameBase.TargetScreenSize.Width * Math.Abs( HorizontalPercent.Value ) ) : ( int )sprite.Width;
			int h = VerticalPercent != null ? ( int )( GameBase.TargetScreenSize.Height * Math.Abs( VerticalPercent.Value ) ) : ( int )sprite.Height;

			// With only one percent set, the other side follows the image's aspect ratio.
			if ( HorizontalPercent != null && VerticalPercent == null )
			{
				w = ( int )( GameBase.TargetScreenSize.Width * Math.Abs( HorizontalPercent.Value ) );
				h = ( int )( w * ( sprite.Height / sprite.Width ) );
			}
			else if ( HorizontalPercent == null && VerticalPercent != null )
			{
				h = ( int )( GameBase.TargetScreenSize.Height * Math.Abs( VerticalPercent.Value ) );
				w = ( int )( h * ( sprite.Width / sprite.Height ) );
			}
			else if ( HorizontalPercent != null && VerticalPercent != null ) //If they've set both, then just stretch out the image, no matter what it's aspect ratio is.
			{
				w = ( int )( GameBase.TargetScreenSize.Width * Math.Abs( HorizontalPercent.Value ) );
				h = ( int )( GameBase.TargetScreenSize.Height * Math.Abs( VerticalPercent.Value ) );
			}

			// A negative percent gives a negative scale. A percent of 0 has sign 0 and so gives a
			// zero scale.
			float horzScale = HorizontalPercent != null ? Math.Sign( HorizontalPercent.Value ) : 1;
			float verScale = VerticalPercent != null ? Math.Sign( VerticalPercent.Value ) : 1;

			int x = 0;
			int y = 0;

			// Positions are measured against the whole target screen, not the view's bounds.
			// Dock.None and any value not listed here leave the image at the top left.
			switch ( Dock )
			{
				case Dock.TopLeft:
					{
						x = 0;
						y = 0;
						break;
					}

				case Dock.TopCenter:
					{
						// When centred, an image wider than the screen gets a negative x and
						// overflows both edges evenly.
						x = (int)( ( GameBase.TargetScreenSize.Width - w ) / 2f );
						y = 0;
						break;
					}

				case Dock.TopRight:
					{
						x = GameBase.TargetScreenSize.Width - w;
						y = 0;
						break;
					}

				case Dock.CenterLeft:
					{
						x = 0;
						y = ( int )( ( GameBase.TargetScreenSize.Height - h ) / 2f );
						break;
					}

				case Dock.Center:
					{
						x = ( int )( ( GameBase.TargetScreenSize.Width - w ) / 2f );
						y = ( int )( ( GameBase.TargetScreenSize.Height - h ) / 2f );
						break;
					}

				case Dock.CenterRight:
					{
						x = GameBase.TargetScreenSize.Width - w;
						y = ( int )( ( GameBase.TargetScreenSize.Height - h ) / 2f );
						break;
					}

				case Dock.BottomLeft:
					{
						x = 0;
						y = GameBase.TargetScreenSize.Height - h;
						break;
					}

				case Dock.BottomCenter:
					{
						x = ( int )( ( GameBase.TargetScreenSize.Width - w ) / 2f );
						y = GameBase.TargetScreenSize.Height - h;
						break;
					}

				case Dock.BottomRight:
					{
						x = GameBase.TargetScreenSize.Width - w;
						y = GameBase.TargetScreenSize.Height - h;
						break;
					}

				case Dock.None:
					{
						x = 0;
						y = 0;
						break;
					}
			}

			sprite.Position = new Vector2( x, y );
			// Scale is target size over texture size. For example, a 400-wide texture at 0.5 of a
			// 1280-wide screen gets 640 / 400 = 1.6.
			sprite.Scale = new Vector2( horzScale * ( w / ( float )sprite.Width ), verScale * ( h / ( float )sprite.Height ) );
		}
	}
}
