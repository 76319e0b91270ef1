/*
 * Merges input from four logical gamers, read through the shared static GamePads object, into
 * static queries, and reads a pick color from the pick buffer under the cursor. Update feeds each
 * keyboard and mouse snapshot into GamePads, and the static queries answer from that state.
 * Boolean queries stop at the first gamer index that answers true. The mouse-button masks combine
 * all four indices. PickValue changes only when UpdatePickValue is called.
 */
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
	public class InputHelper : GameComponent
	{
		/// <summary>
		/// Scans indices 0 to 3 and returns the first non-null cursor, or null if none of the four
		/// has one; if index 2 and index 3 both have a cursor, index 2's is returned.
		/// </summary>
		public static Microsoft.Xna.Framework.Vector2? CursorPosition
		{
			get
			{
				Vector2? cursor = null;
				for( int i=0; i<4; i++ )
				{
					cursor = GamePads[(LogicalGamerIndex)i].CursorPosition;
					if( cursor!=null )
						break;
				}
				return cursor;
			}
		}

		public static bool IsKeyDown( Keys keys )
		{
			bool isDown = false;
			for( int i=0; i<4 && ! isDown; i++ )
				isDown = GamePads[(LogicalGamerIndex)i].IsDown( keys );
			return isDown;
		}

		public static bool WasKeyPressed( Keys keys )
		{
			bool key = false;
			for( int i=0; i<4 && !key; i++ )
				key = GamePads[((LogicalGamerIndex)i)].WasKeyPressed( keys );
			return key;
		}

		public static bool WasButtonPressed( Buttons buttons )
		{
			bool pressed = false;
			for( int i=0; i<4 && !pressed; i++ )
				pressed = GamePads[((LogicalGamerIndex)i)].WasButtonPressed( buttons );
			return pressed;
		}

		/// <summary>
		/// Returns the first nonzero delta in index order: if index 0 reports 0 and index 1 reports
		/// -120, the result is -120 and indices 2 and 3 are not read.
		/// </summary>
		public static int GetScrollDelta()
		{
			int scroll = 0;
			for( int i=0; i<4 && scroll==0; i++ )
				scroll = GamePads[((LogicalGamerIndex)i)].GetScrollDelta();
			return scroll;
		}

		public static bool WasMousePressed( MouseButton button )
		{
			bool pressed = false;
			for( int i=0; i<4 && !pressed; i++ )
				pressed = GamePads[((LogicalGamerIndex)i)].WasMousePressed( button );
			return pressed;
		}

		/// <summary>
		/// Unlike the boolean queries, this reads all four indices and ORs their flags, so a button
		/// released on any of them is set in the result.
		/// </summary>
		public static MouseButton MouseButtonsReleased
		{
			get
			{
				MouseButton buttons = MouseButton.None;
				for( int i=0; i<4; i++ )
					buttons |= GamePads[ ((LogicalGamerIndex)i) ].MouseButtonsReleased;
				return buttons;
			}
		}

		public static MouseButton MouseButtonsPressed
		{
			get
			{
				MouseButton buttons = MouseButton.None;
				for( int i=0; i<4; i++ )
					buttons |= GamePads[ ((LogicalGamerIndex)i) ].MouseButtonsPressed;
				return buttons;
			}
		}

		public static bool WasMouseReleased( MouseButton button )
		{
			bool pressed = false;
			for( int i=0; i<4 && !pressed; i++ )
				pressed = GamePads[((LogicalGamerIndex)i)].WasMouseReleased( button );
			return pressed;
		}

		public static bool WasMouseMoved()
		{
			bool moved = false;
			for( int i=0; i<4 && !moved; i++ )
				moved = GamePads[((LogicalGamerIndex)i)].WasMouseMoved();
			return moved;
		}

		public static Pair<IControl,int> CapturedControl
		{
			get
			{
				return _capturedControl;
			}
		}

		public static GamePads GamePads = new GamePads();

		/// <summary>
		/// Holds the single current capture, and null means nothing is captured. CaptureMouse
		/// overwrites it and ReleaseMouseCapture clears it.
		/// </summary>
		private static Pair<IControl,int> _capturedControl = null;

		public static void CaptureMouse( Pair<IControl,int> control )
		{
			_capturedControl = control;
		}

		public static void ReleaseMouseCapture()
		{
			_capturedControl = null;
		}


		#region Keyboard, and Color Picking Logic
		private static bool _mousePickEnabled = true;
		public static Color PickValue { get; private set; }
		/// <summary>
		/// Gets/Sets whether this input helper should read
		/// the pick buffer to generate mouse pickings
		/// </summary>
		public static bool InputEnabled
		{
			get { return _mousePickEnabled; }
			set { _mousePickEnabled = value; }
		}

		/// <summary>
		/// Updates the Mouse's Pick Value.
		/// </summary>
		public static void UpdatePickValue()
		{
			// With no cursor the value is Black. With a cursor it can be Transparent, when picking
			// is disabled or the guide is visible, or Black, when the cursor is outside the
			// buffer.
			if( CursorPosition != null )
				PickValue = GetPickValue( CursorPosition.Value );
			else
				PickValue = Color.Black;
		}

		private static Microsoft.Xna.Framework.Color GetPickValue(Microsoft.Xna.Framework.Vector2 MousePosition)
		{
			Microsoft.Xna.Framework.Color pickValue = Color.Transparent;
			if (InputEnabled)
			{
				if( ! GuideUtil.IsVisible )
				{
					// Switches to the pick buffer for the read, then restores ScreenBuffer as the
					// render target so later drawing goes to the screen buffer.
					GameBase.GraphicsDevice.SetRenderTarget(GameBase.PickBuffer);
					pickValue = GetColor(GameBase.PickBuffer, (int)MousePosition.X, (int)MousePosition.Y);
					GameBase.GraphicsDevice.SetRenderTarget(GameBase.ScreenBuffer);
				}
			}
			return pickValue;
		}

		/// <summary>
		/// Gets a single color from the passed in texture, or black if the texel is out of bounds.
		/// </summary>
		/// <param name="texture">The texture to read the color from</param>
		/// <param name="x">The x coordinate of the texel</param>
		/// <param name="y">The y coordinate of the texel</param>
		private static Microsoft.Xna.Framework.Color GetColor(Texture2D texture, int x, int y)
		{
			Color[] data = new Color[1];
			// Coordinates outside the texture, such as x = -1 or x = Width, skip GetData and
			// return Black. Inside, a 1x1 rectangle at mip level 0 reads exactly one texel.
			if (x >= 0 && x < texture.Width && y >= 0 && y < texture.Height)
			{
				texture.GetData<Color>(0, new Rectangle(x, y, 1, 1), data, 0, 1);
				return data[0];
			}
			return Color.Black;
		}
		#endregion


		public InputHelper(Game game) : base(game)
		{
		}

		/// <summary>
		/// Updates the state of the input helper used below
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);
			GamePads.Update( Keyboard.GetState(), Mouse.GetState() );
		}
	}
}
