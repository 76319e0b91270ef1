/*
 * Enforces the queen piece's rules: when it may be placed, which one-step moves it has, whether it
 * has any, whether a given move is legal, and the path a move follows. GetValidMoves,
 * HasAtLeastOneMove and IsValidMove run the same chain of checks: not stunned, owned by the mover,
 * free to leave, one-hive rule, free to enter. Each then asks Pillbug about moves another piece
 * can make it do. GetValidMoves fills a single list kept on the instance, so each call overwrites
 * what the previous call returned.
 */
using System;
using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;


namespace AlreVan.BoardGames.Hive.GamePieces
{
	public class Queen : HiveGamePiece<Queen>
	{
		public override HiveGamePieceType PieceType
		{
			get
			{
				return HiveGamePieceType.Queen;
			}
		}


		/// <summary>
		/// Reused by every GetValidMoves call, which clears it first and returns it directly, so a
		/// caller still holding the previous result sees it change.
		/// </summary>
		BList<BoardCoord2D> validMoves = Factory<BList<BoardCoord2D>>.Create(5);
		/// <summary>
		/// this is marked as obsolete because it is only intended to be used
		/// as a helper object in CreatePiece.  Calling the Create method will
		/// properly configure the object.
		/// </summary>
		/// <seealso cref="CreatePiece"/>
		/// <seealso cref="HiveGamePieceType.CreatePiece"/>
		[Obsolete]
		public Queen()
		{ }

		public override bool IsValidPlacement(HiveBoard board, HiveGameSettings gameSettings, BoardCoord2D destination)
		{
			bool IsValidMove = false;

			if (base.IsValidPlacement(board, gameSettings, destination))
			{
				// Under tournament rules the queen is refused while the board holds fewer than two
				// pieces, so a NumPieces of 0 or 1 gives false even when the base check passes.
				if (gameSettings.TournamentRules && board.NumPieces < 2)
				{
					IsValidMove = false;
				}
				else
				{
					IsValidMove = true;
				}
			}
			return IsValidMove;
		}

		public override IReadOnlyList<BoardCoord2D> GetValidMoves(HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs, out MovementRestriction restriction)
		{
			restriction = MovementRestriction.None;
			this.validMoves.Clear();

			// A piece on StunnedPieceLocation gets no moves at all, not even Pillbug-powered ones.
			if(mySpace.Coord != board.StunnedPieceLocation)
			{	
				// Stays null unless the one-hive check actually runs, so Pillbug can tell a result
				// that was never checked from a real true or false.
				bool? abidesByOneHive = null;
				if (base.Owner == playerWhoseTurnItIs)
				{
					if (IsFreeToMoveFrom(board, mySpace))
					{
						abidesByOneHive = ObeysOneHiveRule(board, mySpace);
						if (abidesByOneHive.Value)
						{
							// Space is cleared for the neighbour scan and put back once the scan
							// ends.
							HiveSpace cachedSpace = this.Space;
							this.Space = null;

							for (int i = 0; i < mySpace.AdjacentCoords.Count; i++)
							{
								BoardCoord2D adjacentCoord = mySpace.AdjacentCoords[i];
								if (IsFreeToMoveTo(board, mySpace, adjacentCoord) && !this.validMoves.Contains(adjacentCoord))
								{
									bool spaceWasCreated = false;
									HiveSpace adjacentSpace = board.GetSpace(adjacentCoord);
									if (adjacentSpace == null)
									{
										adjacentSpace = Factory<HiveSpace>.Create(adjacentCoord);
										spaceWasCreated = true;
									}

									// A neighbour qualifies only with more than one occupied
									// neighbour of its own: a count of 1 is rejected, 2 or more
									// accepted. The Contains test above keeps duplicate
									// coordinates out of the list.
									if (adjacentSpace.NumOccupiedAdjacentSpaces(board) > 1)
									{
										this.validMoves.Add(adjacentCoord);
									}

									// Only spaces made here just for the count are disposed;
									// spaces the board owns are left alone.
									if (spaceWasCreated)
									{
										adjacentSpace.Dispose();
									}
								}
							}


							this.Space = cachedSpace;
						}
						else
						{
							restriction = HiveMovementRestriction.OneHiveRule;
						}
					}
					else
					{
						// When leaving is blocked, the reason reported depends on whether the
						// owner of the top piece on this space has placed a queen yet.
						if (!board.QueenHasBeenPlaced((HivePlayerArmyType)mySpace.GetTopOccupant().Owner))
						{
							restriction = HiveMovementRestriction.Queen_Not_Placed_Yet;
						}
						else
						{
							restriction = HiveMovementRestriction.FreedomToMove;
						}
					}
				}
				else
				{
					restriction = HiveMovementRestriction.NotOwner;
				}

				// Runs for every queen that is not stunned, even after a restriction is set; it
				// may add moves and can overwrite restriction through ref.
				Pillbug.AddValidPillbugPoweredMoves(this, board, mySpace, playerWhoseTurnItIs, this.validMoves, abidesByOneHive, ref restriction);
			}
			else
			{
				restriction = HiveMovementRestriction.Pillbug_Stunned;
			}

			return this.validMoves;
		}

