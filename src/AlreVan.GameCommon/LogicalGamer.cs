/*
 * Maps logical gamer slots to XNA PlayerIndex values through a static four-entry table that starts
 * as One to Four; SetPlayerIndex rewrites entries, and GetPlayerIndex and GetLogicalIndex read the
 * table in either direction. GetSignedInGamer disregards its slot and returns the first signed-in
 * gamer, or null when none are signed in. FrameRateCounter counts Draw calls, and once per second
 * Update copies that count into the rate it displays.
 */
#region Using Statements

using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Steam.GamerServices;

#endregion

namespace AlreVan.GameCommon
{
	public static class LogicalGamer
	{
		public static PlayerIndex GetPlayerIndex(LogicalGamerIndex index)
		{
			// The cast index must fall within 0–3, the table's length, or the indexer throws
			// IndexOutOfRangeException; the same holds in SetPlayerIndex.
			return LogicalGamer.playerIndices[(int)index];
		}

		/// <summary>
		/// Why do I have to do this?  Because Microsoft decided to pass PlayerIndex's by-value to the GetData function, unlike the Windows Phone version of XNA.  Sigh...
		/// </summary>
		public static LogicalGamerIndex GetLogicalIndex( PlayerIndex index )
		{
			// When no slot holds index, the result falls back to One; when several slots hold it,
			// the break returns the lowest one.
			LogicalGamerIndex returnIndex = LogicalGamerIndex.One;

			for ( int i = 0; i < playerIndices.Length; i++ )
			{
				if ( playerIndices[ i ] == index )
				{
					returnIndex = ( LogicalGamerIndex )i;
					break;
				}
			}

			return returnIndex;
		}

		public static void SetPlayerIndex(LogicalGamerIndex gamerIndex, PlayerIndex playerIndex)
		{
			LogicalGamer.playerIndices[(int)gamerIndex] = playerIndex;
		}

		public static SignedInGamer GetSignedInGamer(LogicalGamerIndex logicalGamerIndex)
		{
			SignedInGamer returnValue = null;

			//Always use Gamer One, as far as Steam is concerned.
			if ( Gamer.SignedInGamers.Count > 0 )
			{
				returnValue = Gamer.SignedInGamers[ ( PlayerIndex )0 ];
			}

			return returnValue;
		}
		#region Private Implementation Details

		private static readonly PlayerIndex[] playerIndices = new PlayerIndex[]
        {
            PlayerIndex.One,
            PlayerIndex.Two,
            PlayerIndex.Three,
            PlayerIndex.Four
        };

		#endregion
	}

	#region FrameRateCounter

	public class FrameRateCounter : DrawableGameComponent, ILoadDuringLoadingScreen
	{
		#region Constructors and Destructors

		public FrameRateCounter( Game game )
			: base( game )
		{
			// The highest possible draw order, so the counter is drawn after every component with
			// a lower one.
			this.DrawOrder = int.MaxValue;

			// The builder has 64 characters of capacity and a hard maximum of 64, so appending
			// past that throws instead of growing.
			framerate_builder = new System.Text.StringBuilder( 64, 64 );
		}

		#endregion

		#region Pubic Methods

		public void LoadContent_DuringLoadingScreen()
		{
			_spriteBatch = new SpriteBatch( GraphicsDevice );

			_spriteFont = Game.Content.Load<SpriteFont>( "Fonts/FpsFont" );

			isLoaded = true;
		}

		public override void Update( GameTime gameTime )
		{
			elapsedTime += gameTime.ElapsedGameTime;

			// Subtracting one second instead of zeroing keeps the overshoot, e.g. 1.016 s elapsed
			// leaves 0.016 s toward the next window.
			if ( elapsedTime > TimeSpan.FromSeconds( 1 ) )
			{
				elapsedTime -= TimeSpan.FromSeconds( 1 );
				frameRate = frameCounter;
				frameCounter = 0;
			}

			// Resetting Length reuses the builder's buffer each Update instead of building a new
			// string.
			framerate_builder.Length = 0;
			framerate_builder.Append( "fps: " );
			framerate_builder.Concat( frameRate );
		}

		public override void Draw( GameTime gameTime )
		{
			// Counting here rather than in Update measures the frames actually drawn.
			frameCounter++;

			DrawString( framerate_builder, 32, 32 );
		}

		#endregion

		#region Private Implementation Details
		private void DrawString( StringBuilder strBuilderToDraw, int x, int y )
		{
			// Skipped until LoadContent_DuringLoadingScreen has created the batch and font, which
			// are null before that.
			if ( isLoaded )
			{
				_spriteBatch.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );

				// The text is drawn in black one pixel down and to the right, then in white on
				// top, giving a drop shadow.
				_spriteBatch.DrawString( _spriteFont, strBuilderToDraw, new Vector2( x + 1, y + 1 ), Color.Black );

				_spriteBatch.DrawString( _spriteFont, strBuilderToDraw, new Vector2( x, y ), Color.White );

				_spriteBatch.End();
			}
		}

		private void DrawString( string strToDraw, int x, int y )
		{
			if ( isLoaded )
			{
				_spriteBatch.Begin( SpriteSortMode.Immediate, BlendState.AlphaBlend );

				_spriteBatch.DrawString( _spriteFont, strToDraw, new Vector2( x + 1, y + 1 ), Color.Black );

				_spriteBatch.DrawString( _spriteFont, strToDraw, new Vector2( x, y ), Color.White );

				_spriteBatch.End();
			}
		}

		private int frameCounter = 0;
		private int frameRate = 0;
		private TimeSpan elapsedTime = TimeSpan.Zero;

		private System.Text.StringBuilder framerate_builder;

		private bool isLoaded = false;

		private SpriteBatch _spriteBatch;
		private SpriteFont _spriteFont;

		#endregion
	}
	#endregion
}
