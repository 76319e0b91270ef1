using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive.GamePieces
{
    /// <summary>
    /// Base abstract generic class for a piece in the game of Hive.
    /// </summary>
    ///
    /// <typeparam name="TGamePiece">
    /// The type of a concrete game piece implementing this class.
    /// </typeparam>
    public abstract class HiveGamePiece<TGamePiece> : GamePiece<TGamePiece, HivePlayerArmyType,
        HiveBoard, HiveSpace, BoardCoord2D>,
        IHiveGamePiece
        where TGamePiece : HiveGamePiece<TGamePiece>, IFactoryCreatable<TGamePiece>, IHiveGamePiece, new()
    {
        #region Properties

        /// <summary>
        /// ToString-like debugging aid.
        /// </summary>
        private static Dictionary<HivePlayerArmyType, Dictionary<int, string>> toStrings;

        /// <summary>
        /// Gets the type of the game piece.
        /// </summary>
        public virtual HiveGamePieceType PieceType
        {
            // Concrete pieces override this. writeXml uses it as the element name and loadXml
            // parses it back, so enum names and element names must match.
            get
            {
                return HiveGamePieceType.HiveGamePiece;
            }
        }

        /// <summary>
        /// Gets the level on the board where this game piece is.
        /// </summary>
        public int Level
        {
            // Needs the piece to be on a space.
            get { return base.Space.GetLevelOf(this); }
        }

        #endregion

        #region Hive-specific Units Things

        /// <summary>
        /// Plays a sound for when the piece moves.
        /// </summary>
        public virtual void PlayMovementSound()
        {
            GameCommon.Sound.PlayEffect(HiveSound.ANT_Movement);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HiveGamePiece{TGamePiece}"/> class.
        /// </summary>
        [Obsolete]
        public HiveGamePiece()
            : base()
        {
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Must stay in step with HiveGamePiece.loadXml: one element named after PieceType holding
        /// a single Owner element.
        /// </summary>
        public override void writeXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement(PieceType.ToString());

            writer.WriteStartElement("Owner");
            writer.WriteValue(Owner.ToString());
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion

        #region Placement & Movement Logic

        /// <summary>
        /// Tells whether lifting this piece would split the hive. A piece sharing its space with
        /// others leaves them behind, so only a lone occupant is checked.
        /// </summary>
        public bool ObeysOneHiveRule(HiveBoard board, HiveSpace originalSpace)
        {
            bool success = true;

            if (originalSpace.Occupants.Count == 1)
            {                
                int numOfEmptyClusters = 0;

                // Seeds the empty/occupied state from the space above, so the first neighbour in
                // the ring is compared against it.
                bool curIsEmpty = (!board.SpaceExists(originalSpace.Above()) ||
                        board.GetSpace(originalSpace.Above()).IsEmpty());

                var spaces = Factory<BList<HiveSpace>>.Create(6);
                originalSpace.GetContiguousAdjacentSpaces(board, spaces);

                using (var nonEmptyCoords = Factory<BList<BoardCoord2D>>.Create(6))
                {
                    foreach (HiveSpace s in spaces)
                    {
                        // A null neighbour means no space exists there, and it counts as empty.
                        bool isEmpty = ((s == null) || s.IsEmpty());

                        // Counts switches between empty and occupied around the ring. One block of
                        // occupied neighbours gives at most two: with an empty seed, the ring O O
                        // E E E E gives E to O, then O to E, which is 2. Two blocks, as in O E O E
                        // E E, give at least three.
                        if (isEmpty != curIsEmpty)
                        {
                            numOfEmptyClusters++;
                            curIsEmpty = isEmpty;
                        }

                        if (!isEmpty)
                        {
                            nonEmptyCoords.Add(s.Coord);
                        }
                    }

                    spaces.Dispose();

                    // Three or more switches only hint at a split; the traversal below decides.
                    if (numOfEmptyClusters >= 3)
                    {
                        // board is cut into clusters so the one hive rule is broken ...
                        // ... well, unless one of the clusters is on a level 2 board.
                        var coord = nonEmptyCoords.First();

                        using (var coords = Factory<BList<BoardCoord2D>>.Create(board.SpacesCount))
                        {
                            // Collects the coordinates connected to the first occupied neighbour.
                            // Any occupied neighbour not among them lies in a separate part of the
                            // hive.
                            HiveBoardTraverser.GetAllCoordsConnected(board, coord, originalSpace.Coord, coords);

                            foreach (var c in nonEmptyCoords)
                            {
                                if (!coords.Contains(c))
                                {
                                    // there is a disconnect where c isn't part of the cluster we either
                                    // started with or the one traversed starting at c
                                    success = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Requires the piece to be on top, its owner's queen to be placed, and at least two
        /// adjacent empty neighbours in the ring, which is a gap wide enough to slide out.
        /// </summary>
        public virtual bool IsFreeToMoveFrom(HiveBoard board, HiveSpace originalSpace)
        {
            bool moveSuccess = false;

            if (!IsCovered(originalSpace) && board.QueenHasBeenPlaced((HivePlayerArmyType)originalSpace.GetTopOccupant().Owner))
            {
                int maximum = GetMaxContiguousEmptySpacesAroundSpace(board, originalSpace, null);
                moveSuccess = maximum >= 2;
            }

            return moveSuccess;
        }

        /// <summary>
        /// The default examines ground level.
        /// </summary>
        public virtual bool IsFreeToMoveTo(HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination)
        {
            return this.IsFreeToMoveTo(board, originalSpace, destination, 1);
        }

        protected bool IsFreeToMoveTo(HiveBoard board, HiveSpace originalSpace,
            BoardCoord2D destination, int levelToExamine)
        {
            return HiveGamePiece.IsFreeToMoveTo_Static(board, originalSpace, destination, levelToExamine);
        }

        /// <summary>
        /// Returns the longest run of empty neighbours around space, treating the ring as circular.
        /// Missing spaces and coordsToIgnore count as empty.
        /// </summary>
        protected int GetMaxContiguousEmptySpacesAroundSpace(HiveBoard board, HiveSpace space,
            BoardCoord2D coordsToIgnore)
        {
            int currentCounter = 0;
            int maxCounter = 0;

            // also add how many contiguous, empty spaces are bordering the end of the array, which we
            // treat like it is really at the start
            int contiguousEmptySpaces = 0;

            bool encounteredOccupied = false;
            BoardCoord2D boardCoord;
            HiveSpace hiveSpace;
            bool isEmptyOrCoordToIgnore;

            AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> adjacentCoords = space.GetContiguousAdjacentCoords();

            for (int i = 0; i < adjacentCoords.Count; i++)
            {
                boardCoord = adjacentCoords[i];
                hiveSpace = (boardCoord.Equals(null) ? null : board.GetSpace(boardCoord));

                isEmptyOrCoordToIgnore = (hiveSpace == null) || hiveSpace.IsEmpty() ||
                    boardCoord == coordsToIgnore;

                if (isEmptyOrCoordToIgnore == false)
                {
                    currentCounter = 0;
                    encounteredOccupied = true;
                    continue;
                }

                currentCounter++;
                maxCounter = Math.Max(currentCounter, maxCounter);

                // Counts only the leading run before the first occupied neighbour, so it can be
                // joined to the trailing run.
                if (!encounteredOccupied)
                {
                    contiguousEmptySpaces++;
                }
            }

            // Joins the trailing run to the leading one. For six neighbours E O O O E E, the
            // leading run is 1 and the trailing run is 2, giving 3. All empty skips the join and
            // returns 6; all occupied returns 0.
            if ((currentCounter != 0) && (currentCounter != adjacentCoords.Count))
            {
                currentCounter += contiguousEmptySpaces;
                maxCounter = Math.Max(currentCounter, maxCounter);
            }

            return maxCounter;
        }

        /// <summary>
        /// Runs a test that goes around and around a board, counting how many empty 
        /// spaces are contiguous around a given space, all with the idea of flexing
        /// <see cref="GetMaxContiguousEmptySpacesAroundSpace"/>.
        /// </summary>
        public static void TestMaxContiguousEmptyInARow()
        {
            // Covers a lone space on an empty board and a center ringed on all six sides.
            BoardCoord2D center = BoardCoord2D.Get(1, 1);

            Ant p = Factory<Ant>.Create(HivePlayerArmyType.Black);

            using (var board = Factory<HiveBoard>.Create())
            {
                p.GetMaxContiguousEmptySpacesAroundSpace(board,
                    Factory<HiveSpace>.Create(BoardCoord2D.Get(3, 3)), null);
            }

            using (var board = Factory<HiveBoard>.Create())
            {
                HiveGamePiece.BuildBoardAroundCenter(center, new[] {
                    HexDirection.AboveLeft, HexDirection.AboveCenter, HexDirection.AboveRight,
                    HexDirection.BelowRight, HexDirection.BelowCenter, HexDirection.BelowLeft }, board);

                p.GetMaxContiguousEmptySpacesAroundSpace(board, Factory<HiveSpace>.Create(center), null);
            }

            p.Dispose();
        }

        /// <summary>
        /// Checks to see if this game piece is a valid placement at the provided
        /// <paramref name="destination"/> and the current state of the provided
        /// <paramref name="board"/>.
        /// </summary>
        /// <param name="board">
        /// The hive game board. Use the type <see cref="HiveBoard"/>.
        /// </param>
        /// <param name="gameSettings">
        /// The game settings for a game of Hive. Use the type <see cref="HiveGameSettings"/>.
        /// </param>
        /// <param name="destination">
        /// The <see cref="BoardCoord2D"/>-type destination.
        /// </param>
        /// <returns>
        /// <c>true</c> if this game piece is a valid placement, else <c>false</c>.
        /// </returns>
        public virtual bool IsValidPlacement(HiveBoard board, HiveGameSettings gameSettings,
            BoardCoord2D destination)
        {
            bool isValid = true;

            // With one piece on the board, any touching piece is enough, whatever its colour.
            if (board.NumPieces == 1)
            {
                // there is only one piece on the board - no surrounding control isn't a
                // grievous foul

                int numberOfSurroundings = 0;

                foreach (var direction in HexSpace.GetAllSurroundingDirections())
                {
                    var coord = HexSpace.CoordsInDirection(destination, direction);

                    var hs = board.GetSpace(coord);

                    if (hs != null)
                    {
                        if (hs.NumOccupants > 0)
                        {
                            numberOfSurroundings++;
                        }
                    }
                }

                if (numberOfSurroundings == 0)
                {
                    isValid = false;
                }
            }
            else if (board.NumPieces >= 2)
            {
                // there are at least two pieces on the board - surrounding control is verboten

                int numberOfSurroundings = 0;

                foreach (var direction in HexSpace.GetAllSurroundingDirections())
                {
                    var coord = HexSpace.CoordsInDirection(destination, direction);

                    var hs = board.GetSpace(coord);

                    if (hs != null)
                    {
                        if (hs.NumOccupants > 0)
                        {
                            // Only the top occupant's colour counts, so a stack topped by this
                            // owner's piece is a friendly neighbour.
                            var occupant = (IHiveGamePiece)hs.GetTopOccupant();

                            if (occupant.Owner == this.Owner)
                            {
                                numberOfSurroundings++;
                                continue;
                            }
                            else
                            {
                                // Touching any opposing top piece rejects the spot at once.
                                isValid = false;
                                break;
                            }
                        }
                    }
                }

                if (numberOfSurroundings <= 0)
                {
                    isValid = false;
                }
            }

            // On an empty board neither branch runs, and every destination is valid.
            return isValid;
        }

        /// <summary>
        /// Sets up a list of valid coords this game piece can be placed on.
        /// </summary>
        /// <param name="hiveBoard">
        /// The hive board. Use the type <see cref="HiveBoard"/>.
        /// </param>
        /// <param name="gameSettings">
        /// The game settings for a game of Hive. Use the type <see cref="HiveGameSettings"/>.
        /// </param>
        /// <param name="validPlacements">
        /// The list to which to add valid placements. Use a <see cref="BList{BoardCoord2D}"/>.
        /// </param>
        public void GetValidPlacements(HiveBoard hiveBoard, HiveGameSettings gameSettings,
            BList<BoardCoord2D> validPlacements)
        {
            // Candidates are empty neighbours of spaces topped by this owner's pieces, or of any
            // piece when only one is on the board. Each is then filtered by IsValidPlacement.
            // validPlacements is appended to and never cleared.
            int num = hiveBoard.NumPieces;

            // The capacity allows five candidates per piece, with at least 6: 4 pieces give 20.
            using (var coordsToEvaluate = Factory<BList<BoardCoord2D>>.Create(Math.Max(6, num * 5)))
            {
                if (num > 0)
                {
                    foreach (var item in hiveBoard.SpacesDict)
                    {
                        if (item.Value != null && (item.Value.IsEmpty() == false))
                        {
                            if ((num == 1) || ((HivePlayerArmyType)item.Value.GetTopOccupant().Owner == this.Owner))
                            {
                                // get the surroundings and add em
                                for (int i = 0; i < item.Value.AdjacentCoords.Count; i++)
                                {
                                    var coord = item.Value.AdjacentCoords[i];

                                    var space = hiveBoard.GetSpace(coord);

                                    if (space == null || space.IsEmpty())
                                    {
                                        if (!coordsToEvaluate.Contains(coord))
                                        {
                                            coordsToEvaluate.Add(coord);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An empty board offers only the default starting coordinate.
                    coordsToEvaluate.Add(HiveController.DEFAULT_STARTING_COORDS);
                }

                foreach (var coord in coordsToEvaluate)
                {
                    if (this.IsValidPlacement(hiveBoard, gameSettings, coord))
                    {
                        validPlacements.Add(coord);
                    }
                }
            }
        }

        /// <summary>
        /// Checks to see if this game piece has at least one valid move!
        /// </summary>
        /// <param name="board">
        /// The board to examine for any valid moves. Use a <see cref="HiveBoard"/>.
        /// </param>
        /// <param name="boardSpace">
        /// The space to examine for possible moves. Use a <see cref="HiveSpace"/>.
        /// </param>
        /// <param name="playerWhoseTurnItIs">Player whose turn it is.</param>
        /// <returns>
        /// <c>true</c> if there is at least one move, else <c>false</c>.
        /// </returns>
        public virtual bool HasAtLeastOneMove(HiveBoard board, HiveSpace boardSpace,
            HivePlayerArmyType playerWhoseTurnItIs)
        {
            // Builds the full move list; subclasses can override this to stop at the first move.
            MovementRestriction moveResCode;
            return GetValidMoves(board, boardSpace, playerWhoseTurnItIs, out moveResCode).Count > 0;
        }

        public virtual bool ProbablyHasAtLeastOneMove(HiveBoard board, HiveSpace boardSpace,
            HivePlayerArmyType playerWhoseTurnItIs)
        {
            // Here this gives the exact answer.
            return HasAtLeastOneMove(board, boardSpace, playerWhoseTurnItIs);
        }

        public bool IsCovered(HiveSpace spaceWhereThisPieceIs)
        {
            // True when another piece's ID is on top of the space; the space is expected to hold
            // this piece.
            return !(spaceWhereThisPieceIs.GetTopOccupant().ID == this.ID);
        }

        #endregion

        #region Object

        /// <summary>
        /// Static fields of a generic type exist once per closed type, so each
        /// HiveGamePiece&lt;T&gt; builds its own copy of this table.
        /// </summary>
        static HiveGamePiece( )
        {
            // pre-build all the ToString messages so they can be calculated only once ever
            toStrings = new Dictionary<HivePlayerArmyType, Dictionary<int, string>>(2);

            foreach (var player in new[] { HivePlayerArmyType.White, HivePlayerArmyType.Black })
            {
                toStrings[player] = new Dictionary<int, string>(5);

                foreach (HiveGamePieceType pieceType in Enum.GetValues(typeof(HiveGamePieceType)))
                {
                    toStrings[player][(int)pieceType] = "HiveGamePiece{owner=" + player + ", type=" +
                        pieceType + "}";
                }
            }
        }

        /// <summary>
        /// Returns a debugging-friendly string representation of this <see cref="HiveGamePiece{TGamePiece}"/>.
        /// </summary>
        /// <returns>
        /// A debugging-friendly string representation of this <see cref="HiveGamePiece{TGamePiece}"/>.
        /// </returns>
        public override string ToString()
        {
            // Only White and Black have entries, so any other Owner makes the lookup throw
            // KeyNotFoundException.
            return toStrings[this.Owner][(int)this.PieceType];
        }

        #endregion

        #region IHiveGamePiece

        HiveSpace IHiveGamePiece.Space
        {
            get { return this.Space; }
        }

        void IHiveGamePiece.SetOwner(HivePlayerArmyType opposingArmy)
        {
            base.SetOwner(opposingArmy);
        }

        HivePlayerArmyType IHiveGamePiece.Owner
        {
            get { return this.Owner; }
            set { this.Owner = value; }
        }

        #endregion
    }
}
