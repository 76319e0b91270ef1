using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using AlreVan.GameCommon.FakeNunit;
using AlreVan.BoardGames.BoardGameCommon;
using Steamworks;

namespace AlreVan.BoardGames.Hive.GamePieces
{
	/// <summary>
	/// This is technically a type of Beetle, but for simplicity, this game will treat it as a unique type of game piece, because
	/// the rules for how a beetle can move are different from how a Pillbug can move.
	/// </summary>
	public class Pillbug : HiveGamePiece<Pillbug>
	{
		/// <summary>
		/// Key for the persisted unlock flag. IsUnlocked and Unlock both read and write this same
		/// key.
		/// </summary>
		public const string PILLBUG_UNLOCKED_KEY = "pillbugIsUnlocked";
		public const uint PILLBUG_STEAM_APPID = 0;

		/// <summary>
		/// Gets the type of piece that this is.
		/// </summary>
		public override HiveGamePieceType PieceType
		{
			get { return HiveGamePieceType.Pillbug; }
		}

		/// <summary>
		/// A list that we re-use every time we need to return a new list of valid moves.
		/// </summary>
		private BList<BoardCoord2D> validMoves = Factory<BList<BoardCoord2D>>.Create(5);

		/// <summary>
		/// A factory-only constructor; only the Factory class should call this.
		/// </summary>
		[Obsolete]
		public Pillbug()
		{
		}

		public static bool IsUnlocked
		{
			get
			{
				bool result = false;
				// While Steam is initialized, only the DLC subscription decides the result. A
				// subscribed result is also written to the store so it survives offline runs. The
				// stored flag is read only when Steam has not initialized.
				if(Steam.HasInitialized)
				{
					result = Steam.DLC.IsSubscribedApp(PILLBUG_STEAM_APPID);
					if(result && !PersistentKeyValueStore.GetSingleton().GetBool(PILLBUG_UNLOCKED_KEY, false))
					{
						PersistentKeyValueStore.GetSingleton().Set(PILLBUG_UNLOCKED_KEY, true);
					}
				}
				else
					result = PersistentKeyValueStore.GetSingleton().GetBool(PILLBUG_UNLOCKED_KEY, false);
				return result;
			}
		}

		public static void Unlock()
		{
			PersistentKeyValueStore.GetSingleton().Set(PILLBUG_UNLOCKED_KEY, true);
		}

