/*
 * Holds the program entry point and the game state for Hive. The state class keeps the board, the
 * counters for placed and moved tiles, and the selected piece, and it raises events when the
 * selection or the display mode changes. The display mode is stored in a persistent key-value
 * store, not in a field. Whenever the board raises StateRefresh, each player's available tiles are
 * rebuilt. Positions are turned into sorted strings or hash boards so that repeated positions can
 * be counted, and at game over the pieces around a surrounded queen can be collected.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive {

	/// <summary>
	/// The main class.
	/// </summary>
	static class Program {
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main( string[] args ) {
			// Hands the command-line arguments and a new HiveController to MotiveUtil.Run, which
			// does all further work.
			MotiveUtil.Run( args, new HiveController() );
		}
	}

	/// <summary>
	/// Carries the display mode before and after a change, and is raised only when the stored value
	/// actually changes.
	/// </summary>
	public class HiveDisplayModeChangedEventArgs : EventArgs {
		public HiveDisplayModeChangedEventArgs( HiveDisplayMode OldDisplayMode, HiveDisplayMode NewDisplayMode ) {
			this.OldDisplayMode				= OldDisplayMode;
			this.NewDisplayMode				= NewDisplayMode;
		}
		public HiveDisplayMode OldDisplayMode { get; private set; }
		public HiveDisplayMode NewDisplayMode { get; private set; }
	}

	/// <summary>
	/// Carries the previous and the new selected piece, and either of them may be null.
	/// </summary>
	public class SelectedPieceChangedEventArgs : EventArgs {
		public SelectedPieceChangedEventArgs( IHiveGamePiece OldSelected, IHiveGamePiece NewSelected ) {
			this.OldSelected				= OldSelected;
			this.NewSelected				= NewSelected;
		}
		public IHiveGamePiece OldSelected { get; private set; }
		public IHiveGamePiece NewSelected { get; private set; }
	}

	public class HiveGameData : BoardGameGameData<HiveGameSettings, HivePlayerData, HiveBoard> {

		/// <summary>
		/// Gives the order used by CycleDisplayMode, which wraps from the last entry back to the
		/// first.
		/// </summary>
		static readonly List<HiveDisplayMode> modes
			= new List<HiveDisplayMode>() { HiveDisplayMode.Standard, HiveDisplayMode.Classic, HiveDisplayMode.Carbon };

		/// <summary>
		/// Sets the size of the hash board as 10 by 10 cells, and board coordinates are reduced by
		/// these values with Mod.
		/// </summary>
		public const int HASH_ROWS	= 10;
		public const int HASH_COLS	= 10;

		/// <summary>
		/// Shared static buffers for GetBoardPositionAsString, which clears them at the start of
		/// each call.
		/// </summary>
		private static List<String> _spaceStrings = new List<String>();
		private static StringBuilder spaceStringBuilder = new StringBuilder();

		public event EventHandler <SelectedPieceChangedEventArgs> SelectedPieceChanged;
		public event EventHandler <HiveDisplayModeChangedEventArgs> DisplayModeChanged;

		public Int32	NumTilesPlaced;
		public Int32	NumTilesMoved;

		private IHiveGamePiece	_selectedPiece	= null;

		/// <summary>
		/// Holds one position string per stored turn, in order, so that repeat counts can be taken
		/// from it. NewGame creates or clears it.
		/// </summary>
		public List<String> PositionHistory;

		#region Properties
		public HiveDisplayMode DisplayMode {
			get {
				// Reads the mode on every access, and a missing or unparseable value falls back to
				// Standard.
				String displayModeVal = PersistentKeyValueStore.GetSingleton().Get( "HiveDisplayMode" );
				HiveDisplayMode displayMode = HiveDisplayMode.Standard;
				if( !Enum.TryParse( displayModeVal, out displayMode ) ) {
					displayMode = HiveDisplayMode.Standard;
				}
				return displayMode;
			}
			set {
				// Goes through the getter, so the comparison is against the stored value and not a
				// cached one.
				HiveDisplayMode oldDisplayMode = DisplayMode;
				if( value != oldDisplayMode ) {
					PersistentKeyValueStore.GetSingleton().Set( "HiveDisplayMode", value.ToString() );
					if( DisplayModeChanged != null ) {
						DisplayModeChanged( this, new HiveDisplayModeChangedEventArgs( oldDisplayMode, value ) );
					}
				}
			}
		}
		public void CycleDisplayMode() {
			// Does nothing when the stored mode is not in the list. Otherwise it steps forward,
			// for example Carbon at index 2 gives (2+1) Mod 3 = 0, which is Standard.
			if ( modes.Contains( DisplayMode ) ) {
				var i = modes.IndexOf( DisplayMode );
				i = (i + 1).Mod(modes.Count);
				DisplayMode = modes[i];
			}
		}

		public IHiveGamePiece SelectedPiece {
			get {
				return _selectedPiece;
			}
			set {
				if( _selectedPiece != value) {
					// Builds the arguments before the field is assigned so that OldSelected holds
					// the previous piece. The event fires after assignment, so handlers that read
					// SelectedPiece see the new value.
					SelectedPieceChangedEventArgs e = null;
					if( SelectedPieceChanged != null ) {
						e = new SelectedPieceChangedEventArgs( _selectedPiece, value );
					}
					_selectedPiece = value;
					if( e != null ) {
						SelectedPieceChanged( this, e );
					}
				}
			}
		}

		public HivePlayerArmyType ArmyThatWentFirst = HivePlayerArmyType.White;
		#endregion

		public HiveGameData()
			: base()
		{
			// Subscribes to the board that the base constructor left in Board. SetBoard moves this
			// subscription whenever the board is replaced.
			Board.StateRefresh += Board_StateRefresh;
		}

		~HiveGameData()
		{
			Board.StateRefresh -= Board_StateRefresh;
		}

		public override void NewGame( bool maintainPlayers ) {
			base.NewGame( maintainPlayers );
			NumTilesPlaced = 0;
			NumTilesMoved = 0;
			IsPaused = false;
			GameOutcome = null;
			// Reuses the existing history list when there is one, so any outside reference to it
			// stays valid.
			if ( PositionHistory == null ) {
				PositionHistory = new List<String>();
			}
			else {
				PositionHistory.Clear();
			}
			NumRepeatedPositions = 0;
		}
		
		/// <summary>
		/// First resets every player's tile set from GameSettings, then takes away each piece
		/// already on the board from its owner's set. Reversing this order would put placed tiles
		/// back into the available sets.
		/// </summary>
		public void Board_StateRefresh( object sender, EventArgs args ) {
			// Update Each Players Available Tiles
			for( int i = 0; i < Players.Count; i++ ) {
				var player = Players[i];
				player.Data.ConfigurePieces( GameSettings );
			}
			foreach( var pair in Board.PiecesDict ) {
				for( int i = 0; i < Players.Count; i++ ) {
					var player = Players[i];
					if( player.Data.PlayerArmyType == pair.Key.Owner ) {
						player.Data.RemoveTileFromAvailableTiles( pair.Key );
					}
				}
			}
		}

		/// <summary>
		/// Counts how many times the current position had been stored before the latest call to
		/// StoreCurrentPositionInHistory.
		/// </summary>
		public Int32 NumRepeatedPositions { get; set; }

		public void StoreCurrentPositionInHistory() {
			String currentPositionString = GetCurrentBoardPositionAsString();
			NumRepeatedPositions = StoreCurrentPositionInHistoryAndGetNumRepeats( currentPositionString, PositionHistory );
		}

		/// <summary>
		/// Counts the earlier occurrences before adding the new one, so a position seen for the
		/// first time returns 0. For example, history [p, q, p] with p returns 2 and becomes [p, q,
		/// p, p].
		/// </summary>
		public static Int32 StoreCurrentPositionInHistoryAndGetNumRepeats( String currentPositionString, List<String> positionHistory ) {
			Int32 numRepeats = 0;
			if ( positionHistory.Contains( currentPositionString ) ) {
				foreach ( var position in positionHistory ) {
					if ( position.Equals( currentPositionString ) ) {
						numRepeats++;
					}
				}
			}
			positionHistory.Add( currentPositionString );

			return numRepeats;
		}

		/// <summary>
		/// Does the same as the list overload, but keeps a count per position. The first call
		/// stores 1 and returns 0, and the next returns 1 and stores 2.
		/// </summary>
		public static Int32 StoreCurrentPositionInHistoryAndGetNumRepeats( String currentPositionString, Dictionary<String, Int32> positionHistory ) {
			Int32 numRepeats = 0;
			if ( positionHistory.ContainsKey(currentPositionString) ) {
				numRepeats = positionHistory[currentPositionString];
				positionHistory[currentPositionString]++;
			}
			else {
				positionHistory[currentPositionString] = 1;
			}
			return numRepeats;
		}

		/// <summary>
		/// Counts by hash code only, so two different positions with equal hashes share one count.
		/// </summary>
		public static Int32 StorePositionHashInHistoryAndGetNumRepeats( Int32 hashBoardHashCode, Dictionary<Int32, Int32> positionHistoryUsingHashBoards ) {
			Int32 numRepeats = 0;
			if ( positionHistoryUsingHashBoards.ContainsKey(hashBoardHashCode) ) {
				numRepeats = positionHistoryUsingHashBoards[hashBoardHashCode];
				positionHistoryUsingHashBoards[hashBoardHashCode]++;
			} else {
				positionHistoryUsingHashBoards[hashBoardHashCode] = 1;
			}
			return numRepeats;
		}

		public String GetCurrentBoardPositionAsString() {
			return GetBoardPositionAsString( Board );
		}
		/// <summary>
		/// Appends 100 '_' cells, then writes one character per occupied space, chosen from the
		/// type of its bottom piece. Any type not listed, Queen included, gives 'Q'.
		/// </summary>
		public static void GetBoardPositionHashBoard( HiveBoard board, BList<Char> hashBoard ) {
			for ( var a = 0; a < 10*10; a++ ) {
				hashBoard.Add('_');
			}
			foreach( var pair in board.SpacesDict ) {
				HiveSpace space = pair.Value;
				if( space.NumOccupants > 0 ) {
					Char c;
					switch( ((IHiveGamePiece)space.GetBottomOccupant()).PieceType ) {
					case HiveGamePieceType.Ant:
						c = 'A';
						break;
					case HiveGamePieceType.Beetle:
						c = 'B';
						break;
					case HiveGamePieceType.Grasshopper:
						c = 'G';
						break;
					case HiveGamePieceType.Spider:
						c = 'S';
						break;
					case HiveGamePieceType.Pillbug:
						c = 'P';
						break;
					default:
						c = 'Q';
						break;
					}
					if ( space.NumOccupants > 1 ) {
						// Marks the stack height: for example, a bottom Ant with 2 occupants gives
						// 65 + 26 = 91.
						c = (Char)((space.NumOccupants - 1) * 26 + c);
					}
					// The row comes from Y and the column from X. For example, coordinate (13, 2)
					// with the usual remainder gives row 2, column 3, index 23.
					var indexX = space.Coord.Y.Mod( HASH_ROWS );
					var indexY = space.Coord.X.Mod( HASH_COLS );
					var hashBoardIndex = indexX * HASH_COLS + indexY;
					if ( hashBoard[hashBoardIndex] == '_' ) {
						hashBoard[hashBoardIndex] = c;
					} else {
						// Mixes a space into a cell that is already used: for example, 'A' (65)
						// then 'B' (66) gives 65*2 + 66 = 196.
						hashBoard[hashBoardIndex] = (Char)(hashBoard[hashBoardIndex] * 2 + c).Mod( UInt16.MaxValue );
					}
				}
			}
		}
		/// <summary>
		/// Describes each occupied space as its coordinate followed by every occupant from index 0
		/// upward. Sorting makes the result independent of dictionary order, so equal boards give
		/// equal strings.
		/// </summary>
		public static String GetBoardPositionAsString( HiveBoard board ) {
			// Create My Own Board State
			_spaceStrings.Clear();
			spaceStringBuilder.Length = 0;
			foreach( var pair in board.SpacesDict ) {
				HiveSpace space = pair.Value;
				if( space.NumOccupants > 0 ) {
					spaceStringBuilder.Append( space.Coord.ToString() );
					for( int i = 0; i < space.Occupants.Count; i++ ) {
						IHiveGamePiece piece = (IHiveGamePiece)space.Occupants[i];
						spaceStringBuilder.Append( " " ).Append( piece.ToString() );
					}
					_spaceStrings.Add( spaceStringBuilder.ToString() );
					spaceStringBuilder.Length = 0;
				}
			}
			// Sort It
			_spaceStrings.Sort();
			// Merge Everything
			return String.Join( "|", _spaceStrings.ToArray() );
		}

		/// <summary>
		/// Moves the StateRefresh subscription from the old board to the new one. A null board is
		/// allowed and leaves the instance unsubscribed.
		/// </summary>
		public void SetBoard( HiveBoard board ) {
			if( Board != null ) {
				Board.StateRefresh -= Board_StateRefresh;
			}
			Board						= board;
			if( Board != null ) {
				Board.StateRefresh += Board_StateRefresh;
			}
		}

		/// <summary>
		/// Calculates the current end game pieces.
		/// If the game is over this method determines
		/// which pieces were responsible for the end
		/// game conditions, which are laid in the
		/// passed set.
		/// </summary>
		/// <param name="includeQueens">If true Queens will
		/// be included in the returned set.  If false,
		/// they will be ignored.</param>
		/// <param name="piecesOfInterest">Set of pieces
		/// of interest.  If the game is over piecesOfInterest
		/// will be populated with the pieces responsible.</param>
		public void GetEndgamePieces( Boolean includeQueens, BSet<IHiveGamePiece> piecesOfInterest ) {
			// Adds nothing unless the game is over. Existing contents of piecesOfInterest are
			// kept.
			if( IsGameOver ) {
				Boolean whiteQueenIsSurrounded = false;
				Boolean blackQueenIsSurrounded = false;
				// Check For Queen
				if( Board.QueenHasBeenPlaced( HivePlayerArmyType.White ) || 
					Board.QueenHasBeenPlaced( HivePlayerArmyType.Black ) ) {
					BoardCoord2D whiteQueenCoord = null, blackQueenCoord = null;
					IHiveGamePiece whiteQueen = null, blackQueen = null;
					foreach( var pair in Board.SpacesDict ) {
						HiveSpace space = pair.Value;
						// Scans every occupant and not only the top, so a queen under other pieces
						// is still found. Any queen that is not White is treated as Black.
						for( int i = 0; i < space.Occupants.Count; i++ ) {
							IHiveGamePiece piece = (IHiveGamePiece)space.Occupants[i];
							if( piece.PieceType == HiveGamePieceType.Queen ) {
								if( piece.Owner == HivePlayerArmyType.White ) {
									whiteQueenCoord = space.Coord;
									whiteQueen = piece;
								} else {
									blackQueenCoord = space.Coord;
									blackQueen = piece;
								}
							}
						}
					}
					// Is The White Queen Surrounded?
					whiteQueenIsSurrounded = ( whiteQueenCoord != null ) && Board.CoordsAreSurrounded( whiteQueenCoord );
					// Is The Black Queen Surrounded?
					blackQueenIsSurrounded = ( blackQueenCoord != null ) && Board.CoordsAreSurrounded( blackQueenCoord );
					// Add All Coordinates Surrounding Them
					using( var allSurroundingCoords = Factory<BSet<BoardCoord2D>>.Create() ) {
						if( whiteQueenIsSurrounded ) {
							allSurroundingCoords.AddRange( HexSpace.GetAllSurroundingCoordinates( whiteQueenCoord ) );
							if( whiteQueen != null ) {
								if( includeQueens ) {
									piecesOfInterest.Add( whiteQueen );
								}
							}
						}
						if( blackQueenIsSurrounded ) {
							allSurroundingCoords.AddRange( HexSpace.GetAllSurroundingCoordinates( blackQueenCoord ) );
							if( blackQueen != null ) {
								if( includeQueens ) {
									piecesOfInterest.Add( blackQueen );
								}
							}
						}
						// For Each Coordinate, Add The Piece
						for( int i = 0; i < allSurroundingCoords.Count; i++ ) {
							BoardCoord2D coord = allSurroundingCoords[i];
							// Adds only the top piece of each neighboring space.
							IHiveGamePiece piece = (IHiveGamePiece)Board.GetSpace( coord ).GetTopOccupant();
							if( piece != null ) {
								piecesOfInterest.Add( piece );
							}
						}
					}
				}
			}
		}

	}

}
