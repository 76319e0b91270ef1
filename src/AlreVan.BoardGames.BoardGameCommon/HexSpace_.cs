/*
 * Gives a hex board space its neighbour lookups by passing the space's own Coord to the static
 * HexSpace geometry for each direction. The type parameter is the concrete space type itself.
 * Because a static field in a generic class exists once per closed type, each concrete space type
 * also gets its own neighbour cache. AdjacentCoords and GetContiguousAdjacentCoords return the
 * same cached list, built once per coordinate.
 */
using System.Collections.Generic;
using System.Linq;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public abstract class HexSpace<TBoardSpace> : BoardSpace<BoardCoord2D, TBoardSpace>, IHexSpace where TBoardSpace : HexSpace<TBoardSpace>, new()
    {
        /// <summary>
        /// Returns the first entry in Occupants order; LINQ First throws when the space has no
        /// occupants.
        /// </summary>
        public IGamePiece GetBottomOccupant()
        {
            return Occupants.First();
        }

        #region static methods

        /// <summary>
        /// Lists are stored per coordinate and never removed. Every space at the same coordinate
        /// shares one list instance, so callers must not modify it.
        /// </summary>
        private static Dictionary<BoardCoord2D, BList<BoardCoord2D>> contiguousAdjacentCoordsByCenter = new Dictionary<BoardCoord2D, BList<BoardCoord2D>>();

        #endregion

        #region BoardSpace Overrides

        public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> AdjacentCoords
        {
            get { return GetContiguousAdjacentCoords(); }
        }

        public override AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> GetContiguousAdjacentCoords()
        {
            BList<BoardCoord2D> result;

            if (HexSpace<TBoardSpace>.contiguousAdjacentCoordsByCenter.ContainsKey(Coord))
            {
                result = HexSpace<TBoardSpace>.contiguousAdjacentCoordsByCenter[Coord];
            }
            else
            {
                result = Factory<BList<BoardCoord2D>>.Create(6);

                // The order here starts at AboveLeft and runs clockwise, one place off from the
                // AboveCenter-first ring used by HexSpace.GetAllSurroundingCoordinates, so the
                // same index means a different neighbour in the two lists.
                result.Add(AboveLeft());
                result.Add(Above());
                result.Add(AboveRight());
                result.Add(BelowRight());
                result.Add(Below());
                result.Add(BelowLeft());

                HexSpace<TBoardSpace>.contiguousAdjacentCoordsByCenter[Coord] = result;
            }

            return result;
        }

        #endregion

        #region IHexSpace Implementation

        public BoardCoord2D CoordsInDirection(HexDirection directionToGo)
        {
            return HexSpace.CoordsInDirection(Coord, directionToGo);
        }

        public BoardCoord2D AboveLeft()
        {
            return HexSpace.AboveLeft(Coord);
        }

        public BoardCoord2D Above()
        {
            return HexSpace.Above(Coord);
        }

        public BoardCoord2D AboveRight()
        {
            return HexSpace.AboveRight(Coord);
        }

        public BoardCoord2D Below()
        {
            return HexSpace.Below(Coord);
        }
        
        public BoardCoord2D BelowLeft()
        {
            return HexSpace.BelowLeft(Coord);
        }

        public BoardCoord2D BelowRight()
        {
            return HexSpace.BelowRight(Coord);
        }

        /// <summary>
        /// Returns the four diagonal neighbours, skipping straight above and below; a new list is
        /// built on each read.
        /// </summary>
        public override IEnumerable<BoardCoord2D> DiagonalCoords
        {
            get
            {
                List<BoardCoord2D> result = new List<BoardCoord2D>(4);
                result.Add(AboveLeft());
                result.Add(AboveRight());
                result.Add(BelowLeft());
                result.Add(BelowRight());
                return result;
            }
        }

        #endregion
    }
}