		public override bool HasAtLeastOneMove(HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs)
		{
			bool atLeastOneMove = false;

			if(mySpace.Coord != board.StunnedPieceLocation)
			{	
				bool? abidesByOneHive = null;
				if (base.Owner == playerWhoseTurnItIs)
				{
					if (IsFreeToMoveFrom(board, mySpace))
					{
						abidesByOneHive = ObeysOneHiveRule(board, mySpace);
						if (abidesByOneHive.Value)
						{
							HiveSpace cachedSpace = this.Space;
							this.Space = null;

							for (int i = 0; i < mySpace.AdjacentCoords.Count; i++)
							{
								BoardCoord2D adjacentCoord = mySpace.AdjacentCoords[i];
								if (IsFreeToMoveTo(board, mySpace, adjacentCoord))
								{
									bool spaceWasCreated = false;
									HiveSpace adjacentSpace = board.GetSpace(adjacentCoord);
									if (adjacentSpace == null)
									{
										adjacentSpace = Factory<HiveSpace>.Create(adjacentCoord);
										spaceWasCreated = true;
									}
									// The count is read before the temporary space is disposed,
									// and the loop stops at the first qualifying neighbour.
									int numOccupiedAdjacentSpaces = adjacentSpace.NumOccupiedAdjacentSpaces(board);
									if(spaceWasCreated)
									{
										adjacentSpace.Dispose();
									}
									if(numOccupiedAdjacentSpaces > 1)
									{
										atLeastOneMove = true;
										break;
									}
								}
							}

							this.Space = cachedSpace;
						}
					}
				}

				// Pillbug is asked only when no ordinary move was found, which includes the case
				// where the queen is not the mover's.
				if(!atLeastOneMove)
				{
					atLeastOneMove = Pillbug.HasAtLeastOnePillbugPoweredMove(this, board, mySpace, playerWhoseTurnItIs, abidesByOneHive);
				}
			}

			return atLeastOneMove;
		}

		public override void GetPathForMove(HiveBoard board, BoardCoord2D sourceCoords, BoardCoord2D destCoords, BList<BoardCoord2D> path, HivePlayerArmyType playerWhoseTurnItIs)
		{
			// The move kind is decided from the queen's current Space rather than sourceCoords; an
			// ordinary queen move is one step, so its path holds only the destination.
			if (Pillbug.IsValidPillbugPoweredMove(this, board, this.Space, destCoords, playerWhoseTurnItIs))
			{
				Pillbug.GetPathForPillbugPoweredMove(board, sourceCoords, destCoords, path, playerWhoseTurnItIs);
			}
			else
			{

				path.Add(destCoords);
			}
		}
		public override bool IsValidMove(HiveBoard board, HiveSpace mySpace, BoardCoord2D destination, HivePlayerArmyType playerWhoseTurnItIs)
		{
			bool validMove = false;

			if(mySpace.Coord != board.StunnedPieceLocation)
			{	
				// The && chain stops at the first failing test, so the ownership and adjacency
				// checks run before the freedom-to-move and one-hive tests.
				if (base.Owner == playerWhoseTurnItIs && mySpace.Coord != destination && HexSpace.AreAdjacent(mySpace.Coord, destination) && IsFreeToMoveTo(board, mySpace, destination) && IsFreeToMoveFrom(board, mySpace) && ObeysOneHiveRule(board, mySpace))
				{

					bool spaceWasCreated = false;
					HiveSpace destinationSpace = board.GetSpace(destination);
					if (destinationSpace == null)
					{
						destinationSpace = Factory<HiveSpace>.Create(destination);
						spaceWasCreated = true;
					}
					BList<HiveSpace> adjacentSpaces = Factory<BList<HiveSpace>>.Create(6);
					destinationSpace.GetContiguousOccupiedAdjacentSpaces(board, adjacentSpaces);
					// The queen cannot anchor its own destination: if mySpace is the only
					// contiguous occupied neighbour of the destination, the list ends empty and
					// the move is refused.
					adjacentSpaces.Remove(mySpace);
					if (adjacentSpaces.Count > 0)
					{
						validMove = true;
					}
					adjacentSpaces.Dispose();
					if (spaceWasCreated)
					{
						destinationSpace.Dispose();
					}
				}

				if(!validMove)
				{
					validMove = Pillbug.IsValidPillbugPoweredMove(this, board, mySpace, destination, playerWhoseTurnItIs);
				}
			}

			return validMove;
		}
	}
}
