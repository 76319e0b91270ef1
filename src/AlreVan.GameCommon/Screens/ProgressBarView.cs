/*
 * Draws a horizontal progress bar from three sprites added in order: a background that fills
 * Boundaries, a foreground whose width is Percent of it, and a border. The setters only store
 * values; UpdateLayout gives the sprites their positions and sizes.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace AlreVan.GameCommon.Screens
{
	public class ProgressBarView : View
	{
		Rectangle _boundaries = new Rectangle();
		public Rectangle Boundaries
		{
			get
			{
				return _boundaries;
			}
			set
			{
				_boundaries = value;
			}
		}

		public int BorderThickness
		{
			get
			{
				return border.BorderThickness;
			}

			set
			{
				border.BorderThickness = value;
			}
		}

		public Color BackgroundColor
		{
			get
			{
				return background.Color;
			}

			set
			{
				// Setting this also sets the border color, but reading it returns only the
				// background's.
				background.Color = border.Color = value;
			}
		}

		public Color ForegroundColor
		{
			get
			{
				return foreground.Color;
			}

			set
			{
				foreground.Color = value;
			}
		}

		int _percent = 0;
		public int Percent
		{
			get
			{
				return _percent;
			}

			set
			{
				_percent = value;
			}
		}

		RectangleSprite background = new RectangleSprite();
		RectangleSprite foreground = new RectangleSprite();
		BorderSprite border = new BorderSprite();

		public ProgressBarView( Rectangle boundaries )
		{
			BorderThickness = 1;

			Boundaries = boundaries;
			Percent = 0;

			BackgroundColor = Color.Black;
			ForegroundColor = Color.FromNonPremultiplied( 156, 197, 249, 255 );

			AddSprite( background );
			AddSprite( foreground );
			AddSprite( border );
		}

		protected override void UpdateLayout()
		{
			base.UpdateLayout();

			Vector2 origin = new Vector2( Boundaries.X, Boundaries.Y );
			Vector2 outterSize = new Vector2( Boundaries.Width, Boundaries.Height );
			// Dividing by 100f avoids integer division, which would give 0 for every Percent below
			// 100. Percent is not clamped: with a width of 200, 45 gives 90 pixels and 150 gives
			// 300; the height stays full.
			Vector2 innerSize = new Vector2( outterSize.X * ( Percent / 100f ), outterSize.Y );

			background.Position = foreground.Position = border.Position = origin;
			background.SetSize( outterSize );
			foreground.SetSize( innerSize );
			border.SetSize( outterSize );
		}
	}
}
