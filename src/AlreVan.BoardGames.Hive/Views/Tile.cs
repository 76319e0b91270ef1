using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AlreVan.BoardGames.Hive.GamePieces;

namespace AlreVan.BoardGames.Hive.Views
{
	public class IconIndex
	{
		public int Row { get; set; }
		public int Column { get; set; }

		public IconIndex(int row, int column)
		{
			this.Row = row;
			this.Column = column;
		}
	}

	public class Tile : View
	{
		/// <summary>
		/// Width of sprites on texture sheet in pixels
		/// </summary>
		public const int SPRITE_WIDTH = 256;

		/// <summary>
		/// Height of sprites on a texture sheet in pixels
		/// </summary>
		public const int SPRITE_HEIGHT = 228;

		public const int SPRITE_WIDTH_SMALL = 64;

		public const int SPRITE_HEIGHT_SMALL = 57;

		#region Fields
		private Sprite _armySprite;
		private Sprite _pieceSprite;

		private int _backgroundIndex = -1;
		private IconIndex _iconIndex;

		private bool _useSmallTexture;

		/// <summary>
		/// Holds every tile built from an army and piece type, for UpdatePieceTiles.
		/// </summary>
		private static List<Tile> _pieceTiles = new List<Tile>();

		private HiveGamePieceType? _pieceType;
		private HivePlayerArmyType _armyType;
		#endregion

		/// <summary>
		/// Texture bounds of piece sprites depend on the current display mode, so this recomputes
		/// them for every tile in the list. Only the army and piece constructor adds tiles to the
		/// list, so _pieceType always has a value here.
		/// </summary>
		public static void UpdatePieceTiles()
		{
			for( int i = 0; i < _pieceTiles.Count; i++ )
			{
				Tile t = _pieceTiles[i];

				t._pieceSprite.TextureBounds = PieceTypeToTextureBounds( t._armyType, t._pieceType.Value,
					t._useSmallTexture, false );
			}
		}

		#region Properties
		public Color Color
		{
			get { return _pieceSprite.Color; }
			// Both sprites take the colour, but the getter reads only the piece sprite.
			set { _pieceSprite.Color = _armySprite.Color = value; }
		}

		public Vector2 Scale
		{
			get { return _armySprite.Scale; }
			set { _armySprite.Scale = _pieceSprite.Scale = value; }
		}

		public float Opacity
		{
			get { return _armySprite.Opacity; }
			set { _armySprite.Opacity = _pieceSprite.Opacity = value; }
		}

		public bool ShowInsect
		{
			get { return _pieceSprite.IsVisible; }
			set { _pieceSprite.IsVisible = value; }
		}

		public int BackgroundIndex
		{
			get { return _backgroundIndex; }
			set {
				// Backgrounds sit on row 6. An index of -1 yields Rectangle.Empty and also hides
				// the sprite.
				_armySprite.TextureBounds = TextureBounds(6, value, this._useSmallTexture);
				this._backgroundIndex = value;
				this._armySprite.IsVisible = this._backgroundIndex > -1;
			}
		}

		public IconIndex IconIndex //set to null for no icon
		{
			get { return _iconIndex; }
			set
			{
				_iconIndex = value;
				_pieceSprite.IsVisible = (_iconIndex == null) ? false : true;

				if( _iconIndex != null )
				{
					// *Really* hack-y way of showing a different sprite for
					//  the black bug in carbon mode

					if( value.Row == 0 && ((HiveGameData)GameBase.Game.Data).DisplayMode == HiveDisplayMode.Carbon )
						_pieceSprite.TextureBounds = TextureBounds( 2, value.Column, this._useSmallTexture );
					else
						_pieceSprite.TextureBounds = TextureBounds(value.Row, value.Column, this._useSmallTexture);
				}
				else
					_pieceSprite.TextureBounds = TextureBounds(0, 9, this._useSmallTexture);
			}
		}
		#endregion

		/// <summary>
		/// Adds a sprite to the scene and makes it so it can be coloured.
		/// </summary>
		/// <param name="backgroundIndex">Column of the background on the sprite sheet (-1 for none)</param>
		/// <param name="iconIndex">Icon to show on the tile (null for none)</param>
		public Tile( int backgroundIndex, IconIndex iconIndex, 
			bool OriginOffset = false, bool UseSmallTexture = false )
		{
			_armySprite = new Sprite();
			_pieceSprite = new Sprite();

			this._useSmallTexture = UseSmallTexture;

			if( UseSmallTexture )
			{
				_armySprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites-small" );
				_pieceSprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites-small" );
			}
			else
			{
				_armySprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites" );
				_pieceSprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites" );
			}

			if( OriginOffset )
				_armySprite.Origin = new Vector2( 0.5f, 0.5f );

			_armySprite.Color = PlayerRepresentation.UnselectedStackColor;

			// This setter and the IconIndex setter below read _useSmallTexture, so it must be
			// assigned before them.
			BackgroundIndex = backgroundIndex;

			AddSprite( _armySprite );

			if( OriginOffset )
				_pieceSprite.Origin = new Vector2( 0.5f, 0.5f );

			_pieceSprite.Color = PlayerRepresentation.UnselectedStackColor;

			_pieceType = null;
			_armyType = null;
			IconIndex = iconIndex;

			AddSprite( _pieceSprite );
		}

