using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using FakeNunit = AlreVan.GameCommon.FakeNunit;

namespace AlreVan.BoardGames.Hive
{
	/// <summary>
	/// A hive board.
	/// </summary>
	public class HiveBoard : Board<HiveBoard, IHiveGamePiece, HiveSpace, BoardCoord2D, BoardCoord2DF>
	{
		/********************************************************************
		 * Static Members.
		 *******************************************************************/
		#region Static Members

		/// <summary>
		/// The width of one Hive tile.
		/// </summary>
		public const float TILE_WIDTH = 2.0f;
		/// <summary>
		/// The height of one Hive tile.
		/// </summary>
		public const float TILE_HEIGHT = 2.0f;
		/// <summary>
		/// The distance between tiles in the top spaces.
		/// </summary>
		public const float TILE_TOP_OFFSET = 0.14f;
		/// <summary>
		/// The distance between tiles in the side spaces.
		/// </summary>
		public const float TILE_PADDING = 0.28f;
		/// <summary>
		/// The distance from the center of the hexagon to (ie: the length of hexagon edges).
		/// </summary>
		public const float EDGE_LENGTH = 1.04f;
		/// <summary>
		/// For when the Hive board may become wider than it is tall, pans to keep content on screen.
		/// This is the point where the right hexagon overlaps the top, as long as everything is to the left,
		/// you'll have a two-space padding.
		/// </summary>
		public const float RIGHT_OF_TOP_EDGE = 1.52f;

		#endregion
		/********************************************************************
		 * Members.
		 *******************************************************************/
		#region Members
		private Dictionary<HivePlayerArmyType, Queen> QueenPieceIfPlaced_ByArmy;
		/// <summary>
		/// The location of the piece that was last moved or added.
		/// </summary>
		public BoardCoord2D LastPieceMovedLocation
		{
			get;
			set;
		}
		/// <summary>
		/// The location of the piece stunned by a pillbug-powered move, if any.
		/// </summary>
		public BoardCoord2D StunnedPieceLocation
		{
			get;
			set;
		}

		/// <summary>
		/// Whether the pillbug is in play.
		/// </summary>
		public bool PillbugInPlay { get; set; }
		/// <summary>
		/// The range of board that defines which spaces are actually set.
		/// </summary>
		public Rectangle Bounds { get { return _bounds; } }
		/// <summary>
		/// Rectangle.Empty marks "no pieces yet". A single piece at (0,0) gives (0,0,1,1), which
		/// differs from it.
		/// </summary>
		private Rectangle _bounds = Rectangle.Empty;

		#endregion
		/********************************************************************
		 * Events.
		 *******************************************************************/
		#region Events

		/// <summary>
		/// Raised when a stack of pieces should start being revealed.
		/// </summary>
		public event EventHandler<HoverPieceEventArgs> HoverStack_Start;

		/// <summary>
		/// Raised when a stack of pieces should stop being revealed.
		/// </summary>
		public event EventHandler<HoverPieceEventArgs> HoverStack_Stop;

		#endregion
		/********************************************************************
		 * Constructor.
		 *******************************************************************/
		#region Constructor

		/// <summary>
		/// Makes an empty Hive board.
		/// </summary>
		[Obsolete]
		public HiveBoard()
		{
			Reset();
		}

		#endregion
		/********************************************************************
		 * Board Functions.
		 *******************************************************************/
		#region Board Functions
		