		/// <summary>
		/// Gets all of the valid moves that this piece can make, at this time.
		/// </summary>
		/// <param name="playerWhoseTurnItIs"></param>
		/// <returns></returns>
		public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> GetValidMoves(HiveBoard board, 
			HiveSpace mySpace, 
			HivePlayerArmyType playerWhoseTurnItIs, 
			out MovementRestriction restriction)
		{
			restriction = MovementRestriction.None;
			validMoves.Clear();
			// A stunned space gets no moves at all, not even pillbug-powered ones.
			if (mySpace.Coord != board.StunnedPieceLocation)
			{
				// This stays null unless the owner and freedom-to-move checks passed.
				// AddValidPillbugPoweredMoves then computes it itself.
				bool? obeysOneHiveRule = null;
				if (this.Owner == playerWhoseTurnItIs)
				{
					if(IsFreeToMoveFrom(board, mySpace))
					{
						obeysOneHiveRule = ObeysOneHiveRule(board, mySpace);
						if(obeysOneHiveRule.Value)
						{
							// Space is cleared only for the neighbour scan and restored at the end
							// of this block. Keep the loop free of early exits, or the piece is
							// left with a null Space.
							HiveSpace mySpaceTemp = this.Space;
							this.Space = null;
							BoardCoord2D destination;
							for (int x = 0; x < mySpace.AdjacentCoords.Count; x++)
							{
								destination = mySpace.AdjacentCoords[x];
								if(IsFreeToMoveTo(board, mySpace, destination)
									&& !validMoves.Contains(destination))
								{
									//This is done with this temp variable because sometimes we have to create a new HiveSpace instance,
									//and sometimes we actually get one from the board.
									bool objectDisposable = false;
									// Empty coordinates have no board space, so a temporary one is
									// built. Only that temporary one is disposed; a board-owned
									// space must not be.
									HiveSpace spaceToCheck = board.GetSpace(destination);
									if(spaceToCheck == null)
									{
										spaceToCheck = Factory<HiveSpace>.Create(destination);
										objectDisposable = true;
									}

									// The count includes the space being left, which is adjacent
									// to every destination. So a count of 1 means the only
									// neighbour would be the origin, and the piece would be
									// detached.
									if(spaceToCheck.NumOccupiedAdjacentSpaces(board) > 1)
									{
										validMoves.Add(destination);
									}

									if(objectDisposable)
									{
										spaceToCheck.Dispose();
									}
								}
							}
							this.Space = mySpaceTemp;
						}
						else
						{
							restriction = HiveMovementRestriction.OneHiveRule;
						}
					}
					else
					{
						// Reached when the piece cannot slide out. If its owner has no queen down
						// yet, that is reported in place of FreedomToMove.
						if (!board.QueenHasBeenPlaced((HivePlayerArmyType)mySpace.GetTopOccupant().Owner))
							restriction = HiveMovementRestriction.Queen_Not_Placed_Yet;
						else
							restriction = HiveMovementRestriction.FreedomToMove;
					}
				}
				else
				{
					restriction = HiveMovementRestriction.NotOwner;
				}
				//Finally, also check to see if there are any valid 'move-on-top-of-other-pieces' moves,
				//for the pillbug, based on the pillbugs around the board.
				AddValidPillbugPoweredMoves(this, board, mySpace, playerWhoseTurnItIs, validMoves, obeysOneHiveRule, ref restriction);
			}
			else
			{
				restriction = HiveMovementRestriction.Pillbug_Stunned;
			}
			return validMoves;
		}

		/// <summary>
		/// This is a more efficient test applicable to AI opponents.
		/// This only returns true if there are valid moves to a location other than the current one.
		/// What's the point of pillbugs, if they cannot move but still take up a move?
		/// Note that this ignores the fact that there are other restrictions that might prevent
		/// a pillbug moving (such as it being the cause of the current stun, for example).
		/// This does not check for those states.
		/// </summary>
		/// <returns></returns>
		public override bool HasAtLeastOneMove(HiveBoard board,
			HiveSpace mySpace,
			HivePlayerArmyType playerWhoseTurnItIs)
		{
			bool result = false;
			if (mySpace.Coord != board.StunnedPieceLocation)
			{
				bool? obeysOneHiveRule = null;
				// Unlike GetValidMoves, this sets no restriction. It only needs a yes/no answer,
				// so it stops at the first destination found.
				if (this.Owner == playerWhoseTurnItIs && IsFreeToMoveFrom(board, mySpace))
				{
					obeysOneHiveRule = ObeysOneHiveRule(board, mySpace);
					if (obeysOneHiveRule.Value)
					{
						HiveSpace mySpaceTemp = this.Space;
						this.Space = null;
						BoardCoord2D destination;
						for (int x = 0; x < mySpace.AdjacentCoords.Count; x++)
						{
							destination = mySpace.AdjacentCoords[x];
							if (IsFreeToMoveTo(board, mySpace, destination)
								)
							{
								//This is done with this temp variable because sometimes we have to create a new HiveSpace instance,
								//and sometimes we actually get one from the board.
								bool objectDisposable = false;
								HiveSpace spaceToCheck = board.GetSpace(destination);
								if (spaceToCheck == null)
								{
									spaceToCheck = Factory<HiveSpace>.Create(destination);
									objectDisposable = true;
								}
								// The count is read before disposal, so the temporary space is
								// released even when the loop breaks.
								int numAdjacents = spaceToCheck.NumOccupiedAdjacentSpaces(board);
								if (objectDisposable)
								{
									spaceToCheck.Dispose();
								}
//Check for a hive-rule-possibility
								if (numAdjacents > 1)
								{
									result = true;
									break;
								}
							}
						}
						// The break above lands here, so Space is still restored.
						this.Space = mySpaceTemp;
					}
				}
				if(!result)
				{
					result = HasAtLeastOnePillbugPoweredMove(this, board, mySpace, playerWhoseTurnItIs, obeysOneHiveRule);
				}
			}
			return result;
		}

