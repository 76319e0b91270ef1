/*
 * Works out where a Beetle may move in Hive. GetValidMoves and HasAtLeastOneMove scan the piece's
 * six neighbours, IsValidMove checks a single destination, and GetPathForMove builds the route,
 * with each of them also falling back to Pillbug-powered moves. A normal move is refused at the
 * stunned location. Otherwise it needs the mover to own the piece, the piece to be uncovered with
 * its owner's queen placed, the one-hive rule to hold, and IsFreeToClimbTo to allow the step. That
 * step may go onto or off stacks unless both flanking cells form a gate higher than either end.
 */
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.GameCommon;

using System.Collections.Generic;

namespace AlreVan.BoardGames.Hive.GamePieces
{
    public class Beetle : HiveGamePiece<Beetle>
    {
        #region Properties

        public override HiveGamePieceType PieceType { get { return HiveGamePieceType.Beetle; } }

        #endregion
        #region Fields

        /// <summary>
        /// GetValidMoves returns this same instance, so a caller holding its result sees the list
        /// cleared and refilled by the next call.
        /// </summary>
        private BList<BoardCoord2D> validMoves = Factory<BList<BoardCoord2D>>.Create(6);

        #endregion
        #region Constructors

        [System.Obsolete]
        public Beetle()
        { }

        #endregion
        #region GetValidMoves

        public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> GetValidMoves(HiveBoard board
            , HiveSpace mySpace
            , HivePlayerArmyType playerWhoseTurnItIs
            , out MovementRestriction restriction)
        {
            // Starts at None and is overwritten with the first reason a normal move is blocked;
            // the Pillbug helper may change it again through its ref argument.
            restriction = BoardGameCommon.MovementRestriction.None;
            this.validMoves.Clear();

            // A piece on the stunned location gets no moves at all, not even Pillbug-powered ones.
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                // Left null whenever the one-hive check is never reached, so the Pillbug helper
                // can tell "not checked" apart from "checked and failed".
                bool? hive;

                hive = null;
                if (this.Owner == playerWhoseTurnItIs)
                {
                    if (this.IsFreeToMoveFrom(board, mySpace))
                    {
                        hive = ObeysOneHiveRule(board, mySpace);

                        if (hive.Value)
                        {
                            // The piece's Space link is cleared while the neighbours are tested
                            // and counted, and put back after the loop.
                            HiveSpace underneathPiece = this.Space;
                            this.Space = null;
                            BoardCoord2D coord;
                            for (int i = 0; i < mySpace.AdjacentCoords.Count; ++i)
                            {
                                coord = mySpace.AdjacentCoords[i];

                                if (IsFreeToMoveTo(board, mySpace, coord)
                                    && !this.validMoves.Contains(coord))
                                {
                                    bool disposeHiveSpace = false;
                                    // Empty cells have no HiveSpace on the board, so a temporary
                                    // one is created only to count its occupied neighbours and is
                                    // disposed straight after.
                                    HiveSpace hiveSpace = board.GetSpace(coord);
                                    if (hiveSpace == null)
                                    {
                                        hiveSpace = Factory<HiveSpace>.Create(coord);
                                        disposeHiveSpace = true;
                                    }

                                    // If the beetle is alone on its cell, one occupied neighbour
                                    // is tolerated, since its own origin borders every adjacent
                                    // target. The target then needs at least 2 occupied
                                    // neighbours; from a 3-high stack the threshold is 0, so 1
                                    // neighbour is enough.
                                    int ignorAbleLevel = mySpace.NumOccupants > 1 ? 0 : 1;
                                    if (hiveSpace.NumOccupiedAdjacentSpaces(board) > ignorAbleLevel)
                                        this.validMoves.Add(coord);

                                    if (disposeHiveSpace)
                                        hiveSpace.Dispose();
                                }
                            }

                            this.Space = underneathPiece;
                        }
                        else
                            restriction = HiveMovementRestriction.OneHiveRule;
                    }
                    else
                    {
                        // Reached when the piece is covered or its owner's queen is unplaced; the
                        // unplaced queen is reported in preference to FreedomToMove.
                        if (!board.QueenHasBeenPlaced((HivePlayerArmyType)mySpace.GetTopOccupant().Owner))
                            restriction = HiveMovementRestriction.Queen_Not_Placed_Yet;
                        else
                            restriction = HiveMovementRestriction.FreedomToMove;
                    }
                }
                else
                    restriction = HiveMovementRestriction.NotOwner;

                // Runs for owned and unowned pieces alike, appending moves that a Pillbug power
                // provides into the same list and possibly replacing the restriction.
                Pillbug.AddValidPillbugPoweredMoves(
                        this,
                        board,
                        mySpace,
                        playerWhoseTurnItIs,
                        this.validMoves,
                        hive,
                        ref restriction);
            }
            else
                restriction = HiveMovementRestriction.Pillbug_Stunned;