		public Tile( HivePlayerArmyType armyType, HiveGamePieceType pieceType,
			bool Pickable = false, bool OriginOffset = false, bool UseSmallTexture = false )
		{
			_armySprite = new Sprite();
			_pieceSprite = new Sprite();

			this._useSmallTexture = UseSmallTexture;

			if( UseSmallTexture )
			{
				_armySprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites-small" );
				_pieceSprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites-small" );
			}
			else
			{
				_armySprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites" );
				_pieceSprite.Texture = new ResourceTextureResolver(
					"Textures/2dTiles/tilesprites" );
			}

			_armySprite.TextureBounds = Tile.ArmyToTextureBounds(armyType, this._useSmallTexture );

			if( OriginOffset )
				_armySprite.Origin = new Vector2( 0.5f, 0.5f );

			_armySprite.Color = PlayerRepresentation.UnselectedStackColor;

			AddSprite( _armySprite );

			_pieceSprite.TextureBounds = Tile.PieceTypeToTextureBounds( armyType, pieceType, this._useSmallTexture, false );


			if( OriginOffset )
				_pieceSprite.Origin = new Vector2( 0.5f, 0.5f );

			_pieceSprite.Color = PlayerRepresentation.UnselectedStackColor;

			if( Pickable )
			{
				// Both sprites share one pick ID, so picking either the background or the insect
				// gives the same army and piece.
				Color pickID = HiveMousePickingEncoder.GeneratePickId( armyType, pieceType );

				_armySprite.PickID = pickID;
				_pieceSprite.PickID = pickID;
			}


			AddSprite( _pieceSprite ); 
			
			_pieceType = pieceType;
			_armyType = armyType;

			_pieceTiles.Add( this );
		}

		#region Helpers
		/// <summary>
		/// Converts argument indices to texture bounds on our standard tile sprite sheet
		/// </summary>
		/// <param name="row">Index of texture's row in sprite sheet. (-1 for invisible)</param>
		/// <param name="column">Index of texture's column in sprite sheet. (-1 for invisible)</param>
		/// <returns>Texture bounds corresponding to argument indices</returns>
		public static Rectangle TextureBounds( int row, int column, bool useSmallTexture )
		{
			// Either index at -1 gives an empty rectangle, which draws nothing.
			if( row == -1 || column == -1 )
				return Rectangle.Empty;

			if (useSmallTexture)
			{
				return new Rectangle(column * SPRITE_WIDTH_SMALL,
				row * SPRITE_HEIGHT_SMALL, SPRITE_WIDTH_SMALL, SPRITE_HEIGHT_SMALL);
			}
			else
			{
				return new Rectangle(column * SPRITE_WIDTH,
				row * SPRITE_HEIGHT, SPRITE_WIDTH, SPRITE_HEIGHT);
			}
		}

		private static Rectangle ArmyToTextureBounds( HivePlayerArmyType armyType,
			bool useSmallTexture )
		{
			int row = 6;
			int column = 2;

			// Black uses column 0 and every other army column 1, so the initial 2 is always
			// overwritten.
			if( armyType == HivePlayerArmyType.Black )
				column = 0;
			else
				column = 1;

			return TextureBounds(row, column, useSmallTexture);
		}
		

		/// <summary>
		/// Converts player army and insect type to corresponding texture bounds on our standard sprite sheet
		/// </summary>
		/// <param name="armyType">Army type to which this tile's piece belongs</param>
		/// <param name="pieceType">Type of the game piece to which this tile pertains</param>
		/// <returns>Texture bounds corresponding to argument types</returns>
		public static Rectangle PieceTypeToTextureBounds( HivePlayerArmyType armyType,
			HiveGamePieceType pieceType, bool useSmallTexture, bool outline )
		{
			int row = 0;

			// The display mode is read at call time, so bounds computed earlier do not follow a
			// later mode change.
			switch( ((HiveGameData)GameBase.Game.Data).DisplayMode)
			{
				case HiveDisplayMode.Carbon:
					// Carbon mode gives Black row 1, White row 2 and any other army row 0.
					if( armyType == HivePlayerArmyType.Black )
						row = 1;
					else if( armyType == HivePlayerArmyType.White )
						row = 2;
					else
						row = 0;

					break;
				case HiveDisplayMode.Standard:
					row = 0;
					break;
				case HiveDisplayMode.Classic:
					row = 0;
					break;
			}


			// Outline variants sit three rows below their fills, on rows 3 to 5.
			if( outline )
				row += 3;

			// The column is the enum's integer value, so the order of HiveGamePieceType must match
			// the sheet's columns.
			return TextureBounds(row, (int)pieceType, useSmallTexture);
		}
		#endregion
	}
}
