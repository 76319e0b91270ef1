using System.Collections.Generic;

using Microsoft.Xna.Framework;

using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.BoardGameCommon.AI;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;

namespace AlreVan.BoardGames.Hive.AI
{
	/// <summary>
	/// A greedy agent with no search and no opening rules. It tries the first legal placement, and
	/// failing that, the first legal move of a top piece.
	/// </summary>
	public class HiveAiAgent_Noob : HiveAiAgent
	{


		#region CONSTRUCTORS


		public HiveAiAgent_Noob( HiveComputerPlayerController computerPlayerController ) : base( computerPlayerController ) { }


		#endregion //CONSTRUCTORS






		#region BoardGamePlayerController MEMBER METHODS


		public override IHivePly CalculateNextPly()
		{
			//	The ply that is eventually returned.
			IHivePly calcdNextPly	= null;

			//	Convenience variable.
			HivePlayerController player = (HivePlayerController) this.BoardGamePlayerController;

			//	First check to see whether there's a placement that the Player can make.
			foreach( BSet< IHiveGamePiece > piecesOfThisType in player.Player.Data.TilesForPlacement.Values )
			{
				//	If there are any more of this type of piece left...
				if( piecesOfThisType.Count > 0 )
				{
					//	...try to place it on the board, but it's only OK to get here if this is not the first move of the game...
					IHiveGamePiece randomPieceToPlace	= piecesOfThisType.First();

					// There is no break in this branch. On an empty board, each later type that
					// still has pieces replaces the ply, so the last such type in enumeration
					// order is the one placed.
					if( player.GameController.GameData.Board.NumPieces == 0 )
					{
						calcdNextPly					= Factory< HivePly_Placement >.Create( HiveController.DEFAULT_STARTING_COORDS );
						( (HivePly_Placement) calcdNextPly ).PieceTypeToPlace = randomPieceToPlace.PieceType;
					}
					//... or until all of the Player's pieces are gone, and the queen still hasn't been placed.
					else if( ! player.Player.Data.NextPlacementMustBeQueen() || randomPieceToPlace.PieceType == HiveGamePieceType.Queen )
					{
						// Types are tried in TilesForPlacement enumeration order. When the queen
						// must be placed next, only the queen reaches this point.
						BList< BoardCoord2D > validPlacements		= Factory< BList< BoardCoord2D > >.Create( 50 );
						randomPieceToPlace.GetValidPlacements( player.GameController.GameData.Board, player.GameController.GameData.GameSettings, validPlacements );

						if( validPlacements.Count > 0 )
						{
							BoardCoord2D placementCoords			= validPlacements.First();
							calcdNextPly							= Factory< HivePly_Placement >.Create( placementCoords );
							( (HivePly_Placement) calcdNextPly ).PieceTypeToPlace = randomPieceToPlace.PieceType;
							break;
						}

						// This runs only when no placement coord was found for this type.
						validPlacements.Dispose();
					}
				}
			}

			//	Only look for a movement if no placement was found.
			if( calcdNextPly == null )
			{
				//	If a valid placement wasn't found, try to move a Piece that can be moved.
				HivePlayerArmyType activePlayer						= (HivePlayerArmyType)player.GameController.GameData.GetActivePlayer().Data.PlayerArmyType;

				// Movement is considered only once this player's queen is on the board. Otherwise
				// the method returns null when no placement exists.
				if( player.Player.Data.QueenHasBeenPlaced )
				{
					foreach( KeyValuePair< BoardCoord2D, HiveSpace > scopedThrowAwayVariable in player.GameController.GameData.Board.SpacesDict )
					{
						HiveSpace occupiedSpace						= scopedThrowAwayVariable.Value;

						if( occupiedSpace != null && occupiedSpace.IsEmpty() == false )
						{
							// Only the top occupant of each stack is considered, so buried pieces
							// are never moved.
							IHiveGamePiece topOfStackPiece			= (IHiveGamePiece) occupiedSpace.GetTopOccupant();
	
							//	Validate that this GamePiece is owned by the player whose
							//	turn it is.
							if( topOfStackPiece.Owner == player.Player.Data.PlayerArmyType )
							{
								MovementRestriction restriction		= null;
								// The turn player is read from the game data, not from this
								// controller's player.
								AlreVan.GameCommon.IReadOnlyList< BoardCoord2D > validMoves	= topOfStackPiece.GetValidMoves( player.GameController.GameData.Board,
																													 occupiedSpace,
																													 activePlayer,
																													 out restriction );
								if( validMoves.Count > 0 )
								{
									// Takes the first destination, without scoring.
									BoardCoord2D randomDestCoords	= validMoves.First();
									calcdNextPly					= Factory< HivePly_Movement >.Create( occupiedSpace.Coord, randomDestCoords );
									break;
								}
							}
						}
					}
				}
			}

			// Null when neither a placement nor a movement was found.
			return calcdNextPly;
		}


		#endregion //BoardGamePlayerController MEMBER METHODS
	}
}
