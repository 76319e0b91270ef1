/*
 * Holds one board cell: its coordinate, a stack of game pieces, and queries for neighbouring
 * cells. A cell gets its coordinate through Initialize(object) and passes itself to
 * Factory.Release on Dispose, where it also disposes its pieces. Subclasses supply the neighbour
 * coordinates and CopyTo; the neighbour queries look those coordinates up on an IBoard, then
 * filter or count the spaces found.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;


namespace AlreVan.BoardGames.BoardGameCommon
{
    public abstract class BoardSpace <TBoardCoord, TBoardSpace>
        : IBoardSpace<TBoardCoord, TBoardSpace>, IBoardSpace, IFactoryCreatable<TBoardSpace>, IDisposable

        where TBoardCoord : IBoardCoord

        where TBoardSpace : BoardSpace<TBoardCoord,TBoardSpace>, new()
    {
        #region Board Coordinates

        public TBoardCoord Coord { get; protected set; }

        TBoardCoord IBoardSpace<TBoardCoord,TBoardSpace>.Coord
        {
            get { return Coord; }
        }
        #endregion

        public double Size { get; private set; }

        #region Occupants
        /// <summary>
        /// Pieces are stacked in insertion order, so the last element is the top piece.
        /// </summary>
        protected BList<IGamePiece> occupants = Factory<BList<IGamePiece>>.Create(10);

        public AlreVan.GameCommon.IReadOnlyList<IGamePiece> Occupants 
        { 
            get { return occupants; }
        }


        public void GetCopyOfOccupants(BList<IGamePiece> OccupantsCopy)
        {
            occupants.CopyTo(OccupantsCopy);
        }

        public int NumOccupants
        {
            get { return occupants.Count; }
        }


        /// <summary>
        /// The top is whichever piece AddPiece appended most recently.
        /// </summary>
        public IGamePiece GetTopOccupant()
        {
            return Occupants.LastOrDefault();
        }
        #endregion

        #region IBoardSpace Members

        public BoardSpace()
        {
        }

        /// <summary>
        /// Only the Initialize(object) overload sets up a space; the other Initialize overloads
        /// throw NotSupportedException.
        /// </summary>
        public void Initialize()
        {
            throw new NotSupportedException();
        }

        public void Initialize(bool Setting)
        {
            throw new NotSupportedException();
        }

        public void Initialize(int Capacity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Any argument that is not a TBoardCoord is ignored. Dispose never resets Coord, so in
        /// that case the earlier value stays.
        /// </summary>
        public virtual void Initialize(object A)
        {
            if (A is TBoardCoord)
            {
                Coord = (TBoardCoord)A;
            }
        }

        public void Initialize(object A, object B)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The space disposes its pieces, not just detaches them, so it owns them. Dispose also
        /// empties the list, so the space holds no pieces afterwards.
        /// </summary>
        public void Dispose()
        {
            Factory<TBoardSpace>.Release((TBoardSpace)this);
            for (int i = 0; i < Occupants.Count; i++)
            {
                Occupants[i].Dispose();
            }
            occupants.Clear();
        }

        public virtual void GetContiguousAdjacentSpaces(IBoard board, BList<TBoardSpace> contiguousAdjacentSpaces)
        {
            GetContiguousAdjacentSpaces(board, false, contiguousAdjacentSpaces);
        }

        /// <summary>
        /// Results are appended to the caller's list, which is not cleared first. With
        /// omitNullSpaces false, each adjacent coordinate adds one entry in order, and a coordinate
        /// with no space on the board adds null. With omitNullSpaces true, only real TBoardSpace
        /// results are kept.
        /// </summary>
        public virtual void GetContiguousAdjacentSpaces(IBoard board, bool omitNullSpaces, BList<TBoardSpace> contiguousAdjacentSpaces)
        {
            var adjacentSpaceCoords = GetContiguousAdjacentCoords();

            var adjacentSpacesScratchVar = Factory<BList<TBoardSpace>>.Create(adjacentSpaceCoords.Count);
            for (int i = 0; i < adjacentSpaceCoords.Count; i++)
            {
                IBoardSpace boardSpaceCandidate = board.GetSpace(adjacentSpaceCoords[i]);
                if (!omitNullSpaces || (boardSpaceCandidate is TBoardSpace && boardSpaceCandidate != null))
                {
                    contiguousAdjacentSpaces.Add((TBoardSpace)boardSpaceCandidate);
                }
            }
            adjacentSpacesScratchVar.Dispose();
        }

        /// <summary>
        /// The null check in the loop repeats the filtering already done by passing omitNullSpaces
        /// true. Results are appended, not replacing the list's contents.
        /// </summary>
        public virtual void GetContiguousOccupiedAdjacentSpaces(IBoard board, BList<TBoardSpace> contiguousOccupiedAdjacentSpaces)
        {
            var contiguousAdjacentSpaces = Factory<BList<TBoardSpace>>.Create(8);
            GetContiguousAdjacentSpaces(board, true, contiguousAdjacentSpaces);

            foreach (var adjacentSpace in contiguousAdjacentSpaces)
            {
                if (adjacentSpace != null && !adjacentSpace.IsEmpty())
                {
                    contiguousOccupiedAdjacentSpaces.Add(adjacentSpace);
                }
            }
            contiguousAdjacentSpaces.Dispose();
        }

        /// <summary>
        /// This applies the same filter as GetContiguousOccupiedAdjacentSpaces but only counts the
        /// spaces. For example, with 8 adjacent coordinates, 3 off the board and 2 of the rest
        /// holding pieces, the result is 2.
        /// </summary>
        public virtual int NumOccupiedAdjacentSpaces(IBoard board)
        {
            int Result = 0;

            var contiguousAdjacentSpaces = Factory<BList<TBoardSpace>>.Create(8);
            GetContiguousAdjacentSpaces(board, true, contiguousAdjacentSpaces);

            foreach (var adjacentSpace in contiguousAdjacentSpaces)
            {
                if (adjacentSpace != null && !adjacentSpace.IsEmpty())
                {
                    Result++;
                }
            }
            contiguousAdjacentSpaces.Dispose();

            return Result;
        }

        public TBoardSpace GetAdjacentSpace(int Direction)
        {
            throw new NotSupportedException();
        }

        public TBoardSpace GetDiagonalSpace(int Direction)
        {
            throw new NotSupportedException();
        }

        public bool IsEmpty()
        {
            return occupants.Count == 0;
        }

        IBoardSpace IBoardSpace.Copy()
        {
            return Copy();
        }

        public TBoardSpace Copy()
        {
            return Factory<TBoardSpace>.Copy((TBoardSpace)this);
        }

        public abstract void CopyTo(TBoardSpace Dest);

        # region abstract definitions by subclasses
        public abstract AlreVan.GameCommon.IReadOnlyList<TBoardCoord> AdjacentCoords { get; }

        public abstract IEnumerable<TBoardCoord> DiagonalCoords { get; }

        public abstract AlreVan.GameCommon.IReadOnlyList<TBoardCoord> GetContiguousAdjacentCoords();
        #endregion

        public bool CanAddPiece(IGamePiece GamePiece)
        {
            return true;
        }

        public bool CanRemovePiece(IGamePiece GamePiece)
        {
            return true;
        }

        /// <summary>
        /// The new piece goes on top, gets this space as its Space, and then the subclass hook
        /// runs. CanAddPiece is not consulted here.
        /// </summary>
        public void AddPiece(IGamePiece GamePiece)
        {
            occupants.Add(GamePiece);
            GamePiece.Space = this;
            OnPieceAdded();
        }

        protected virtual void OnPieceAdded()
        {
        }

        /// <summary>
        /// The piece's Space reference is left as it was. OnPieceRemoved runs even if the piece was
        /// not present.
        /// </summary>
        public void RemovePiece(IGamePiece GamePiece)
        {
            occupants.Remove(GamePiece);
            OnPieceRemoved();
        }

        protected virtual void OnPieceRemoved()
        {
        }

        /// <summary>
        /// The hook runs only once, whatever the number of pieces removed. Unlike Dispose, the
        /// removed pieces are not disposed.
        /// </summary>
        public void RemoveAllPieces()
        {
            occupants.Clear();
            OnPieceRemoved();
        }
        #endregion

        /// <summary>
        /// The output looks like "BoardSpace { coord, Occupants{ a, b } }". A ", " separator is
        /// added only before the second and later pieces.
        /// </summary>
        public override string ToString()
        {
            string occupantsString = "";
            for (int i = 0; i < this.Occupants.Count; i++)
            {
                IGamePiece gamePiece = this.Occupants[i];
                occupantsString += occupantsString == "" ? "" : ", ";
                occupantsString += gamePiece;
            }

            string txt =
                "BoardSpace { " +
                this.Coord + ", " +
                "Occupants{ " + occupantsString + " } }"
                ;
            return txt;
        }
    }
}
