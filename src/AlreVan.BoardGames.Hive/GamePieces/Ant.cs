/*
 * Works out where a Hive ant may move: empty spaces it can reach by sliding around the outside of
 * the hive, plus moves a pillbug can power. GetValidMoves collects empty spaces that border
 * occupied ones, then confirms they can be reached with FindShortestAntPathToDest, a depth-first
 * search that only steps between spaces where exactly one flanking space is occupied. IsValidMove
 * and GetPathForMove run the same search for a single destination, while HasAtLeastOneMove uses a
 * cheaper check of the ant's own neighbours only. Every public entry point first rejects a stunned
 * piece and falls back to the Pillbug helpers.
 */
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive.GamePieces
{
    public class Ant : HiveGamePiece<Ant>
    {
        /// <summary>
        /// Reused result buffer for GetValidMoves, cleared at the start of each call and returned
        /// directly, so a list obtained from one call is overwritten by the next call on the same
        /// Ant.
        /// </summary>
        private BList<BoardCoord2D> validMoves = Factory<BList<BoardCoord2D>>.Create( 50 );
        public override HiveGamePieceType PieceType
        {
            get { return HiveGamePieceType.Ant; }
        }

        [System.Obsolete]
        public Ant()
        {
        }

        /// <summary>
        /// Builds the ant's move list and reports in restriction why the ant cannot move, if that
        /// is the case; pillbug-powered moves are appended at the end whatever the outcome of the
        /// ant's own checks.
        /// </summary>
        public override IReadOnlyList<BoardCoord2D> GetValidMoves( HiveBoard board
            , HiveSpace mySpace
            , HivePlayerArmyType playerWhoseTurnItIs
            , out MovementRestriction restriction )
        {
            // Stays None on the success path; each failed precondition below overwrites it with
            // its own reason.
            restriction = MovementRestriction.None;
            validMoves.Clear();
            if ( mySpace.Coord != board.StunnedPieceLocation )
            {
                // Null means the one-hive check was never evaluated, which is passed on as such to
                // the pillbug helper.
                bool? obeysOneHive = null;
                if ( Owner == playerWhoseTurnItIs )
                {
                    if ( IsFreeToMoveFrom( board, mySpace ) )
                    {
                        obeysOneHive = ObeysOneHiveRule( board, mySpace );
                        if ( obeysOneHive.Value )
                        {
                            BList<BoardCoord2D> allTargetSpoaces = Factory<BList<BoardCoord2D>>.Create( 50 );
                            BList<BoardCoord2D> spacesWithOccupants = Factory<BList<BoardCoord2D>>.Create( board.SpacesCount );
                            // Occupied coordinates are gathered up front so the candidate scan
                            // below walks only spaces that hold pieces.
                            foreach ( var kvp in board.SpacesDict )
                            {
                                if ( kvp.Value.NumOccupants > 0 )
                                {
                                    spacesWithOccupants.Add( kvp.Key );
                                }
                            }

                            foreach ( BoardCoord2D neighbor in spacesWithOccupants )
                            {
                                // The ant's own space is skipped as a source, so a space that
                                // touches only the ant does not become a candidate, because it
                                // would be cut off once the ant leaves.
                                if ( !neighbor.Equals( mySpace.Coord ) )
                                {
                                    HiveSpace neigborSpace = board.GetSpace( neighbor );

                                    for ( int i = 0; i < neigborSpace.AdjacentCoords.Count; i++ )
                                    {
                                        BoardCoord2D possibleDest = neigborSpace.AdjacentCoords[i];
                                        HiveSpace possibleDestSpace = board.GetSpace( possibleDest );

                                        if ( !allTargetSpoaces.Contains( possibleDest ) )
                                        {
                                            // A null space is a coordinate not yet on the board
                                            // and counts as open; the ant's own coordinate is
                                            // never a destination.
                                            if ( possibleDestSpace == null || (possibleDestSpace.IsEmpty() && !possibleDest.Equals( mySpace.Coord )) )
                                            {
                                                allTargetSpoaces.Add( possibleDest );
                                            }
                                        }
                                    }
                                }
                            }

                            spacesWithOccupants.Dispose();

                            foreach ( BoardCoord2D possibleDest in allTargetSpoaces )
                            {
                                // Cheap gap check first, so the recursive search runs only for
                                // destinations with room to slide in.
                                if ( IsFreeToMoveTo( board, mySpace, possibleDest ) )
                                {
                                    BList<BoardCoord2D> neighborsOfDest = Factory<BList<BoardCoord2D>>.Create();
                                    BSet<BoardCoord2D> pathSoFar = Factory<BSet<BoardCoord2D>>.Create();
                                    BList<BoardCoord2D> tempShortestPath = Factory<BList<BoardCoord2D>>.Create();
                                    // Argument order matters: neighborsOfDest is the search's path
                                    // buffer and the set named pathSoFar is its visited set, which
                                    // ends up holding every space the search stepped into.
                                    FindShortestAntPathToDest( board, neighborsOfDest, mySpace, possibleDest, mySpace.Coord, pathSoFar, tempShortestPath );
                                    // A non-empty result means this destination was reached by a
                                    // legal chain of slides.
                                    if ( tempShortestPath.Count > 0 )
                                    {
                                        validMoves.Add( possibleDest );

                                        // Each coordinate in the visited set was entered by a
                                        // legal slide from the start, so all of them except the
                                        // ant's own space are also reachable and are added without
                                        // a separate search.
                                        for ( int i = 0; i < pathSoFar.Count; i++ )
                                        {
                                            BoardCoord2D neighbor = pathSoFar[i];

                                            if ( neighbor != mySpace.Coord )
                                            {
                                                validMoves.Add( pathSoFar[i] );
                                            }
                                        }

                                        // because we've just successfully followed the full path to at least ONE destination,
                                        // roll through any remaining spaces that we haven't reached yet and check them individually.
                                        foreach ( BoardCoord2D coordVisited in validMoves )
                                        {
                                            // Dropping already-confirmed coordinates keeps them
                                            // from being validated a second time below.
                                            allTargetSpoaces.Remove( coordVisited );
                                        }

                                        if ( allTargetSpoaces.Count <= 0 )
                                        {
                                            break;
                                        }

                                        // Each candidate the first search never touched gets its
                                        // own full IsValidMove check, which runs a fresh search
                                        // per destination.
                                        foreach ( BoardCoord2D remainingFirstSpace in allTargetSpoaces )
                                        {
                                            if ( IsValidMove( board, mySpace, remainingFirstSpace, playerWhoseTurnItIs ) )
                                            {
                                                validMoves.Add( remainingFirstSpace );
                                            }
                                        }
                                        // The remaining candidates were all settled above, so the
                                        // outer loop over candidates ends after the first
                                        // destination that is reached.
                                        break;
                                    }
                                    // If the tempShortestPath has a Count of zero at this point, this space has absolutely no way to get
                                    // to it, so we can discard it and move onto the next one
                                    tempShortestPath.Dispose();
                                    // Reached only for a candidate that could not be reached; its
                                    // buffers are released before the next candidate is tried.
                                    neighborsOfDest.Dispose();
                                    pathSoFar.Dispose();
                                }
                            }
                            allTargetSpoaces.Dispose();
                        }
                        else
                        {
                            restriction = HiveMovementRestriction.OneHiveRule;
                        }
                    }
                    else
                    {
                        // Not free to move from its space: reports a missing queen for the top
                        // piece's owner ahead of the general freedom-to-move reason.
                        if ( !board.QueenHasBeenPlaced( (HivePlayerArmyType)mySpace.GetTopOccupant().Owner ) )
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
                // restriction is passed by ref so the Pillbug helper can replace it when it adds
                // moves; validMoves receives those moves directly.
                Pillbug.AddValidPillbugPoweredMoves( this, board, mySpace, playerWhoseTurnItIs, validMoves, obeysOneHive, ref restriction );
            }
            else
            {
                restriction = HiveMovementRestriction.Pillbug_Stunned;
            }
            // Returns the shared field itself, not a copy.
            return validMoves;
        }

        /// <summary>
        /// Fills path with the steps from sourceCoords to destCoords, without the source itself,
        /// using the pillbug route when the move is pillbug-powered.
        /// </summary>
        public override void GetPathForMove( HiveBoard board, BoardCoord2D sourceCoords, BoardCoord2D destCoords, BList<BoardCoord2D> path, HivePlayerArmyType playerWhoseTurnItIs )
        {
            // The pillbug check uses the piece's current Space, while the ant search below starts
            // from sourceCoords.
            if ( Pillbug.IsValidPillbugPoweredMove( this, board, Space, destCoords, playerWhoseTurnItIs ) )
            {
                Pillbug.GetPathForPillbugPoweredMove( board, sourceCoords, destCoords, path, playerWhoseTurnItIs );
            }
            else
            {
                // temp list just so we can pass in the path being generated so far.
                BList<BoardCoord2D> pathSoFar = Factory<BList<BoardCoord2D>>.Create();
                BSet<BoardCoord2D> spacesAlreadyCovered = Factory<BSet<BoardCoord2D>>.Create();

                HiveSpace currentSpace = board.GetSpace( sourceCoords );
                // sourceCoords is also the coordinate to ignore, so the start counts as empty once
                // the ant leaves it.
                FindShortestAntPathToDest( board
                    , pathSoFar
                    , currentSpace
                    , destCoords
                    , sourceCoords
                    , spacesAlreadyCovered
                    , path );
                pathSoFar.Dispose();
                spacesAlreadyCovered.Dispose();
                // The search adds its starting space first, so path[0] is the source and is
                // removed to leave only the steps taken.
                path.Remove( path[0] );
            }
        }

        /// <summary>
        /// Depth-first search over empty spaces that copies into shortestPath the path from
        /// currentSpace to destCoords; an empty shortestPath means no route. coordsOfSpaceToIgnore
        /// is treated as empty both as a step and as a flank.
        /// </summary>
        void FindShortestAntPathToDest( HiveBoard board
            , BList<BoardCoord2D> pathSoFar
            , HiveSpace currentSpace
            , BoardCoord2D destCoords
            , BoardCoord2D coordsOfSpaceToIgnore
            , BSet<BoardCoord2D> coordsAlreadyVisited
            , BList<BoardCoord2D> shortestPath )
        {
            // pathSoFar is the route to currentSpace including itself, which is why callers find
            // their start at index 0.
            pathSoFar.Add( currentSpace.Coord );
            if ( currentSpace.Coord == destCoords )
            {
                shortestPath.Clear();
                pathSoFar.CopyTo( shortestPath );
                return;
            }
            // The visited set is shared across all branches and is never unmarked, so a coordinate
            // entered by one branch is not entered again by a later one in the same search.
            coordsAlreadyVisited.Add( currentSpace.Coord );

            IReadOnlyList<BoardCoord2D> neighbors = currentSpace.GetContiguousAdjacentCoords();

            for ( int i = 0; i < neighbors.Count; i++ )
            {
                BoardCoord2D neighborCoord = neighbors[i];
                // Coordinates already on this branch's path or visited by any branch are skipped,
                // which keeps the recursion from looping.
                if ( !pathSoFar.Contains( neighborCoord ) && !coordsAlreadyVisited.Contains( neighborCoord ) )
                {

                    HiveSpace neighborSpace = board.GetSpace( neighborCoord );

                    // An Ant can only move to a space that is empty. The Ant can treat its own space as empty as well,
                    // since the Ant will have moved off it before reaching the destination.
                    if ( neighborSpace == null || neighborSpace.IsEmpty() || neighborCoord == coordsOfSpaceToIgnore )
                    {
                        // Off-board neighbours get a temporary HiveSpace so the recursion has a
                        // space to stand on; it is disposed after the branch ends.
                        bool isTemporary = false;
                        if ( neighborSpace == null )
                        {
                            neighborSpace = Factory<HiveSpace>.Create( neighborCoord );
                            isTemporary = true;
                        }
                        // The direction of the step picks out the two spaces that flank it,
                        // meaning those adjacent to both currentSpace and neighborCoord.
                        HexDirection directionBetweenSpaces = HexSpace.DirectionToGetFromAToB( currentSpace.Coord, neighborCoord );
                        BList<BoardCoord2D> sharedNeighbors = Factory<BList<BoardCoord2D>>.Create( 2 );
                        HexSpace.SharedNeighborCoordsWithDirection( currentSpace.Coord, directionBetweenSpaces, sharedNeighbors );

                        // Counts occupied flanking spaces. Exactly one allows the slide: with none
                        // the ant would lose contact with the hive, and with two it would have to
                        // squeeze through a gap between pieces. For example, flanks C occupied and
                        // D empty give 1, so the step is taken.
                        int numberOfMoveFreedom = 0;
                        foreach ( BoardCoord2D shared in sharedNeighbors )
                        {
                            HiveSpace sharedSpace = board.GetSpace( shared );
                            // The ignored coordinate is not a flank, since the ant has left it.
                            if ( sharedSpace != null && !sharedSpace.IsEmpty() && shared != coordsOfSpaceToIgnore )
                            {
                                ++numberOfMoveFreedom;
                            }
                        }
                        sharedNeighbors.Dispose();

                        if ( numberOfMoveFreedom == 1 )
                        {
                            // A step straight onto the destination finishes this route at once and
                            // replaces whatever shortestPath held.
                            if ( neighborCoord == destCoords )
                            {
                                pathSoFar.Add( destCoords );
                                shortestPath.Clear();
                                pathSoFar.CopyTo( shortestPath );
                            }
                            else
                            {
                                // Each branch recurses on its own copy of the path, so sibling
                                // branches do not see each other's steps.
                                BList<BoardCoord2D> recursePath = Factory<BList< BoardCoord2D>>.Create(pathSoFar);
                                BList<BoardCoord2D> recursePathResult = Factory<BList<BoardCoord2D>>.Create();

                                FindShortestAntPathToDest( board
                                    , recursePath
                                    , neighborSpace
                                    , destCoords
                                    , coordsOfSpaceToIgnore
                                    , coordsAlreadyVisited
                                    , recursePathResult );
                                recursePath.Dispose();

                                if ( recursePathResult.Count > 0 )
                                {
                                    // A branch result is kept only if no route is stored yet or if
                                    // it has fewer steps than the stored one.
                                    if ( shortestPath.Count == 0 || (recursePathResult.Count < shortestPath.Count) )
                                    {
                                        shortestPath.Clear();
                                        recursePathResult.CopyTo( shortestPath );
                                    }
                                }

                                recursePathResult.Dispose();
                            }
                        }

                        if ( isTemporary )
                        {
                            neighborSpace.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks one destination: cheap preconditions first, then a direct neighbour test, then
        /// the full slide search, and last the pillbug-powered alternative.
        /// </summary>
        public override bool IsValidMove( HiveBoard board, HiveSpace mySpace, BoardCoord2D destination, HivePlayerArmyType playerWhoseTurnItIs )
        {
            bool moveValid = false;
            if ( mySpace.Coord != board.StunnedPieceLocation )
            {
                // Ownership, a non-trivial destination and both freedom checks are tested before
                // any counting or search.
                if ( Owner == playerWhoseTurnItIs && (mySpace.Coord != destination) && IsFreeToMoveTo( board, mySpace, destination ) && IsFreeToMoveFrom( board, mySpace ) )
                {
                    // validate before checking more intensive logic
                    int numberOccuppied = 0;
                    bool isTemporary = false;
                    // A null space is a coordinate not yet on the board, so a temporary one is
                    // created only to read its adjacent coordinates.
                    HiveSpace destinationSpace = board.GetSpace( destination );
                    if ( destinationSpace == null )
                    {
                        destinationSpace = Factory<HiveSpace>.Create( destination );
                        isTemporary = true;
                    }
                    // Counts pieces around the destination other than the ant, since the ant must
                    // still touch the hive after it arrives.
                    for ( int i = 0; i < destinationSpace.AdjacentCoords.Count; i++ )
                    {
                        BoardCoord2D adjacent = destinationSpace.AdjacentCoords[i];
                        HiveSpace adjacentSpace = board.GetSpace( adjacent );
                        if ( adjacentSpace != null && !adjacentSpace.IsEmpty() && adjacent != mySpace.Coord )
                        {
                            ++numberOccuppied;
                        }
                    }
                    if ( isTemporary )
                    {
                        destinationSpace.Dispose();
                    }

                    // The one-hive rule is checked only once the destination is known to touch
                    // another piece.
                    if ( numberOccuppied > 0 && ObeysOneHiveRule( board, mySpace ) )
                    {
                        // if it's an adjacent piece, we're golden
                        if ( HexSpace.AreAdjacent( mySpace.Coord, destination ) && IsFreeToMoveTo( board, mySpace, destination, 1 ) )
                        {
                            moveValid = true;
                        }
                        else
                        {
                            // Not a direct neighbour, or the slide check failed, so the full
                            // search decides; its start doubles as the ignored coordinate.
                            BList<BoardCoord2D> pathSoFar = Factory<BList<BoardCoord2D>>.Create();
                            BSet<BoardCoord2D> coordsAlreadyVisited = Factory<BSet<BoardCoord2D>>.Create();
                            BList<BoardCoord2D> shortestPath = Factory<BList<BoardCoord2D>>.Create();

                            FindShortestAntPathToDest( board
                                , pathSoFar
                                , mySpace
                                , destination
                                , mySpace.Coord
                                , coordsAlreadyVisited
                                , shortestPath );
                            pathSoFar.Dispose();
                            coordsAlreadyVisited.Dispose();

                            if ( shortestPath.Count > 0 )
                            {
                                moveValid = true;
                            }
                            shortestPath.Dispose();
                        }
                    }
                }

                // Pillbug-powered moves are tried only when the ant cannot reach the destination
                // itself, and never for a stunned piece.
                if ( !moveValid )
                {
                    moveValid = Pillbug.IsValidPillbugPoweredMove( this, board, mySpace, destination, playerWhoseTurnItIs );
                }
            }
            return moveValid;
        }

        /// <summary>
        /// True when destination is empty or off the board and has an opening wide enough to slide
        /// into.
        /// </summary>
        public override bool IsFreeToMoveTo( HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination )
        {
            bool anywayFarOutYouCanGo = false;

            // An occupied destination fails immediately; SpaceExists is tested first so an
            // off-board coordinate is never read as empty via a null space.
            if ( !board.SpaceExists( destination ) || board.GetSpace( destination ).IsEmpty() )
            {
                int maxContiguousConnectedToUs = 0;
                bool fakedWithTempSpace = false;
                HiveSpace destSpace = board.GetSpace( destination );
                if ( destSpace == null )
                {
                    destSpace = Factory<HiveSpace>.Create( destination );
                    fakedWithTempSpace = true;
                }
                // The ant's own coordinate is passed on so the helper can account for the space
                // the ant is leaving.
                maxContiguousConnectedToUs = GetMaxContiguousEmptySpacesAroundSpace( board, destSpace, originalSpace.Coord );

                if ( fakedWithTempSpace )
                {
                    destSpace.Dispose();
                }

                // A longest run of 1 adjoining empty space gives false; a run of 2 or more gives
                // true.
                anywayFarOutYouCanGo = maxContiguousConnectedToUs >= 2;
            }
            return anywayFarOutYouCanGo;
        }

        /// <summary>
        /// Answers whether any move exists without building the full list, trying only the six
        /// spaces around the ant before the pillbug fallback.
        /// </summary>
        public override bool HasAtLeastOneMove( HiveBoard board, HiveSpace mySpace, HivePlayerArmyType playerWhoseTurnItIs )
        {
            bool hasMove = false;
            if ( mySpace.Coord != board.StunnedPieceLocation )
            {
                bool? obeysOneHive = null;
                if ( Owner == playerWhoseTurnItIs && IsFreeToMoveFrom( board, mySpace ) )
                {
                    obeysOneHive = ObeysOneHiveRule( board, mySpace );
                    if ( obeysOneHive.Value )
                    {
                        // Only immediate neighbours are tried: a space next to the ant that is
                        // free to enter and touches another piece is enough, so no path search is
                        // needed.
                        foreach ( BoardCoord2D destination in HexSpace.GetAllSurroundingCoordinates( mySpace.Coord ) )
                        {
                            if ( mySpace.Coord != destination && IsFreeToMoveTo( board, mySpace, destination ) )
                            {
                                int numberOccuppied = 0;
                                bool isTemporary = false;
                                HiveSpace destinationSpace = board.GetSpace( destination );
                                if ( destinationSpace == null )
                                {
                                    destinationSpace = Factory<HiveSpace>.Create( destination );
                                    isTemporary = true;
                                }
                                for ( int i = 0; i < destinationSpace.AdjacentCoords.Count; i++ )
                                {
                                    BoardCoord2D adjacent = destinationSpace.AdjacentCoords[i];
                                    HiveSpace adjacentSpace = board.GetSpace( adjacent );
                                    // One other occupied neighbour is enough, so counting stops at
                                    // the first one.
                                    if ( adjacentSpace != null && !adjacentSpace.IsEmpty() && adjacent != mySpace.Coord )
                                    {
                                        ++numberOccuppied;
                                        break;
                                    }
                                }

                                if ( isTemporary )
                                {
                                    destinationSpace.Dispose();
                                }

                                if ( numberOccuppied > 0 )
                                {
                                    hasMove = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                if ( !hasMove )
                {
                    // obeysOneHive is still null when the ownership or freedom check failed first,
                    // and is passed on in that state.
                    hasMove = Pillbug.HasAtLeastOnePillbugPoweredMove( this, board, mySpace, playerWhoseTurnItIs, obeysOneHive );
                }
            }
            return hasMove;
        }
    }
}