            return this.validMoves;
        }
        #endregion
        #region HasAtLeastOneMove

        /// <summary>
        /// Applies the same tests as GetValidMoves but stops at the first reachable neighbour,
        /// reports no restriction and leaves the validMoves list untouched.
        /// </summary>
        public override bool HasAtLeastOneMove(HiveBoard board
            , HiveSpace mySpace
            , HivePlayerArmyType playerWhoseTurnItIs)
        {
            bool hasAtLeastOneMove = false;
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                bool? hive = null;
                if (this.Owner == playerWhoseTurnItIs && this.IsFreeToMoveFrom(board, mySpace))
                {
                    hive = ObeysOneHiveRule(board, mySpace);

                    if (hive.Value)
                    {
                        HiveSpace underneathPiece = this.Space;
                        this.Space = null;
                        foreach (BoardCoord2D coord in mySpace.AdjacentCoords.GetRange(0, mySpace.AdjacentCoords.Count))
                        {
                            if (IsFreeToMoveTo(board, mySpace, coord))
                            {
                                bool disposeHiveSpace = false;
                                HiveSpace hiveSpace = board.GetSpace(coord);
                                if (hiveSpace == null)
                                {
                                    hiveSpace = Factory<HiveSpace>.Create(coord);
                                    disposeHiveSpace = true;
                                }

                                int ignorAbleLevel = mySpace.NumOccupants > 1 ? 0 : 1;
                                int hasNeighbors = hiveSpace.NumOccupiedAdjacentSpaces(board);

                                // The temporary space is disposed before the comparison because
                                // only its neighbour count is needed.
                                if (disposeHiveSpace)
                                    hiveSpace.Dispose();

                                if (hasNeighbors > ignorAbleLevel)
                                {
                                    hasAtLeastOneMove = true;
                                    break;
                                }
                            }
                        }

                        this.Space = underneathPiece;
                    }
                }

                // Pillbug power is consulted only when no normal move was found, which includes
                // the case where the mover does not own this piece.
                if (!hasAtLeastOneMove)
                    hasAtLeastOneMove = Pillbug.HasAtLeastOnePillbugPoweredMove(
                        this,
                        board,
                        mySpace,
                        playerWhoseTurnItIs,
                        hive);
            }