		/// <summary>
		/// A Pillbug has a slightly different way that it's path is displayed, because it "steals" pieces off the board and places them elsewhere.
		/// Render it somewhat like a "straight-line" path.
		/// </summary>
		/// <param name="board"></param>
		/// <param name="sourceCoords"></param>
		/// <param name="destCoords"></param>
		/// <param name="path"></param>
		public override void GetPathForMove(HiveBoard board, BoardCoord2D sourceCoords, BoardCoord2D destCoords, BList<BoardCoord2D> path, HivePlayerArmyType playerWhoseTurnItIs)
		{
			//Anywhere we can move to, unless we're checking for pillbug-powered moves.
			if(IsValidPillbugPoweredMove(this, board, this.Space, destCoords, playerWhoseTurnItIs))
			{
				//Only add the dest coords to the path,
				//because the source coords aren't actually involved in the path.
				//The source spaces top piece is.
				GetPathForPillbugPoweredMove(board, sourceCoords, destCoords, path, playerWhoseTurnItIs);
			}
			else
			{
				path.Add(destCoords);
			}
		}

		/// <summary>
		/// This checks to see if the given move is valid, from this point.
		/// </summary>
		public override bool IsValidMove(HiveBoard board, HiveSpace mySpace, BoardCoord2D destination, HivePlayerArmyType playerWhoseTurnItIs)
		{
			bool result = false;
			if (mySpace.Coord != board.StunnedPieceLocation)
			{
				//Process this as though nothing magical was occurring.
				if (this.Owner == playerWhoseTurnItIs && mySpace.Coord != destination
					&& HexSpace.AreAdjacent(mySpace.Coord, destination)
					&& IsFreeToMoveTo(board, mySpace, destination)
					&& IsFreeToMoveFrom(board, mySpace)
					&& ObeysOneHiveRule(board, mySpace))
				{
					//Just because it's a normal move, doesn't mean its valid.
					//It can't be a disconnecting move, which this checks for.
					//Get the destination, whether a new space or an existing space.
					//This is done with this temp variable because sometimes we have to create a new HiveSpace instance,
					//and sometimes we actually get one from the board.
					bool spaceIsDisposable = false;
					HiveSpace spaceToCheck = board.GetSpace(destination);
					if (spaceToCheck == null)
					{
						spaceToCheck = Factory<HiveSpace>.Create(destination);
						spaceIsDisposable = true;
					}

					BList<HiveSpace> occupiedAdjacentSpaces = Factory<BList<HiveSpace>>.Create(6);
					// The origin is dropped from the neighbours. A destination whose only contact
					// is the space being left would split from the hive.
					spaceToCheck.GetContiguousOccupiedAdjacentSpaces(board, occupiedAdjacentSpaces);
					//This stops us from considering my original space a valid destination.
					occupiedAdjacentSpaces.Remove(mySpace);
					if (occupiedAdjacentSpaces.Count > 0)
						result = true;
					occupiedAdjacentSpaces.Dispose();
					if (spaceIsDisposable)
					{
						spaceToCheck.Dispose();
					}
				}
				//Last of all, check to see if this is a valid pillbug-powered move.
				if (!result)
				{
					result = IsValidPillbugPoweredMove(this, board, mySpace, destination, playerWhoseTurnItIs);
				}
			}
			return result;
		}