		public override void CopyTo(HiveBoard Dest)
		{
			// Spaces are copied, and Dest.pieces is rebuilt from the occupants of the copied
			// spaces rather than from this board's piece map.
			Dest.spaces.Clear();
			Dest.pieces.Clear();
			foreach (KeyValuePair<BoardCoord2D, HiveSpace> kv in SpacesDict)
			{
				HiveSpace origSpace = kv.Value;
				HiveSpace copySpace = origSpace.Copy();
				Dest.spaces.Add(origSpace.Coord, copySpace);
				for (int i = 0; i < copySpace.Occupants.Count; ++i)
				{
					IHiveGamePiece origPiece = (IHiveGamePiece)copySpace.Occupants[i];
					Dest.pieces.Add(origPiece, origSpace.Coord);
				}
			}
			Dest.CursorEnabled = CursorEnabled;
			Dest.CursorCoordsF = CursorCoordsF;
			if (Dest.QueenPieceIfPlaced_ByArmy == null)
			{
				Dest.QueenPieceIfPlaced_ByArmy = new Dictionary<HivePlayerArmyType, Queen>(2);
			}
			else
			{
				Dest.QueenPieceIfPlaced_ByArmy.Clear();
			}
			foreach (KeyValuePair<HivePlayerArmyType, Queen> kv in QueenPieceIfPlaced_ByArmy)
			{
				Dest.QueenPieceIfPlaced_ByArmy[kv.Key] = kv.Value;
			}
			// Overwrites the copied queen entries with the queens found in Dest.pieces, so the map
			// points at the pieces the copy holds.
			foreach (KeyValuePair<IHiveGamePiece, BoardCoord2D> kv in Dest.pieces)
			{
				if (kv.Key is Queen)
				{
					Dest.QueenPieceIfPlaced_ByArmy[kv.Key.Owner] = (Queen)kv.Key;
				}
			}
			Dest.LastPieceMovedLocation = LastPieceMovedLocation;
			Dest.StunnedPieceLocation = StunnedPieceLocation;
			Dest.PillbugInPlay = PillbugInPlay;
			// Bounds are copied, not recomputed.
			Dest._bounds = Bounds;
		}

		public void StartRevealingStack(AlreVan.GameCommon.IReadOnlyList<IGamePiece> stackToHover, BoardCoord2D coords, bool instant)
		{
			if (HoverStack_Start != null)
			{
				HoverStack_Start(this, new HoverPieceEventArgs(stackToHover, coords, instant));
			}
		}

		public void StopRevealingStack(AlreVan.GameCommon.IReadOnlyList<IGamePiece> stackThatWasProbablyHovered, BoardCoord2D coords, bool instant)
		{
			if (HoverStack_Stop != null)
			{
				HoverStack_Stop(this, new HoverPieceEventArgs(stackThatWasProbablyHovered, coords, instant));
			}
		}

		public override void Reset()
		{
			// Both armies are keyed to null so QueenHasBeenPlaced is false for each. base.Reset
			// runs last.
			QueenPieceIfPlaced_ByArmy = new Dictionary<HivePlayerArmyType, Queen>(2);
			QueenPieceIfPlaced_ByArmy[HivePlayerArmyType.White] = null;
			QueenPieceIfPlaced_ByArmy[HivePlayerArmyType.Black] = null;
			LastPieceMovedLocation = null;
			StunnedPieceLocation = null;
			PillbugInPlay = false;
			_bounds = Rectangle.Empty;
			base.Reset();
		}

		public bool QueenHasBeenPlaced(HivePlayerArmyType forArmy)
		{
			// ContainsKey avoids KeyNotFoundException for an army missing from the map.
			return QueenPieceIfPlaced_ByArmy.ContainsKey(forArmy) && QueenPieceIfPlaced_ByArmy[forArmy] != null;
		}
		public Queen GetQueenIfPlaced(HivePlayerArmyType forArmy)
		{
			Queen q = null;
			if (QueenPieceIfPlaced_ByArmy.ContainsKey(forArmy))
			{
				q = QueenPieceIfPlaced_ByArmy[forArmy];
			}
			return q;
		}
		public void SetQueenAsHavingBeenPlaced(HivePlayerArmyType forArmy, Queen queenReference)
		{
			QueenPieceIfPlaced_ByArmy[forArmy] = queenReference;
		}