            return hasAtLeastOneMove;
        }

        #endregion
        #region GetPathForMove

        /// <summary>
        /// A Pillbug-powered move gets its path from Pillbug; a normal beetle move is one step, so
        /// only the destination is appended. The Pillbug test uses this.Space rather than
        /// sourceCoords.
        /// </summary>
        public override void GetPathForMove(HiveBoard board
            , BoardCoord2D sourceCoords
            , BoardCoord2D destCoords
            , BList<BoardCoord2D> path
            , HivePlayerArmyType playerWhoseTurnItIs)
        {
            if (Pillbug.IsValidPillbugPoweredMove(this, board, this.Space, destCoords, playerWhoseTurnItIs))
                Pillbug.GetPathForPillbugPoweredMove(board, sourceCoords, destCoords, path, playerWhoseTurnItIs);
            else
                path.Add(destCoords);
        }

        #endregion
        #region IsValidMove

        public override bool IsValidMove(HiveBoard board
            , HiveSpace mySpace
            , BoardCoord2D destination
            , HivePlayerArmyType playerWhoseTurnItIs)
        {
            bool valid = false;
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                // Cheap checks such as ownership, distinct cells and adjacency short-circuit
                // before the freedom and one-hive checks.
                if (this.Owner == playerWhoseTurnItIs
                    && mySpace.Coord != destination
                    && BoardGameCommon.HexSpace.AreAdjacent(mySpace.Coord, destination)
                    && IsFreeToMoveTo(board, mySpace, destination)
                    && IsFreeToMoveFrom(board, mySpace)
                    && ObeysOneHiveRule(board, mySpace))
                {

                    bool disposeHiveSpace = false;
                    HiveSpace destinationHiveSpace = board.GetSpace(destination);
                    if (destinationHiveSpace == null)
                    {
                        destinationHiveSpace = Factory<HiveSpace>.Create(destination);
                        disposeHiveSpace = true;
                    }

                    BList<HiveSpace> list = Factory<BList<HiveSpace>>.Create(6);

                    // The destination must touch at least one occupied space other than the
                    // beetle's origin. The origin is removed from the list only when the beetle is
                    // alone there, because a stacked origin stays occupied after the move.
                    destinationHiveSpace.GetContiguousOccupiedAdjacentSpaces(board, list);

                    if (mySpace.NumOccupants <= 1)
                        list.Remove(mySpace);

                    if (list.Count > 0)
                        valid = true;

                    list.Dispose();

                    if (disposeHiveSpace)
                        destinationHiveSpace.Dispose();
                }

                if (!valid)
                    valid = Pillbug.IsValidPillbugPoweredMove(this, board, mySpace, destination, playerWhoseTurnItIs);
            }

            return valid;
        }
        #endregion

        /// <summary>
        /// The piece can leave only if nothing is stacked on it and the owner of the top occupant
        /// has placed a queen.
        /// </summary>
        public override bool IsFreeToMoveFrom(HiveBoard board, HiveSpace originalSpace)
        {
            return !IsCovered(originalSpace) && board.QueenHasBeenPlaced((HivePlayerArmyType)originalSpace.GetTopOccupant().Owner);
        }
        public override bool IsFreeToMoveTo(HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination)
        {
            return IsFreeToClimbTo(board, originalSpace, destination);
        }
        public static bool IsFreeToClimbTo(HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination)
        {
            // Takes the starting level from the piece's current stack height.
            return IsFreeToClimbTo(board, originalSpace, destination, null);
        }
        public static bool IsFreeToClimbTo(HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination, int? originalLevel)
        {
            bool freeToClimb = true;

            HiveSpace destinationSpace = board.GetSpace(destination);
            int destinationLevel = destinationSpace == null ? 0 : destinationSpace.NumOccupants;
            BList<BoardCoord2D> bottleNecks = Factory<BList<BoardCoord2D>>.Create(2);
            // Fills bottleNecks with the two cells that flank the step from the origin towards the
            // destination.
            HexSpace.SharedNeighborCoordsWithDirection(originalSpace.Coord, HexSpace.DirectionToGetFromAToB(originalSpace.Coord, destination), bottleNecks);

            bool bottleneckHigherThanOriginal = true;
            bool bottleneckHigherThanDestination = true;

            // The level below the moving piece: 0 for a lone piece on the ground, 1 for a piece on
            // top of a two-piece stack.
            int originalHeight = originalLevel != null ? originalLevel.Value : originalSpace.NumOccupants - 1;

            HiveSpace bottleneckSpace;
            int bottleneckLevel;
            foreach (BoardCoord2D bottleneckCoord in bottleNecks)
            {
                bottleneckSpace = board.GetSpace(bottleneckCoord);
                bottleneckLevel = bottleneckSpace == null ? 0 : bottleneckSpace.NumOccupants;
                // Each flag stays true only while every bottleneck is strictly higher than that
                // end of the move.
                if (destinationLevel >= bottleneckLevel)
                    bottleneckHigherThanDestination = false;
                if (originalHeight >= bottleneckLevel)
                    bottleneckHigherThanOriginal = false;

            }

            bottleNecks.Dispose();

            // A lone ground beetle (height 0) moving to an empty cell between two single pieces is
            // blocked, because both bottlenecks are at level 1, above 0 and 0. If one flank were
            // empty, the move would go to the ground-sliding check at level 1. From height 0 onto
            // a level-1 cell with flanks at 1 and 2, the climb is allowed.
            if (bottleneckHigherThanOriginal && bottleneckHigherThanDestination)
                freeToClimb = false;
            else if (originalHeight >= destinationLevel)
                freeToClimb = HiveGamePiece.IsFreeToMoveTo_Static(board, originalSpace, destination, originalHeight + 1);
            else
                freeToClimb = true;

            return freeToClimb;
        }
    }
}
