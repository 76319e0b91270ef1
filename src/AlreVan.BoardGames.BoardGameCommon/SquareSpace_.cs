/*
 * Gives each square board space instance-level access to the static neighbour helpers, using its
 * own Coord. It implements the board-space adjacency contract with a lazily built, cached list of
 * the eight surrounding coordinates. The cache is keyed by coordinate and shared by all spaces of
 * the same TBoardSpace, so spaces at the same coordinate on different boards reuse one list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlreVan.GameCommon;
using StringBuilder = System.Text.StringBuilder;


namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// The self-referencing constraint ties TBoardSpace to a concrete subclass, and a static field
    /// in a generic class exists once per closed type, so each concrete space type gets its own
    /// cache.
    /// </summary>
    public abstract class SquareSpace<TBoardSpace> : BoardSpace<BoardCoord2D, TBoardSpace>, ISquareSpace
        where TBoardSpace : SquareSpace<TBoardSpace>, new()
    {
        #region Methods
        /// <summary>
        /// Filled on the first request for a coordinate and never cleared. The stored list is
        /// returned as it is, so a change made by one caller would show up for every space at that
        /// coordinate.
        /// </summary>
        private static Dictionary<BoardCoord2D, BList<BoardCoord2D>> contiguousAdjacentCoordsByCenter =
            new Dictionary<BoardCoord2D, BList<BoardCoord2D>>();

        #region static methods

        /// <param name="originalLocation">The coordinate at the center of the surrounding squares.</param>
        /// <param name="directionToGo">The direction to navigate from the center.</param>
        public static BoardCoord2D CoordsInDirection(BoardCoord2D originalLocation, SquareDirection directionToGo)
        {
            return SquareSpace.CoordsInDirection(originalLocation, directionToGo);
        }
        #endregion

        /// <returns>A new BoardCoord2D located one in that direction (adjacent to this new BoardCoord2D)</returns>		
        public BoardCoord2D AboveLeft()
        {
            return SquareSpace.AboveLeft(Coord);
        }
        public BoardCoord2D Above()
        {
            return SquareSpace.Above(Coord);
        }
        public BoardCoord2D AboveRight()
        {
            return SquareSpace.AboveRight(Coord);
        }
        public BoardCoord2D Right()
        {
            return SquareSpace.Right(Coord);
        }
        public BoardCoord2D BelowRight()
        {
            return SquareSpace.BelowRight(Coord);
        }
        public BoardCoord2D Below()
        {
            return SquareSpace.Below(Coord);
        }
        public BoardCoord2D BelowLeft()
        {
            return SquareSpace.BelowLeft(Coord);
        }
        public BoardCoord2D Left()
        {
            return SquareSpace.Left(Coord);
        }

        #region BoardSpace

        public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> GetContiguousAdjacentCoords()
        {
            BList<BoardCoord2D> contiguousAdjacentCoords;
            if (contiguousAdjacentCoordsByCenter.ContainsKey(this.Coord))
            {
                contiguousAdjacentCoords = contiguousAdjacentCoordsByCenter[this.Coord];
            }
            else
            {
                // This order starts at AboveLeft and runs clockwise, unlike
                // SquareSpace.GetAllSurroundingDirections, which starts at AboveCenter.
                contiguousAdjacentCoords = Factory<BList<BoardCoord2D>>.Create(SquareSpace.NUM_DIRECTIONS);
                contiguousAdjacentCoords.Add(this.AboveLeft());
                contiguousAdjacentCoords.Add(this.Above());
                contiguousAdjacentCoords.Add(this.AboveRight());
                contiguousAdjacentCoords.Add(this.Right());
                contiguousAdjacentCoords.Add(this.BelowRight());
                contiguousAdjacentCoords.Add(this.Below());
                contiguousAdjacentCoords.Add(this.BelowLeft());
                contiguousAdjacentCoords.Add(this.Left());
                contiguousAdjacentCoordsByCenter[this.Coord] = contiguousAdjacentCoords;
            }
            return contiguousAdjacentCoords;
        }

        /// <summary>
        /// Returns the same cached list as GetContiguousAdjacentCoords, so every square counts all
        /// eight neighbours as adjacent.
        /// </summary>
        public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> AdjacentCoords
        {
            get { return GetContiguousAdjacentCoords(); }
        }
        #endregion
        #endregion
    }
}