		/// <summary>
		/// Each coord counts as a 1x1 cell. A removal rebuilds from all pieces, so the bounds can
		/// shrink. An addition only grows them. For example, pieces at (0,0) and (2,-1) give X=0,
		/// Y=-1, Width=3, Height=2.
		/// </summary>
		private void RecalculateBounds(BoardCoord2D removedCoord, BoardCoord2D addedCoord)
		{
			if (removedCoord != null)
			{
				// Removed from the board and nothing added to it, so we could shrink the bounds,
				// but we should still make sure their isn't an accidental invalid behavior on this event.
				// Well, we know at least the entire board was recalculated, because we iterated over all the positions.
				_bounds = Rectangle.Empty;
				foreach(KeyValuePair<IHiveGamePiece, BoardCoord2D> kvp in PiecesDict)
				{
					Rectangle r = new Rectangle(kvp.Value.X, kvp.Value.Y, 1, 1);
					if (_bounds == Rectangle.Empty)
					{
						_bounds = r;
					}
					else
					{
						Rectangle.Union(ref _bounds, ref r, out _bounds);
					}
				}
			}
			else if (addedCoord != null)
			{
				// Added to the board and nothing was removed from the board, so we can only grow the side.
				Rectangle r = new Rectangle(addedCoord.X, addedCoord.Y, 1, 1);
				if (_bounds == Rectangle.Empty)
				{
					_bounds = r;
				}
				else
				{
					Rectangle.Union(ref _bounds, ref r, out _bounds);
				}
			}
		}

		public override void MovePiece(BoardCoord2D spaceBeingMovedFrom, IHiveGamePiece pieceBeingMoved, BoardCoord2D destinationToMovePieceTo, PlyFinishedCallback plyFinished)
		{
			// This overload passes no player, so the move never stuns. Bounds are updated
			// afterwards.
			FakeNunit.Assert.Fail("Should NOT be calling MovePiece without the parameter to indicate whose turn it is.");
			MovePiece(spaceBeingMovedFrom, pieceBeingMoved, destinationToMovePieceTo, plyFinished, null);
			RecalculateBounds(spaceBeingMovedFrom, destinationToMovePieceTo);
		}
		public void MovePiece(BoardCoord2D coordsBeingMovedFrom, IHiveGamePiece pieceBeingMoved, BoardCoord2D destinationToMovePieceTo, PlyFinishedCallback plyFinished, HivePlayerArmyType playerWhoseTurnItIs)
		{
			// This is to eventually use throughout the app.  The hover behavior is annoying when triggered by
			// the last piece moved.
			LastPieceMovedLocation = destinationToMovePieceTo;

			// This is NEEDED because unless the "move" is a "game ending" addition, we don't fire any events.
			bool shouldStun = false;
			// Evaluated before base.MovePiece, while pieceBeingMoved.Space is still the source.
			if (playerWhoseTurnItIs != null && Pillbug.IsValidPillbugPoweredMove(pieceBeingMoved, this, pieceBeingMoved.Space,
				destinationToMovePieceTo, playerWhoseTurnItIs))
			{
				shouldStun = true;
			}

			// Base doesn't RM the old location, so we need to trigger this first.
			base.MovePiece(coordsBeingMovedFrom, pieceBeingMoved, destinationToMovePieceTo, plyFinished);
			// Any move that is not pillbug-powered clears the stun, so a stun lasts one ply.
			StunnedPieceLocation = shouldStun ? destinationToMovePieceTo : null;
		}