		/// <summary>
		/// Determines if there is any way that the given game piece can move two spaces away,
		/// if there is a pillbug in combat elsewhere on the board.
		/// </summary>
		public static bool IsValidPillbugPoweredMove(IHiveGamePiece gamePiece, 
			HiveBoard board, 
			HiveSpace mySpace, 
			BoardCoord2D destination,
			HivePlayerArmyType playerWhoseTurnItIs)
		{
			return IsValidPillbugPoweredMove(gamePiece, board, mySpace, destination, playerWhoseTurnItIs, null);
		}

		/// <summary>
		/// Determines if there is any way that the given game piece can move two spaces away,
		/// if there is a pillbug in combat elsewhere on the board.
		/// </summary>
		/// <param name="gamePiece"></param>
		/// <param name="board"></param>
		/// <param name="mySpace"></param>
		/// <param name="destination"></param>
		/// <param name="playerWhoseTurnItIs"></param>
		/// <param name="obeysOneHiveRule">Optional; if you have already determined before calling this method if this piece
		/// obeys the One Hive Rule ObeysOneHiveRule, feel free to include it here to speed up the calculation.</param>
		/// <returns></returns>
		public static bool IsValidPillbugPoweredMove(IHiveGamePiece gamePiece,
			HiveBoard board,
			HiveSpace mySpace,
			BoardCoord2D destination,
			HivePlayerArmyType playerWhoseTurnItIs,
			bool? obeysOneHiveRule)
		{
			bool result = false;

			// Preconditions for any pillbug-powered move: the mover has a queen down, the piece is
			// neither stunned nor the last piece moved, and it sits alone in its space, so stacks
			// cannot be lifted. The lifted piece's owner is not checked, so either player's piece
			// qualifies.
			if (board.QueenHasBeenPlaced(playerWhoseTurnItIs)
				&& mySpace != null
				&& mySpace.Coord != board.StunnedPieceLocation
				&& board.PillbugInPlay
				&& mySpace.NumOccupants == 1
				&& mySpace.Coord != board.LastPieceMovedLocation)
			{
				//Make sure the destination is a valid move,
				//and make sure that moving us to it will obey the one-hive-movement rule.
				HiveSpace destSpace = board.GetSpace(destination);
				// The drop target must be empty. A missing space and a space with zero occupants
				// both count as empty.
				if (destSpace == null || destSpace.NumOccupants == 0)
				{
					if (!obeysOneHiveRule.HasValue)
					{
						obeysOneHiveRule = gamePiece.ObeysOneHiveRule(board, mySpace);
					}
					if (obeysOneHiveRule.Value)
					{
						//Proceed: find any pillbugs we can litterally move around, and find any behind-the-back
						//moves to get the piece to where it needs to go.
						BoardCoord2D[] surroundingCoords = HexSpace.GetAllSurroundingCoordinates(mySpace.Coord);
						foreach (BoardCoord2D pillbugCoords in surroundingCoords)
						{
							// The lifter must touch both the source and the destination. For
							// example, a source and destination two hexes apart share at most two
							// common neighbours to try.
							if (HexSpace.AreAdjacent(destination, pillbugCoords))
							{
								HiveSpace pillbugSpace = board.GetSpace(pillbugCoords);
								if (pillbugSpace != null)
								{
									IHiveGamePiece pillbugPiece = (IHiveGamePiece)pillbugSpace.GetTopOccupant();
									// Only the top piece counts, so a pillbug covered by another
									// piece cannot lift.
									if (pillbugPiece.Owner == playerWhoseTurnItIs
										&& pillbugPiece.PieceType == HiveGamePieceType.Pillbug)
									{
										BoardCoord2D lifterCoords = pillbugCoords;
										if (PillbugCanLiftPieceOntoItself(mySpace.Coord, lifterCoords, board)
											&& PillbugCanDropPieceIntoLocation(lifterCoords, destination, board))
										{
											result = true;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Determines if there is any way we can go two spaces away,
		/// if there is a pillbug in combat elsewhere on the board.
		/// </summary>
		/// <param name="gamePiece"></param>
		/// <param name="board"></param>
		/// <param name="mySpace"></param>
		/// <param name="playerWhoseTurnItIs"></param>
		/// <returns></returns>
		public static bool HasAtLeastOnePillbugPoweredMove(IHiveGamePiece gamePiece,
			HiveBoard board,
			HiveSpace mySpace,
			HivePlayerArmyType playerWhoseTurnItIs)
		{
			return HasAtLeastOnePillbugPoweredMove(gamePiece, board, mySpace, playerWhoseTurnItIs, null);
		}
		/// <summary>
		/// Determines if there is any way we can go two spaces away,
		/// if there is a pillbug in combat elsewhere on the board.
		/// </summary>
		/// <param name="gamePiece"></param>
		/// <param name="board"></param>
		/// <param name="mySpace"></param>
		/// <param name="playerWhoseTurnItIs"></param>
		/// <param name="obeysOneHiveRule">Optional; if you have already determined before calling this method if this piece
		/// obeys the One Hive Rule ObeysOneHiveRule, feel free to include it here to speed up the calculation.</param>
		/// <returns></returns>
		public static bool HasAtLeastOnePillbugPoweredMove(IHiveGamePiece gamePiece,
			HiveBoard board,
			HiveSpace mySpace,
			HivePlayerArmyType playerWhoseTurnItIs,
			bool? obeysOneHiveRule)
		{
			bool result = false;

			// Same preconditions as IsValidPillbugPoweredMove, except that mySpace must not be
			// null here.
			if (board.QueenHasBeenPlaced(playerWhoseTurnItIs)
				&& mySpace.Coord != board.StunnedPieceLocation
				&& board.PillbugInPlay
				&& mySpace.NumOccupants == 1
				&& mySpace.Coord != board.LastPieceMovedLocation)
			{
					//Only bother checking if this piece obeys the one hive rule
					//if its relevant to find conditions in which we DON'T obey it.
				if (!obeysOneHiveRule.HasValue)
				{
					obeysOneHiveRule = gamePiece.ObeysOneHiveRule(board, mySpace);
				}
				if (obeysOneHiveRule.Value)
				{
					//Proceed: find any pillbugs we can litterally move around, and find any behind-the-back
					//moves to get the piece to where it needs to go.
					BoardCoord2D[] surroundingCoords = HexSpace.GetAllSurroundingCoordinates(mySpace.Coord);
					foreach (BoardCoord2D pillbugCoords in surroundingCoords)
					{
						HiveSpace pillbugSpace = board.GetSpace(pillbugCoords);
						if (pillbugSpace != null)
						{
							IHiveGamePiece pillbugPiece = (IHiveGamePiece)pillbugSpace.GetTopOccupant();
							if (pillbugPiece.Owner == playerWhoseTurnItIs
								&& pillbugPiece.PieceType == HiveGamePieceType.Pillbug)
							{
								BoardCoord2D lifterCoords = pillbugCoords;
								if (PillbugCanLiftPieceOntoItself(mySpace.Coord, lifterCoords, board))
								{
									// Every neighbour of the lifter is a candidate drop point
									// except the source, which is itself adjacent to the lifter.
									foreach (BoardCoord2D destination in HexSpace.GetAllSurroundingCoordinates(lifterCoords))
									{
										if (destination != mySpace.Coord)
										{
											HiveSpace destSpace = board.GetSpace(destination);
											if (destSpace == null || destSpace.NumOccupants == 0)
											{
												if (PillbugCanDropPieceIntoLocation(lifterCoords, destination, board))
												{
													result = true;
													break;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Given a valid moves list, pillbug and destination, this adds ALL valid pillbug-powered moves to the validMoves list.
		/// </summary>
		/// <param name="board"></param>
		/// <param name="mySpace"></param>
		/// <param name="playerWhoseTurnItIs"></param>
		/// <param name="validMoves"></param>
		public static void AddValidPillbugPoweredMoves(IHiveGamePiece gamePiece,
			HiveBoard board, 
			HiveSpace mySpace, 
			HivePlayerArmyType playerWhoseTurnItIs,
			BList<BoardCoord2D> validMoves,
			ref MovementRestriction restriction)
		{
			AddValidPillbugPoweredMoves(gamePiece, board, mySpace, playerWhoseTurnItIs, validMoves, null, ref restriction);
		}
		/// <summary>
		/// Given a valid moves list, pillbug and destination, this adds ALL valid pillbug-powered moves to the validMoves list.
		/// </summary>
		/// <param name="board"></param>
		/// <param name="mySpace"></param>
		/// <param name="playerWhoseTurnItIs"></param>
		/// <param name="validMoves"></param>
		/// <param name="obeysOneHiveRule">Optional; if you have already determined before calling this method if this piece
		/// obeys the One Hive Rule ObeysOneHiveRule, feel free to include it here to speed up the calculation.</param>
		public static void AddValidPillbugPoweredMoves(IHiveGamePiece gamePiece,
			HiveBoard board,
			HiveSpace mySpace,
			HivePlayerArmyType playerWhoseTurnItIs,
			BList<BoardCoord2D> validMoves,
			bool? obeysOneHiveRule,
			ref MovementRestriction restriction)
		{
			// If none of these hold, restriction keeps the value the caller passed in.
			if (mySpace.Coord != board.StunnedPieceLocation
				&& board.PillbugInPlay
				&& board.QueenHasBeenPlaced(playerWhoseTurnItIs))
			{
				//Find all of the pillbugs we can access to give us turns.
				BoardCoord2D[] surroundingCoords = HexSpace.GetAllSurroundingCoordinates(mySpace.Coord);
				Pillbug pillbugToUse = null;
				BoardCoord2D lifterCoords = null;
				HiveSpace spaceToCheck;
				IHiveGamePiece topOccupant;
				// Only the first adjacent pillbug owned by the mover is used. A second adjacent
				// pillbug that could reach other drop points is not searched.
				foreach (BoardCoord2D coord in surroundingCoords)
				{
					spaceToCheck = board.GetSpace(coord);
					if (spaceToCheck != null)
					{
						topOccupant = (IHiveGamePiece)spaceToCheck.GetTopOccupant();
						if (topOccupant.Owner == playerWhoseTurnItIs
							&& topOccupant.PieceType == HiveGamePieceType.Pillbug)
						{
							pillbugToUse = topOccupant as Pillbug;
							lifterCoords = coord;
							break;
						}
					}
				}
				//If we have a pillbug who's moves we can acess, then find what moves they will grant us
				if (pillbugToUse != null)
				{
					if (mySpace.NumOccupants == 1)
					{
						if(mySpace.Coord != board.LastPieceMovedLocation)
						{
							if (!obeysOneHiveRule.HasValue)
							{
								obeysOneHiveRule = gamePiece.ObeysOneHiveRule(board, mySpace);
							}
							if (obeysOneHiveRule.Value)
							{
								if (PillbugCanLiftPieceOntoItself(mySpace.Coord, lifterCoords, board))
								{
									foreach (BoardCoord2D destinationOrNot in HexSpace.GetAllSurroundingCoordinates(lifterCoords))
									{
										// Skips coordinates already added by the piece's own
										// moves, so the list has no duplicates.
										if (destinationOrNot != mySpace.Coord
											&& !validMoves.Contains(destinationOrNot))
										{
											HiveSpace destSpace = board.GetSpace(destinationOrNot);
											if (destSpace == null || destSpace.NumOccupants == 0)
											{
												if (PillbugCanDropPieceIntoLocation(lifterCoords, destinationOrNot, board))
												{
													validMoves.Add(destinationOrNot);
												}
												else
												{
													// Set even when other drop points were added, so
													// restriction can be non-None alongside a non-empty
													// list.
													restriction = HiveMovementRestriction.FreedomToMove;
												}
											}
										}
									}
								}
								else
								{
									restriction = HiveMovementRestriction.FreedomToMove;
								}
							}
							else
							{
								restriction = HiveMovementRestriction.OneHiveRule;
							}
						}
						else
						{
							restriction = HiveMovementRestriction.Pillbug_CantMoveLastPieceMoved;
						}
					}
					else
					{
						restriction = HiveMovementRestriction.Pillbug_CantMoveStack;
					}
				}
			}
		}

		/// <summary>
		/// A Pillbug has a slightly different way that it's path is displayed, because it "steals" pieces off the board and places them elsewhere.
		/// Render it somewhat like a "straight-line" path.
		/// </summary>
		/// <param name="board"></param>
		/// <param name="sourceCoords"></param>
		/// <param name="destCoords"></param>
		/// <param name="path"></param>
		public static void GetPathForPillbugPoweredMove(HiveBoard board, BoardCoord2D sourceCoords, BoardCoord2D destCoords, BList<BoardCoord2D> path, HivePlayerArmyType playerWhoseTurnItIs)
		{
			//Find the pillbug used to perform this move.
			BoardCoord2D pillbugCoords = null;
			BoardCoord2D[] surroundingCoords = HexSpace.GetAllSurroundingCoordinates(sourceCoords);
			HiveSpace spaceToCheck;
			IHiveGamePiece topOccupant;
			foreach (BoardCoord2D coord in surroundingCoords)
			{
				// The lifter is searched among hexes adjacent to both ends, as in
				// IsValidPillbugPoweredMove, so the same pillbug is found.
				if (HexSpace.AreAdjacent(destCoords, coord))
				{
					spaceToCheck = board.GetSpace(coord);
					if (spaceToCheck != null)
					{
						topOccupant = (IHiveGamePiece)spaceToCheck.GetTopOccupant();
						if (topOccupant.Owner == playerWhoseTurnItIs
							&& topOccupant.PieceType == HiveGamePieceType.Pillbug)
						{
							pillbugCoords = coord;
							break;
						}
					}
				}
			}
			if(pillbugCoords == null)
			{
				Assert.Fail("Did not find a Pillbug which was able to facilitate the move, when calling GetPathForPillbugPoweredMove()."
					+ " It is a precondition of this method that it be KNOWN that there is a pillbug-powered move able to get from the source to the destination.");
			}
			// The path is [pillbug, destination]. The source is left out because the piece is
			// drawn as travelling up onto the pillbug and then down.
			path.Add(pillbugCoords);
			path.Add(destCoords);
		}

		/// <summary>
		/// Determines if the given pillbug can pick up a target piece,
		/// </summary>
		/// <returns></returns>
		public static bool PillbugCanLiftPieceOntoItself(BoardCoord2D otherPieceCoords, 
			BoardCoord2D pillbugPieceCoords,
			HiveBoard board)
		{
			bool result = false;

			HiveSpace otherSpace = board.GetSpace(otherPieceCoords);
			// Lifting is treated as a beetle climb from the piece's space onto the pillbug's
			// coordinates, so the same gate rules apply.
			result = Beetle.IsFreeToClimbTo(board, otherSpace, pillbugPieceCoords);

			return result;
		}
		/// <summary>
		/// Determines if the given pillbug can drop a target piece.
		/// </summary>
		public static bool PillbugCanDropPieceIntoLocation(BoardCoord2D pillbugPieceCoords,
			BoardCoord2D destCoords,
			HiveBoard board)
		{
			bool result = false;

			HiveSpace pillbugSpace = board.GetSpace(pillbugPieceCoords);
			//Note: Pillbugs cannot move onto other Pillbugs regardless of the state of the board,
			//therefore this forces that limit by telling it the destination has one less occupant.
			int numExtraOccupants = 1;
			// The climb starts from the pillbug's own space, because the lifted piece is on top of
			// it at that point.
			result = Beetle.IsFreeToClimbTo(board, pillbugSpace, destCoords, numExtraOccupants);

			return result;
		}

	}
}
