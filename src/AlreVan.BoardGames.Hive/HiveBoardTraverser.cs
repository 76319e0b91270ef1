using System;
using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive
{
	/// <summary>
	/// Static walks over a HiveBoard. Every walk treats off-board and empty spaces as walls, and
	/// treats coordsToIgnore as if it were empty, so a piece's own space can be left out while its
	/// move is tested.
	/// </summary>
	public class HiveBoardTraverser
	{
		//This method collects the occupied coordinates that are connected to startingCoords into the list coordsInHiveResult.
		public static void GetAllCoordsConnected(HiveBoard hiveBoard, BoardCoord2D startingCoords, BoardCoord2D coordsToIgnore, BList<BoardCoord2D> coordsInHiveResult)
		{
			//We only care about valid coords that can be visited.
			if (!hiveBoard.SpaceExists(startingCoords) || hiveBoard.GetSpace(startingCoords).IsEmpty())
			{
				// An empty or off-board start adds nothing, and the caller's list is left as it
				// was.
				return;//done
			}
			//coordsToIgnore is the coords that we should ignore - it is not part of the "valid" coords.  It may or may not have a space with a piece on it.  If it is not null,
			//then we know that we shouldn't traverse to that place (because we must leave it to move it).

			if (coordsToIgnore == null || coordsToIgnore != startingCoords)
			{
				//Each space is responsible for adding itself to the list.
				coordsInHiveResult.Add(startingCoords);

				// The result list is not cleared. Coords already in it count as visited, but
				// startingCoords itself is added without that check, so a list that already holds
				// it ends up with a duplicate. This scratch space is built only for its
				// AdjacentCoords and is disposed after the loop.
				HiveSpace currentSpace = Factory<HiveSpace>.Create(startingCoords);

				// The start scans all six neighbours. TraverseFrom scans only the three facing
				// away from where it came, and at the start there is no previous coord yet.
				for (int i = 0; i < currentSpace.AdjacentCoords.Count; ++i)
				{
					BoardCoord2D adjacentCoord = currentSpace.AdjacentCoords[i];

					//We only care about valid coords that can be visited.
					if (!hiveBoard.SpaceExists(adjacentCoord) || hiveBoard.GetSpace(adjacentCoord).IsEmpty())
					{
						continue;//off the board, empty.  Move on.
					}

					//coordsToIgnore is the coord that we should ignore - it may or may not have a space with a piece on it, but we know that we shouldn't traverse to
					//that place (because we must leave it to move it).
					if ((coordsToIgnore == null || coordsToIgnore != adjacentCoord) && !coordsInHiveResult.Contains(adjacentCoord))
					{
						//Each space is responsible for adding itself to the list.
						coordsInHiveResult.Add(adjacentCoord);

						// directionToPrev points from the neighbour back to startingCoords, which
						// is the cameFrom that TraverseFrom expects. For example, a cameFrom at
						// index 0 makes TraverseFrom look at indices 2, 3 and 4.
						HexDirection directionToPrev = HexSpace.DirectionToGetFromAToB(adjacentCoord, startingCoords);
						// Recursion depth grows with the length of the chain of pieces walked.
						TraverseFrom(hiveBoard, coordsInHiveResult, adjacentCoord, directionToPrev, coordsToIgnore);
					}
				}

				currentSpace.Dispose();
			}	
		}

		private static void TraverseFrom(HiveBoard hiveBoard, BList<BoardCoord2D> coordsInHive, BoardCoord2D coordsToProcess, HexDirection cameFrom, BoardCoord2D coordsToIgnore)
		{
			// Each step looks only at the three neighbours from UntouchedCoordsFromDirection. The
			// two sides flanking cameFrom touch the previous coord and are not examined from here.
			BList<BoardCoord2D> untouchedCoords = Factory<BList<BoardCoord2D>>.Create(3);
			UntouchedCoordsFromDirection(coordsToProcess, cameFrom, untouchedCoords);

			foreach (BoardCoord2D untouchedCoord in untouchedCoords)
			{
				//coordsToIgnore is the coords that we should ignore - it may or may not have a space with a piece on it, but we know that we shouldn't traverse to
				//that place (because we must leave it to move it).
				if (coordsToIgnore != null && coordsToIgnore == untouchedCoord)
				{
					continue;//Next!
				}

				//We only care about valid coords that can be visited.
				if (!hiveBoard.SpaceExists(untouchedCoord) || hiveBoard.GetSpace(untouchedCoord).IsEmpty())
				{
					continue;//off the board, empty.  Move on.
				}

				// This check is what stops the walk from circling a ring of pieces forever.
				if (coordsInHive.Contains(untouchedCoord))
				{
					continue;//Already been processed in this run.
				}

				//If we didn't skip over to the next one, then add this as a valid travel space and head that way!
				coordsInHive.Add(untouchedCoord);

				HexDirection directionToPrev = HexSpace.DirectionToGetFromAToB(untouchedCoord, coordsToProcess);
				TraverseFrom(hiveBoard, coordsInHive, untouchedCoord, directionToPrev, coordsToIgnore);	
			}

			// The three-element list is created per call and disposed only after every recursive
			// branch below it has returned.
			untouchedCoords.Dispose();	
		}
		
		//Returns True if all occupied spaces (other than coordsToIgnore) are in the same Hive (one hive), false otherwise (>= 2 hives)
		public static bool IsOneHive(HiveBoard hiveBoard, BoardCoord2D coordsToIgnore)
		{
			//This works by doing a connectedNess_union_find on the hive.

			//                 initialize weighted quick union-find
			int currentID = 0;
			// numIDs counts live groups, while currentID only grows, so ids of merged groups are
			// never reused. For example, two separate pieces get ids 0 and 1 (numIDs 2); a later
			// piece touching both merges them and numIDs drops to 1.
			int numIDs = 0;

			//Our row/col space in the id array
			Dictionary<BoardCoord2D, int> vertexToIDPairings = new Dictionary<BoardCoord2D, int>(hiveBoard.Bounds.Width*hiveBoard.Bounds.Height);

			//We have to make an assumption - 4 Hives should be a reasonable amount of max.  If we are doing well, there will only ever be 1.
			Dictionary<int, BList<BoardCoord2D>> vertexCoordsByID = new Dictionary<int, BList<BoardCoord2D>>(4);

			// This is a row-major scan over Bounds. A space links only to neighbours that already
			// have an id, that is, spaces visited earlier in this scan.
			for (int y = hiveBoard.Bounds.Y; y < hiveBoard.Bounds.Y + hiveBoard.Bounds.Height; ++y)
			{
				for (int x = hiveBoard.Bounds.X; x < hiveBoard.Bounds.X + hiveBoard.Bounds.Width; ++x)
				{
					BoardCoord2D vertCoords = BoardCoord2D.Get(x, y);

					// The ignored coord counts as empty, so a hive held together only through it
					// counts as split.
					if (vertCoords == coordsToIgnore)
					{
						continue;
					}

					HiveSpace hiveSpace = hiveBoard.GetSpace(vertCoords);

					// GetSpace can return null inside Bounds, so null is checked as well as
					// IsEmpty.
					if (hiveSpace == null || hiveSpace.IsEmpty())
					{
						continue;
					}

					//We find all the root nodes of the neighbors that we care about.  This means that we may have found more than
					//one root node - in that case, we merge all the children into the lowest index root node.
					BList<int> neighborRootNodeIDs = Factory<BList<int>>.Create(5);
					// Only the three Above* directions are checked. Their opposites are the other
					// three directions, so each adjacent pair is looked at once, from the member
					// whose neighbour lies Above.
					BoardCoord2D neighborCoords = HexSpace.CoordsInDirection(vertCoords, HexDirection.AboveLeft);
					if (vertexToIDPairings.ContainsKey(neighborCoords))
					{
						neighborRootNodeIDs.Add(vertexToIDPairings[neighborCoords]);
					}

					neighborCoords = HexSpace.CoordsInDirection(vertCoords, HexDirection.AboveCenter);
					// Two neighbours can already share an id. Repeats are dropped so that a group
					// is never merged into itself.
					if (vertexToIDPairings.ContainsKey(neighborCoords) && !neighborRootNodeIDs.Contains(vertexToIDPairings[neighborCoords]))
					{
						neighborRootNodeIDs.Add(vertexToIDPairings[neighborCoords]);
					}

					neighborCoords = HexSpace.CoordsInDirection(vertCoords, HexDirection.AboveRight);
					if (vertexToIDPairings.ContainsKey(neighborCoords) && !neighborRootNodeIDs.Contains(vertexToIDPairings[neighborCoords]))
					{
						neighborRootNodeIDs.Add(vertexToIDPairings[neighborCoords]);
					}

					// With no earlier neighbour, this space starts a new group.
					if (neighborRootNodeIDs.Count == 0)
					{
						//Make new id for this
						vertexToIDPairings.Add(vertCoords, currentID);

						//Make an entry in the dictionary...it is important to do this because we will always assume that the
						//key exists
						vertexCoordsByID[currentID] = Factory<BList<BoardCoord2D>>.Create(hiveBoard.NumPieces);
						vertexCoordsByID[currentID].Add(vertCoords);

						numIDs++;
						currentID++;
					}
					else if (neighborRootNodeIDs.Count == 1)
					{
						//Set the vertcoords to this root id
						int id = neighborRootNodeIDs[0];
						vertexToIDPairings.Add(vertCoords, id);

						//Add it to the list for the final check so we know that it isn't the last one
						vertexCoordsByID[id].Add(vertCoords);
					}
					else
					{
						//Go through the entire id list, finding the one that has the most elements...we'll
						//set that one as the ONLY one, and go through pairing the vertices by their new id.
						//pair it and do numIDs-- so that we can check to see if there is only one id at the end.
						int idToMergeTo = -1;
						// Starting from 0 guarantees a pick, because every group list holds at
						// least one coord. The largest group is kept so that the fewest coords are
						// relabelled.
						int numberInIDToMergeTo = 0;
						foreach (int id in neighborRootNodeIDs)
						{
							if (vertexCoordsByID[id].Count > numberInIDToMergeTo)
							{
								idToMergeTo = id;
								numberInIDToMergeTo = vertexCoordsByID[id].Count;
							}
						}

						//Cull the id to merge to from our list, because we need to change all the elements to the new ID.
						neighborRootNodeIDs.Remove(idToMergeTo);

						//Merge all the other guys into this ID
						foreach (int id in neighborRootNodeIDs)
						{
							//Go through all the elements pairing them to the new guy.
							foreach (BoardCoord2D coordsInSetToMerge in vertexCoordsByID[id])
							{
								//Changing the id here is all that it takes to link them up - they all share the same root
								vertexToIDPairings[coordsInSetToMerge] = idToMergeTo;
								// Lists of merged-away ids stay in vertexCoordsByID with stale
								// contents. No coord maps to those ids any more, so only the final
								// Dispose touches them.
								vertexCoordsByID[idToMergeTo].Add(coordsInSetToMerge);
							}

							// There is one decrement per absorbed group; three ids merging into
							// one lower numIDs by 2.
							numIDs--;
						}

						//The current coords join the merged set as well
						vertexToIDPairings.Add(vertCoords, idToMergeTo);
						vertexCoordsByID[idToMergeTo].Add(vertCoords);
					}

					neighborRootNodeIDs.Dispose();
				}
			}

			//Dispose of the sets here.
			foreach (KeyValuePair<int, BList<BoardCoord2D>> kvp in vertexCoordsByID)
			{
				// Every list created above, merged or not, is disposed here.
				kvp.Value.Dispose();
			}

			// An empty board (numIDs 0) also returns true.
			return numIDs <= 1;  //One hive exists
		}

        /// <summary>
        /// Find the number of pieces pinned by the piece located at the given coordinates.
        /// </summary>
        /// <param name="hiveBoard">The current playing field</param>
        /// <param name="pinnerCoords">The current location of the piece being examined</param>
        /// <param name="coordsToIgnore">Coordinates which should be considered empty (more specifically, ignored).</param>
        /// <returns>The number of pieces pinned</returns>
        public static int GetNumPinnedByGivenCoords(HiveBoard hiveBoard, BoardCoord2D pinnerCoords, BoardCoord2D coordsToIgnore)
        {
			// The result is non-zero only when the pinner touches exactly one occupied space, that
			// space is not coordsToIgnore, and its bottom piece has a different owner from the
			// pinner's top piece.
			int numPinned = 0;

			BList<BoardCoord2D> coordsVisitedInHive = Factory<BList<BoardCoord2D>>.Create(hiveBoard.SpacesCount);
			//This is possibly a valid coord to continue the search!
			if (!hiveBoard.SpaceExists(pinnerCoords) || hiveBoard.GetSpace(pinnerCoords).IsEmpty())
			{
				return numPinned;
			}

			if (coordsToIgnore != null && coordsToIgnore == pinnerCoords)
			{
				//Ignore this!
				return numPinned;
			}

			// The pinner is marked visited first so the walk never turns back onto it.
			coordsVisitedInHive.Add(pinnerCoords);


			HiveSpace pinnerSpace = hiveBoard.GetSpace(pinnerCoords);

			//Check to see if it is being blocked by only one direction - if so, you are pinning the space between you and the blocker.  
			if (pinnerSpace.NumOccupiedAdjacentSpaces(hiveBoard) == 1)
			{
				//only one neighbor - then we know that it is pinning that neighbor!
				int neighborIndex = 0;
				BList<HiveSpace> adjacentSpaces = Factory<BList<HiveSpace>>.Create(1);
				pinnerSpace.GetContiguousOccupiedAdjacentSpaces(hiveBoard, adjacentSpaces);

				// With exactly one occupied neighbour, index 0 is expected to be that neighbour.
				HiveSpace visitSpace = adjacentSpaces[neighborIndex];
				BoardCoord2D visitCoords = visitSpace.Coord;
				//This is possibly a valid coord to continue the search!
				if (!hiveBoard.SpaceExists(visitCoords) || visitSpace.IsEmpty())
				{
					return numPinned;
				}

				if (coordsToIgnore != null && coordsToIgnore == visitCoords)
				{
					//Ignore this!
					return numPinned;
				}

				// The neighbour's bottom piece is compared against the pinner's top piece, so a
				// piece stacked on the pinner decides the pinner's side.
				if (visitSpace.GetBottomOccupant().Owner == pinnerSpace.GetTopOccupant().Owner)
				{
					//if the blocker and the pinner are the same color, then they aren't blocking!
					return numPinned;
				}

				//We know that the person in the direction ourselves from the pinner is the one that is blocking US, so we know
				//we don't have to check any of the other guys.
				coordsVisitedInHive.Add(visitCoords);
				// cameFrom points from the neighbour back to the pinner, so the recursion
				// continues away from it.
				HexDirection cameFrom = HexSpace.DirectionToGetFromAToB(visitCoords, pinnerCoords);

				//We check to see if we extend the hive further in the opposite direction of the pinner.
				numPinned = GetNumPinned_Recursion(hiveBoard, coordsVisitedInHive, visitCoords, cameFrom, coordsToIgnore);
			}

            return numPinned;
        }

        /// <summary>
        /// Traverse the hive to find the coords which are pinned by a search starting from the given coords.  This method
        /// considers every single space 'visited' to be a coord which has been pinned by that search.
        /// </summary>
        /// <param name="hiveBoard">The HiveBoard for this game.</param>
        /// <param name="coordsVisitedInHive">The list where all the coords visited will be stored.</param>
        /// <param name="coordsToProcess">The coords to explore to determine if there is a path around them</param>
        /// <param name="cameFrom">The direction we came from to get to these coords</param>
        /// <param name="coordsToIgnore">The void coords - we skip exploration there, as though they are empty.</param>
        /// <returns>The number of pinned coords</returns>
        private static int GetNumPinned_Recursion(HiveBoard hiveBoard, BList<BoardCoord2D> coordsVisitedInHive, BoardCoord2D coordsToProcess,
            HexDirection cameFrom, BoardCoord2D coordsToIgnore)
        {
            // A space is counted, and spread from, only when its bottom piece fails
            // ObeysOneHiveRule. A space that passes adds 0 and ends this branch.
            int numPinned = 0;

            HiveSpace currentSpace = hiveBoard.GetSpace(coordsToProcess);
			
			IHiveGamePiece currentSpacePiece = (IHiveGamePiece)currentSpace.GetBottomOccupant();
			if (!currentSpacePiece.ObeysOneHiveRule(hiveBoard, currentSpace))
			{
				//Every space that we visit here is definitely pinned.
				numPinned++;

                //We don't have to check for more than 3 occupied spaces - because if we don't find one space open from a Search that starts on
                //one of the spaces (ie: the next 3 CW or CCW, which fills all the spaces around this guy), we can't find any others.
                if (currentSpace.NumOccupiedAdjacentSpaces(hiveBoard) <= 3)
                {
					//Check all adjacent spaces to see if any space in the Hive is empty.
					BList<BoardCoord2D> untouchedCoords = Factory<BList<BoardCoord2D>>.Create(3);
					// Spreading stops at spaces with four or more occupied neighbours, though such
					// a space has already counted itself above.
					UntouchedCoordsFromDirection(coordsToProcess, cameFrom, untouchedCoords);

					foreach (BoardCoord2D coords in untouchedCoords)
					{
						HiveSpace visitSpace = hiveBoard.GetSpace(coords);

						if (coordsToIgnore != null && coordsToIgnore == coords)
						{
							continue;//ignore this coord
						}

						//We only care about valid coords that can be visited.
						if (!hiveBoard.SpaceExists(coords) || hiveBoard.GetSpace(coords).IsEmpty())
						{
							continue;//off the board, empty.  Move on.
						}

						if (coordsVisitedInHive.Contains(coords))
						{
							continue;//Already been processed in this run.
						}

						//If the color of the person on top is different from the person at the bottom, we've already added it, because we know
						//that it is locked and currently included in the process.  If the colors are the same, then we know that there is
						//a path around the blocker, and we continue it as though the top guy didn't exist.
						if (visitSpace.GetBottomOccupant().Owner == currentSpace.GetBottomOccupant().Owner)
						{
							//If the person is the SAME color, then they might not be blocked - so we need to check their neighbors.
							coordsVisitedInHive.Add(coords);
							// Only neighbours whose bottom piece has the same owner as this
							// space's bottom piece are followed. Others stay unvisited and
							// uncounted.
							HexDirection directionToPrior = HexSpace.DirectionToGetFromAToB(coords, coordsToProcess);
							numPinned += GetNumPinned_Recursion(hiveBoard, coordsVisitedInHive, coords, directionToPrior, coordsToIgnore);
						}
					}

					untouchedCoords.Dispose();
                }
            }

			return numPinned;
        }

        //Provided that you travelled to coords 'coords' going in direction 'cameFrom', these are the three coords that you have not passed over yet (they are the
        //coords that you didn't come across to get here).
        public static void UntouchedCoordsFromDirection(BoardCoord2D coords, HexDirection cameFrom, BList<BoardCoord2D> untouchedCoords)
        {
            // directions is indexed by the enum's int value, so the array order must match
            // HexDirection and run consecutively around the hexagon. For example, cameFrom at
            // index 5 gives (5+2)%6=1, (5+3)%6=2 and (5+4)%6=3.
            HexDirection[] directions = HexSpace.GetAllSurroundingDirections();

            //The three spaces that we have not touched on our way here are 2 (cameFrom + 2), 3 (cameFrom + 3) and 4 (cameFrom + 4)
            untouchedCoords.Add(HexSpace.CoordsInDirection(coords, directions[((int)cameFrom + 2).Mod(6)]));
            untouchedCoords.Add(HexSpace.CoordsInDirection(coords, directions[((int)cameFrom + 3).Mod(6)]));   //really the opposite of cameFrom, but this style works for calculating all three
            untouchedCoords.Add(HexSpace.CoordsInDirection(coords, directions[((int)cameFrom + 4).Mod(6)]));
        }

		//From a piece which is moving to the given Coords, it should not be able to use Freedom to Move in order to leap between spaces that hug its neighbor
		//(it needs to travel around the hive instead).
		private static BList<HexDirection> TOP_THREE_DIRECTIONS = Factory<BList<HexDirection>>.Create(new HexDirection[] { HexDirection.AboveLeft, HexDirection.AboveCenter, HexDirection.AboveRight });

		//This method assumes the coords DOES have a neigbor - so you should call NumNeighbors() > 0 to check this before you call it
		public static List<IBoardCoord> SharedNeighborCoordsWithDirection(BoardCoord2D coords, HexDirection neighborDirection)
		{
			// The result holds the two spaces touching both coords and its neighbour; their
			// occupancy is not checked. For example, neighborDirection at index 0 gives indices 1
			// and 5, and the -1 step relies on Mod wrapping to 5 where C#'s % would give -1.
			List<IBoardCoord> retVal = new List<IBoardCoord>(2);
			HexDirection[] directions = HexSpace.GetAllSurroundingDirections();

			//The two spaces that touch a direction are 1 from direction to get there and -1 from direction
            retVal.Add(HexSpace.CoordsInDirection(coords, directions[((int)neighborDirection + 1).Mod(6)]));
            retVal.Add(HexSpace.CoordsInDirection(coords, directions[((int)neighborDirection - 1).Mod(6)]));

			return retVal;
		}

	}
}