		/// <summary>
		/// Adds a piece to a space on the board.
		/// </summary>
		/// <param name="Coord">The space to add the piece to.</param>
		/// <param name="Piece">The piece to add.</param>
		/// <returns>Bool indicating success.</returns>
		public override bool AddPiece(BoardCoord2D Coord, IHiveGamePiece Piece)
		{
			// Don't use ContainsKey and then do a get, since we'll be getting the
			// space twice that way.  I think, hopefully that once you get the value once
			// it is cached by the runtime.
			if (GetSpace(Coord) == null)
			{
				HiveSpace s = Factory<HiveSpace>.Create(Coord);
				AddSpace(s);
			}
			if (Piece is Queen)
			{
				SetQueenAsHavingBeenPlaced(Piece.Owner, (Queen)Piece);
			}
			LastPieceMovedLocation = Coord;
			// A placement always clears any stun.
			StunnedPieceLocation = null;
			if (!PillbugInPlay && Piece.PieceType == HiveGamePieceType.Pillbug)
			{
				PillbugInPlay = true;
			}
			RecalculateBounds(null, Coord);
			return base.AddPiece(Coord, Piece);
		}

		/// <summary>
		/// Removes a piece from a space on the board.
		/// </summary>
		/// <param name="Coord">The space to remove the piece from.</param>
		/// <param name="Piece">The piece to remove.</param>
		/// <returns>Bool indicating success.</returns>
		public override bool RemovePiece(BoardCoord2D Coord, IHiveGamePiece Piece)
		{
			bool success = base.RemovePiece(Coord, Piece);
			if (success)
			{
				HiveSpace s = GetSpace(Coord);
				// An emptied space is removed, so GetSpace returns null for vacated cells
				// afterwards.
				if (s.NumOccupants == 0)
				{
					base.RemoveSpace(s);
				}
			}
			// Runs even when removal failed, rebuilding the bounds from the current pieces.
			RecalculateBounds(Coord, null);
			return success;
		}

		/// <summary>
		/// The default location for the cursor to go when it can't go anywhere else
		/// (like when the board is reset, typically).
		/// </summary>
		public override BoardCoord2D DefaultCursorCoords
		{
			get
			{
				return BoardCoord2D.Get(0, 0);
			}
		}

		/// <summary>
		/// Convert board coordinates from integers to floats.
		/// </summary>
		/// <param name="Coord">The Coordinates to convert.</param>
		/// <returns></returns>
		public override BoardCoord2DF ConvertCoordToF(BoardCoord2D Coord)
		{
			float tileX = Coord.X;
			// Odd rows are shifted half a tile. Math.Abs is needed because -1 % 2 is -1 in C#. For
			// example, (2,-1) maps to (2.5,-1).
			if (Math.Abs(Coord.Y) % 2 == 1)
			{
				tileX += .5f;
			}
			// Pretty much all we have to do to convert is
			// to offset the X for Odd-numbered 'Y' Params.

			var bc = new BoardCoord2DF(tileX, Coord.Y);
			return bc;
		}

		public override BoardCoord2D ConvertCoordFromF(BoardCoord2DF Coord)
		{
			BoardCoord2D bc;

			// To avoid complicated oddities dealing with hexagons, you can always just figure out where the
			// X coordinate is, and where hte Y coordinate is, and then determine coords based on that info.
			float hexWidth = 1f;
			// About 0.667. Here it is the fraction of a unit column that belongs to the even row.
			float hexHeight = hexWidth / 1.5f;

			float xOffset = Coord.X + (hexHeight / 2f);
			int realX = (int)Math.Floor(xOffset);

			// A fractional X beyond hexHeight lies in the odd-row strip. For example, X=0.4 gives
			// xOffset≈0.733 and realX=0. That is above 0.667, so Y=0.4 maps to row 1.
			if (Math.Abs(Math.Abs(xOffset) - Math.Abs(realX)) > hexHeight)
			{
				int realY = (int)(Math.Floor(Coord.Y / 2f)) * 2 + 1;
				bc = BoardCoord2D.Get(realX, realY);
			}
			else
			{
				float yOffset = (Coord.Y + 1);
				int realY = (int)(Math.Floor(yOffset / 2f)) * 2;
				// relX and relY are scaled to 0..100 within the cell, the range
				// RewriteCoordsIfOutsideOfHexagon expects. relX stays within it because the
				// fractional X is at most hexHeight, and relY does because yOffset-realY is below
				// 2.
				float relX = ((xOffset - realX) * (hexWidth / hexHeight));
				relX *= 100f;
				float relY = (yOffset - realY) / 2f;
				relY *= 100f;

				bc = BoardCoord2D.Get(realX, realY);

				// Now, for the real odd one, we have to figure out what is going on with the sides.
				// The starter thing will be to figure out if we should be a different direction based on these coordinates.
				bc = RewriteCoordsIfOutsideOfHexagon(bc, relX, relY);
			}

			return bc;
		}

