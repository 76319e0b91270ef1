/*
 * Computes where a Grasshopper piece can move: from each occupied neighbour it jumps in a straight
 * line over the run of occupied spaces to the first empty or absent space beyond. GetValidMoves
 * builds the full list into a reused buffer and records why normal movement is blocked.
 * HasAtLeastOneMove runs the same scan but stops at the first hit, and IsValidMove checks one
 * destination through GetValidMoves. Each skips a stunned piece entirely and, after its own scan,
 * hands off to the Pillbug helpers for moves another piece can force, passing along the one-hive
 * result.
 */
using System;
using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.GamePieces
{
    public class Grasshopper : HiveGamePiece<Grasshopper>
    {
        /// <summary>
        /// Buffer shared by every GetValidMoves call on this piece: it is cleared at the start of
        /// each call and handed back as the result, so a list a caller holds changes on the next
        /// call, including the one IsValidMove makes.
        /// </summary>
        private BList<BoardCoord2D> validMoves = Factory<BList<BoardCoord2D>>.Create(6); // Maximum of 6 options

        [Obsolete]
        public Grasshopper()
            : base()
        {
        }

        public override HiveGamePieceType PieceType
        {
            get { return HiveGamePieceType.Grasshopper; }
        }

        /// <summary>
        /// Restriction starts as None and is overwritten with the reason normal movement is
        /// blocked; the Pillbug helper later receives it by ref and may change it again.
        /// </summary>
        public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> GetValidMoves(HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs, out MovementRestriction restriction)
        {
            this.validMoves.Clear();
            restriction = MovementRestriction.None;
            
            // A stunned piece gets no moves at all, not even Pillbug-powered ones, and only the
            // Pillbug_Stunned restriction.
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                // Null when the one-hive check is not run (not this player's piece, or not free to
                // move), otherwise that check's result; it is forwarded to the Pillbug helper
                // either way.
                Boolean? hasAllReqForAdvPillbugMove = null;

                if (this.Owner == playerWhoseTurnItIs)
                {
                    if (IsFreeToMoveFrom(board, mySpace)) // It's my turn, and this piece isn't trapped by a beetle/queen/queen-bee
                    {
                        hasAllReqForAdvPillbugMove = ObeysOneHiveRule(board, mySpace);
                        if (hasAllReqForAdvPillbugMove.Value)
                        {
                            BList<HiveSpace> pieces = Factory<BList<HiveSpace>>.Create(6);
                            // Fills pieces with the neighbours to jump over; the list comes from
                            // the Factory and is disposed once the loop ends.
                            mySpace.GetContiguousOccupiedAdjacentSpaces(board, pieces);

                            foreach (HiveSpace piece in pieces)
                            {
                                // The direction from this piece to the neighbour is the direction
                                // of the whole jump.
                                HexDirection returnedDirection = HexSpace.DirectionToGetFromAToB(mySpace.Coord, piece.Coord);
                                HiveSpace adjacentSpace = piece;
                                BoardCoord2D adjacentCoord;

                                // The first step already lands past the neighbour, so the
                                // neighbour itself is never a destination; stepping continues
                                // while the space exists and is occupied. Example: occupied spaces
                                // one and two steps east and an empty one three steps east give
                                // the three-step coordinate; a coordinate with no space on the
                                // board also ends the walk.
                                do
                                {
                                    adjacentCoord = HexSpace.CoordsInDirection(adjacentSpace.Coord, returnedDirection);
                                    adjacentSpace = board.GetSpace(adjacentCoord);
                                } while (adjacentSpace != null && !adjacentSpace.IsEmpty());

                                // Contains keeps each landing coordinate in the list only once.
                                if (IsFreeToMoveTo(board, mySpace, adjacentCoord) && !this.validMoves.Contains(adjacentCoord))
                                {
                                    this.validMoves.Add(adjacentCoord);
                                }
                            }

                            pieces.Dispose();
                        }
                        else
                        {
                            // Lifting this piece would break the one-hive rule, so no jump is
                            // offered.
                            restriction = HiveMovementRestriction.OneHiveRule;
                        }
                    }
                    else if (!board.QueenHasBeenPlaced((HivePlayerArmyType)mySpace.GetTopOccupant().Owner))
                    {
                        // IsFreeToMoveFrom fails either because the owner's queen is not placed,
                        // reported here, or because the piece is covered.
                        restriction = HiveMovementRestriction.Queen_Not_Placed_Yet;
                    }
                    else
                    {
                        // Reaching this branch means the queen is placed, so by IsFreeToMoveFrom
                        // the piece must be covered.
                        restriction = HiveMovementRestriction.FreedomToMove;
                    }
                }
                else
                {
                    // Not this player's piece: only Pillbug-powered moves added below can apply.
                    restriction = HiveMovementRestriction.NotOwner;
                }

                // Runs for every non-stunned case, including after a successful jump scan, adding
                // its moves into the same buffer; the nullable flag tells it whether the one-hive
                // check passed, failed or was skipped.
                Pillbug.AddValidPillbugPoweredMoves(this, board, mySpace, playerWhoseTurnItIs, validMoves, hasAllReqForAdvPillbugMove, ref restriction);
            }
            else
            {
                restriction = HiveMovementRestriction.Pillbug_Stunned;
            }

            return this.validMoves;
        }

        /// <summary>
        /// A Pillbug-powered destination gets the path the Pillbug helper builds; an ordinary jump
        /// appends only destCoords.
        /// </summary>
        public override void GetPathForMove(HiveBoard board, BoardCoord2D sourceCoords, BoardCoord2D destCoords, BList<BoardCoord2D> path, HivePlayerArmyType playerWhoseTurnItIs)
        {
            if (Pillbug.IsValidPillbugPoweredMove(this, board,this.Space, destCoords, playerWhoseTurnItIs))
            {
                Pillbug.GetPathForPillbugPoweredMove(board, sourceCoords, destCoords, path, playerWhoseTurnItIs);
            }
            else
            {
                path.Add(destCoords);
            }
        }

        /// <summary>
        /// Returns false for a stunned piece; otherwise true at the first free landing spot from
        /// the jump scan, and only when none is found does it ask the Pillbug helper.
        /// </summary>
        public override Boolean HasAtLeastOneMove(HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs)
        {
            Boolean canGrasshopperMove = false;

            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                Boolean? hasAllReqForAdvPillbugMove = null;

                if (this.Owner == playerWhoseTurnItIs && IsFreeToMoveFrom(board, mySpace))
                {
                    hasAllReqForAdvPillbugMove = ObeysOneHiveRule(board, mySpace);
                    if (hasAllReqForAdvPillbugMove.Value)
                    {
                        BList<HiveSpace> pieces = Factory<BList<HiveSpace>>.Create(6);
                        mySpace.GetContiguousOccupiedAdjacentSpaces(board, pieces);

                        foreach (HiveSpace piece in pieces)
                        {
                            HexDirection direction = HexSpace.DirectionToGetFromAToB(mySpace.Coord, piece.Coord);
                            HiveSpace adjacentSpace = piece;
                            BoardCoord2D adjacentCoord;

                            do
                            {
                                adjacentCoord = HexSpace.CoordsInDirection(adjacentSpace.Coord, direction);
                                adjacentSpace = board.GetSpace(adjacentCoord);
                            }
                            while (adjacentSpace != null && !adjacentSpace.IsEmpty());
                            
                            if (IsFreeToMoveTo(board, mySpace, adjacentCoord))
                            {
                                canGrasshopperMove = true;
                                // One free landing spot is enough; breaking here still reaches the
                                // Dispose after the loop.
                                break;
                            }
                        }

                        pieces.Dispose();
                    }
                }

                if (!canGrasshopperMove) { canGrasshopperMove = Pillbug.HasAtLeastOnePillbugPoweredMove(this, board, mySpace, playerWhoseTurnItIs, hasAllReqForAdvPillbugMove); }
            }

            return canGrasshopperMove;
        }

        /// <summary>
        /// A stunned piece is never valid. For this player's own piece the destination is looked up
        /// in GetValidMoves, which also refills the shared buffer; a miss, or another player's
        /// piece, is then checked against Pillbug-powered moves.
        /// </summary>
        public override bool IsValidMove(HiveBoard board, HiveSpace mySpace, BoardCoord2D destination, HivePlayerArmyType playerWhoseTurnItIs)
        {
            Boolean isValid = false;
                   
            if (mySpace.Coord != board.StunnedPieceLocation)
            {
                if (this.Owner == playerWhoseTurnItIs)
                {
                    MovementRestriction restriction = null;
                    // The restriction reported by this call is not used.
                    AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> validMoves = GetValidMoves(board, mySpace, playerWhoseTurnItIs, out restriction);

                    if (validMoves.Contains(destination))
                    {
                        isValid = true;
                    }
                }

                if (!isValid)
                {
                    isValid = Pillbug.IsValidPillbugPoweredMove(this, board, mySpace, destination, playerWhoseTurnItIs);
                }
            }
        
            return isValid;
        }

        public override bool IsFreeToMoveFrom(HiveBoard board, HiveSpace originalSpace)
        {
            // Short-circuits, so a covered piece fails without reading the top occupant's queen
            // status.
            return !IsCovered(originalSpace) && board.QueenHasBeenPlaced((HivePlayerArmyType)originalSpace.GetTopOccupant().Owner);
        }

        public override bool IsFreeToMoveTo(HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination)
        {
            Boolean isFreeToMoveTo = true;
            // Only occupancy is checked: a coordinate with no space on the board counts as free,
            // and originalSpace is not used.
            if (board.SpaceExists(destination) && !board.GetSpace(destination).IsEmpty())
            {
                isFreeToMoveTo = false;
            }
            return isFreeToMoveTo;
        }
    }
}
