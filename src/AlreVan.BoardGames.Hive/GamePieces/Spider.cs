/*
 * Computes the legal moves of the Hive spider, a piece that travels exactly three sliding steps
 * around the edge of the hive. The recursive FindAllSpiderPathsOfLength enumerates every path of a
 * start hex plus three steps. GetValidMoves, HasAtLeastOneMove and GetPathForMove each run it from
 * the spider's space and use the paths' endpoints, their count or the matching route. Each entry
 * point first rejects a stunned piece, then checks ownership, freedom to move and the one-hive
 * rule, and finally asks Pillbug for moves made on the spider's behalf. GetValidMoves returns the
 * validMoves field itself, so that list is cleared and refilled on every later call, including the
 * one IsValidMove makes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;

namespace AlreVan.BoardGames.Hive.GamePieces
{
    public class Spider : HiveGamePiece<Spider>
    {
        public override HiveGamePieceType PieceType { get { return HiveGamePieceType.Spider; } }
        /// <summary>
        /// Result buffer reused by GetValidMoves; because the field itself is returned, a caller
        /// holding the list sees it change the next time any move query runs on this spider.
        /// </summary>
        private BList<BoardCoord2D> validMoves = Factory<BList<BoardCoord2D>>.Create(4);

        [Obsolete]
        public Spider()
        {
        }

        public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> GetValidMoves(HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs, out MovementRestriction restriction)
        {
            restriction = MovementRestriction.None;

            validMoves.Clear();
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                // Stays null when the ownership or freedom-to-move checks fail, so the Pillbug
                // helper receives null when the one-hive rule was never evaluated.
                bool? obeysOneHiveRule = null;
                if (Owner == playerWhoseTurnItIs)
                {
                    if (IsFreeToMoveFrom(board, mySpace))
                    {
                        obeysOneHiveRule = ObeysOneHiveRule(board, mySpace);
                        if (obeysOneHiveRule.Value)
                        {
                            BList<BoardCoord2D> workPath = Factory<BList<BoardCoord2D>>.Create();
                            BList<BList<BoardCoord2D>> validMovePaths = Factory<BList<BList<BoardCoord2D>>>.Create(4);
                            // Every recorded path holds the start coord plus three steps, four
                            // coords in all, so its last entry is a destination; different paths
                            // can end on the same hex, which is why endpoints are de-duplicated
                            // below.
                            FindAllSpiderPathsOfLength(board, workPath, mySpace, 3, mySpace.Coord, validMovePaths);
                            workPath.Dispose();

                            foreach (BList<BoardCoord2D> path in validMovePaths)
                            {
                                if (path.Count > 0)
                                {
                                    BoardCoord2D coord = path[path.Count - 1];
                                    if (!validMoves.Contains(coord))
                                    {
                                        validMoves.Add(coord);
                                    }
                                }
                                // Every path list is disposed after its endpoint is read, whether
                                // or not the endpoint was new.
                                path.Dispose();
                            }
                            validMovePaths.Dispose();
                        }
                        else
                        {
                            restriction = HiveMovementRestriction.OneHiveRule;
                        }
                    }
                    else if (!board.QueenHasBeenPlaced((HivePlayerArmyType)mySpace.GetTopOccupant().Owner))
                    {
                        // Reached when the piece is not free to move from its space; the reported
                        // reason depends on whether the queen of the top occupant's owner is on
                        // the board yet.
                        restriction = HiveMovementRestriction.Queen_Not_Placed_Yet;
                    }
                    else
                    {
                        restriction = HiveMovementRestriction.FreedomToMove;
                    }
                }
                else
                {
                    restriction = HiveMovementRestriction.NotOwner;
                }

                // Runs after every branch above, including not-owner and blocked cases, so
                // pillbug-powered moves can be added to the list even when the spider cannot move
                // itself.
                Pillbug.AddValidPillbugPoweredMoves(this, board, mySpace, playerWhoseTurnItIs, validMoves, obeysOneHiveRule, ref restriction);
            }
            else
            {
                restriction = HiveMovementRestriction.Pillbug_Stunned;
            }

            return validMoves;
        }

        public override bool ProbablyHasAtLeastOneMove(HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs)
        {
            bool hasOne = false;
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                bool? obeysOneHiveRule = null;
                if (Owner == playerWhoseTurnItIs && IsFreeToMoveFrom(board, mySpace))
                {
                    obeysOneHiveRule = ObeysOneHiveRule(board, mySpace);
                    if (obeysOneHiveRule.Value)
                    {
                        // Only a first step is tested: some surrounding hex the piece is free to
                        // move to that touches an occupied hex other than the spider's own. Later
                        // steps are not checked, so true may be a false positive;
                        // HasAtLeastOneMove runs the full three-step search instead.
                        foreach (BoardCoord2D coord in HexSpace.GetAllSurroundingCoordinates(mySpace.Coord))
                        {
                            if (mySpace.Coord != coord &&
                                IsFreeToMoveTo(board, mySpace, coord))
                            {
                                int numContigs = 0;

                                bool disposeSpace = false;
                                HiveSpace space = board.GetSpace(coord);
                                // A coordinate absent from the board gets a temporary HiveSpace so
                                // its AdjacentCoords can be read; it is disposed before the result
                                // is used.
                                if (space == null)
                                {
                                    space = Factory<HiveSpace>.Create(coord);
                                    disposeSpace = true;
                                }

                                for (int index = 0; index < space.AdjacentCoords.Count; index++)
                                {
                                    BoardCoord2D adjCoord = space.AdjacentCoords[index];
                                    HiveSpace adjSpace = board.GetSpace(adjCoord);
                                    // The spider's own space is excluded because it will be
                                    // vacated, so a hex touching only the spider does not count as
                                    // touching the hive.
                                    if (adjSpace != null &&
                                        adjSpace.IsEmpty() == false &&
                                        adjCoord != mySpace.Coord)
                                    {
                                        ++numContigs;
                                        break;
                                    }
                                }

                                if (disposeSpace)
                                {
                                    space.Dispose();
                                }

                                if (numContigs > 0)
                                {
                                    hasOne = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (!hasOne)
                {
                    // Also reached when the piece is stunned-free but not owned by the current
                    // player, or is blocked, giving the pillbug a chance to move it.
                    hasOne = Pillbug.HasAtLeastOnePillbugPoweredMove(this, board, mySpace, playerWhoseTurnItIs, obeysOneHiveRule);
                }
            }

            return hasOne;
        }

        public override bool HasAtLeastOneMove(HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs)
        {
            bool hasOne = false;
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                bool? obeysOneHiveRule = null;
                if (Owner == playerWhoseTurnItIs && IsFreeToMoveFrom(board, mySpace))
                {
                    obeysOneHiveRule = ObeysOneHiveRule(board, mySpace);
                    if (obeysOneHiveRule.Value)
                    {
                        BList<BoardCoord2D> workPath = Factory<BList<BoardCoord2D>>.Create();
                        BList<BList<BoardCoord2D>> allSpiderPathsOfLength3 = Factory<BList<BList<BoardCoord2D>>>.Create(4);
                        // Only the number of paths matters here; the lists are disposed right
                        // after counting.
                        FindAllSpiderPathsOfLength(board, workPath, mySpace, 3, mySpace.Coord, allSpiderPathsOfLength3);
                        workPath.Dispose();
                        hasOne = allSpiderPathsOfLength3.Count > 0;
                        foreach (BList<BoardCoord2D> list in allSpiderPathsOfLength3)
                        {
                            list.Dispose();
                        }
                        allSpiderPathsOfLength3.Dispose();
                    }
                }
                if (!hasOne)
                {
                    hasOne = Pillbug.HasAtLeastOnePillbugPoweredMove(this, board, mySpace, playerWhoseTurnItIs, obeysOneHiveRule);
                }
            }

            return hasOne;
        }

        public override void GetPathForMove(HiveBoard board, BoardCoord2D sourceCoords, BoardCoord2D destCoords, BList<BoardCoord2D> path, HivePlayerArmyType playerWhoseTurnItIs)
        {
            //is it a pill bug powered move?
            if (Pillbug.IsValidPillbugPoweredMove(this, board, Space, destCoords, playerWhoseTurnItIs))
            {
                // The pillbug check uses the piece's Space property rather than sourceCoords.
                Pillbug.GetPathForPillbugPoweredMove(board, sourceCoords, destCoords, path, playerWhoseTurnItIs);
                return;
            }

            //else a normal spider move
            int numStepsToAllow = 3;
            BList<BoardCoord2D> workPath = Factory<BList<BoardCoord2D>>.Create();
            HiveSpace currentSpace = board.GetSpace(sourceCoords);
            BList<BList<BoardCoord2D>> allSpiderPathsOfLength3 = Factory<BList<BList<BoardCoord2D>>>.Create(4);
            // sourceCoords doubles as coordsToIgnore, so the spider's starting hex is treated as
            // empty throughout the search.
            FindAllSpiderPathsOfLength(board, workPath, currentSpace, numStepsToAllow, sourceCoords, allSpiderPathsOfLength3);
            workPath.Dispose();
            foreach (BList<BoardCoord2D> path2 in allSpiderPathsOfLength3)
            {
                if (path2.Count > 0)
                {
                    BoardCoord2D coord = path2[path2.Count - 1];
                    if (coord == destCoords)
                    {
                        // On a match the caller's list is replaced and the start coord removed,
                        // leaving only the three hexes stepped on; if no path ends at destCoords,
                        // path is left as it was.
                        path.Clear();
                        path2.CopyTo(path);
                        path.Remove(path[0]);
                        break;
                    }
                }
                path2.Dispose();
            }
            allSpiderPathsOfLength3.Dispose();
        }

        /// <summary>
        /// Depth-first search that appends to allSpiderPathsOfLength a copy of every path from
        /// currentSpace that takes exactly stepsToAllow further sliding steps onto empty hexes.
        /// </summary>
        private void FindAllSpiderPathsOfLength(HiveBoard board, BList<BoardCoord2D> pathSoFar, HiveSpace currentSpace, int stepsToAllow, BoardCoord2D coordsToIgnore, BList<BList<BoardCoord2D>> allSpiderPathsOfLength)
        {
            pathSoFar.Add(currentSpace.Coord);
            // Example with stepsToAllow 3: the start is added and the count drops to 2, then steps
            // one, two and three drop it to 1, 0 and -1; only at -1 is the path recorded, so it
            // holds four coords.
            --stepsToAllow;
            if (stepsToAllow < 0)
            {
                allSpiderPathsOfLength.Add(Factory<BList<BoardCoord2D>>.Copy(pathSoFar));
                return;
            }

            AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> adjacentCoords = currentSpace.GetContiguousAdjacentCoords();
            for (int index = 0; index < adjacentCoords.Count; index++)
            {
                BoardCoord2D coord = adjacentCoords[index];
                // Hexes already on this path are skipped, so a path never revisits a hex, its
                // start included, and cannot double back.
                if (!pathSoFar.Contains(coord))
                {
                    HiveSpace space = board.GetSpace(coord);
                    // The target hex must be empty or not yet on the board; coordsToIgnore lets
                    // the spider's own vacated hex count as empty.
                    if (space == null || space.IsEmpty() || coord == coordsToIgnore)
                    {
                        bool disposeSpace = false;
                        if (space == null)
                        {
                            space = Factory<HiveSpace>.Create(coord);
                            disposeSpace = true;
                        }

                        // The two hexes flanking the move from currentSpace to coord decide
                        // whether the step slides along the hive.
                        HexDirection direction = HexSpace.DirectionToGetFromAToB(currentSpace.Coord, coord);
                        BList<BoardCoord2D> sharedNeighborCoords = Factory<BList<BoardCoord2D>>.Create(2);
                        HexSpace.SharedNeighborCoordsWithDirection(currentSpace.Coord, direction, sharedNeighborCoords);

                        int numNonEmptySpaces = 0;
                        foreach (BoardCoord2D sharedCoord in sharedNeighborCoords)
                        {
                            HiveSpace sharedSpace = board.GetSpace(sharedCoord);
                            if (sharedSpace != null &&
                                sharedSpace.IsEmpty() == false &&
                                sharedCoord != coordsToIgnore)
                            {
                                ++numNonEmptySpaces;
                            }
                        }
                        sharedNeighborCoords.Dispose();

                        // Exactly one occupied flanking hex is required: zero would mean the
                        // spider leaves contact with the hive, and two would mean squeezing
                        // through a gate. For example, if both flanks hold pieces,
                        // numNonEmptySpaces is 2 and the step is rejected.
                        if (numNonEmptySpaces == 1)
                        {
                            // The recursive call appends to the list it receives, so each branch
                            // gets its own copy and sibling branches never see each other's steps.
                            BList<BoardCoord2D> workPath = Factory<BList<BoardCoord2D>>.Create(pathSoFar.Count);
                            pathSoFar.CopyTo(workPath);
                            BList<BList<BoardCoord2D>> allHigherPaths = Factory<BList<BList<BoardCoord2D>>>.Create(4);
                            FindAllSpiderPathsOfLength(board, workPath, space, stepsToAllow, coordsToIgnore, allHigherPaths);
                            workPath.Dispose();
                            foreach (BList<BoardCoord2D> higherPath in allHigherPaths)
                            {
                                // Paths from the deeper call are copied into the caller's result
                                // and the originals disposed, so every list in the result is owned
                                // by the caller.
                                allSpiderPathsOfLength.Add(Factory<BList<BoardCoord2D>>.Copy(higherPath));
                                higherPath.Dispose();
                            }
                            allHigherPaths.Dispose();
                        }

                        // Only the temporary space created above is disposed; spaces taken from
                        // the board are left alone.
                        if (disposeSpace)
                        {
                            space.Dispose();
                        }
                    }
                }
            }
        }

        public override bool IsValidMove(HiveBoard board, HiveSpace mySpace, BoardCoord2D destination, HivePlayerArmyType playerWhoseTurnItIs)
        {
            bool isValid = false;
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                if (Owner == playerWhoseTurnItIs)
                {
                    MovementRestriction restrictionHack;
                    // GetValidMoves already adds pillbug-powered moves and refills the shared
                    // validMoves buffer; the restriction it reports is discarded.
                    AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> movesList = GetValidMoves(board, mySpace, playerWhoseTurnItIs, out restrictionHack);
                    isValid = movesList.Contains(destination);
                }

                // Also reached when the current player does not own the spider, since a pillbug
                // may still move it.
                if (!isValid)
                {
                    isValid = Pillbug.IsValidPillbugPoweredMove(this, board, mySpace, destination, playerWhoseTurnItIs);
                }
            }

            return isValid;
        }
    }
}