		/// <summary>
		/// Hopefully this function covers all the odd point lands.
		/// </summary>
		/// <param name="Coords"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static BoardCoord2D RewriteCoordsIfOutsideOfHexagon(BoardCoord2D Coords, float x, float y)
		{
			// x and y are percentages across the cell. The corners beyond the slanted edges, with
			// slope 49/24, belong to the diagonal neighbour. The middle columns and the band
			// 49≤y≤50 return the coords unchanged.
			if (y < 49)
			{
				if (x < 24)
				{
					// 49/24 Hexagon sides.
					int dx = 24;
					int dy = 49;
					// Upper left.
					{
						y -= 0;
						// For example, x=10 and y=10 gives 490+240-1176=-446, which is below zero,
						// so the point belongs to AboveLeft.
						if (dy * x + dx * y - dx * dy < 0)
						{
							Coords = HexSpace.CoordsInDirection(Coords, HexDirection.AboveLeft);
							return Coords;
						}
					}
				}
				else if (x > 75)
				{
					// 49/24 Hexagon sides.
					int dx = 24;
					int dy = 49;
					// Upper right.
					{
						y -= 0;
						x -= 75;
						// For example, x=95 and y=10 becomes x=20, giving 980-240=740, which is
						// above zero, so the point belongs to AboveRight.
						if (dy * x - dx * y > 0)
						{
							Coords = HexSpace.CoordsInDirection(Coords, HexDirection.AboveRight);
							return Coords;
						}
					}
				}
				else
				{
					// Neutral zone.
				}
			}
			else if (y > 50 && y < 100)
			{
				if (x < 24)
				{
					// 49/24 Hexagon sides.
					int dx = 24;
					int dy = 49;
					// Lower left.
					{
						y -= 50;
						if (dy * x - dx * y < 0)
						{
							Coords = HexSpace.CoordsInDirection(Coords, HexDirection.BelowLeft);
							return Coords;
						}
					}
				}
				else if (x > 75)
				{
					// 49/24 Hexagon sides.
					int dx = 24;
					int dy = 49;
					// Lower right.
					{
						x -= 75;
						y -= 50;
						if (dy * x + dx * y - dx * dy > 0)
						{
							Coords = HexSpace.CoordsInDirection(Coords, HexDirection.BelowRight);
							return Coords;
						}
					}
				}
				else
				{
					// Neutral zone.
				}
			}
			else
			{
				// Neutral zone.
			}
			return Coords;
		}

		/// <summary>
		/// Helper function for if the Queen is surrounded.
		/// </summary>
		/// <param name="coords"></param>
		/// <returns></returns>
		public bool CoordsAreSurrounded(BoardCoord2D coords)
		{
			// A neighbour missing from the board counts as unoccupied, and the loop stops at the
			// first such cell.
			bool allOccupied = true;
			foreach (var direction in HexSpace.GetAllSurroundingDirections())
			{
				BoardCoord2D surroundingSpaceCoord = HexSpace.CoordsInDirection(coords, direction);
				HiveSpace space = GetSpace(surroundingSpaceCoord);
				if (space == null || space.IsEmpty())
				{
					allOccupied = false;
					break;
				}
			}
			return allOccupied;
		}

		#endregion

	}
}
