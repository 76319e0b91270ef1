/*
 * Adds typed access to the untyped IBoardSpace: a space's coordinate, its adjacent and contiguous
 * neighbours, and its diagonal coordinates. Also provides copies typed to the concrete space.
 * IBoard<TBoard> likewise gives boards a Copy that returns the concrete board type.
 */
using System.Collections.Generic;
using AlreVan.GameCommon;




namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// Defines a space on a board.
    /// </summary>
    public interface IBoardSpace<TBoardCoord, TBoardSpace> : IBoardSpace
        where TBoardCoord : IBoardCoord
        where TBoardSpace : IBoardSpace
    {
        TBoardCoord Coord { get; }

        AlreVan.GameCommon.IReadOnlyList<TBoardCoord> AdjacentCoords { get; }

        AlreVan.GameCommon.IReadOnlyList<TBoardCoord> GetContiguousAdjacentCoords();

        /// <summary>
        /// Results go into the list supplied by the caller rather than being returned.
        /// </summary>
        void GetContiguousAdjacentSpaces(IBoard board, BList<TBoardSpace> contiguousAdjacentSpaces);
        void GetContiguousAdjacentSpaces(IBoard board, bool omitNullSpaces, BList<TBoardSpace> contiguousAdjacentSpaces);

        void GetContiguousOccupiedAdjacentSpaces(IBoard board, BList<TBoardSpace> contiguousOccupiedAdjacentSpaces);

        /// <summary>
        /// Gets the diagonal coords for aligning 5 in a row.
        /// </summary>
        /// <returns></returns>
        IEnumerable<TBoardCoord> DiagonalCoords { get; }

        TBoardSpace Copy();
    }

    public interface IBoard<TBoard> where TBoard : IBoard
    {
        TBoard Copy();
    }
}
