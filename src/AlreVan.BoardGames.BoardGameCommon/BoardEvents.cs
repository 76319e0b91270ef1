/*
 * Defines the EventArgs payloads raised for board changes: a piece added or removed, a piece moved
 * between two coordinates or changed in place, the cursor changing, and the set of possible moves
 * changing. Each payload is filled once in its constructor and exposed through getters with
 * private setters, so handlers can read it but not change it. The move and change payloads also
 * carry a PlyFinishedCallback that is handed to handlers unchanged.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    #region Event
    
    public class PieceAddedEventArgs<TGamePiece> : EventArgs where TGamePiece : IGamePiece
    {
        public TGamePiece PieceAdded { get; private set; }

        public PieceAddedEventArgs(TGamePiece PieceAdded)
        {
            this.PieceAdded = PieceAdded;
        }
    }

    public class PieceRemovedEventArgs<TGamePiece> : EventArgs where TGamePiece : IGamePiece
    {
        public TGamePiece PieceRemoved { get; private set; }

        public PieceRemovedEventArgs(TGamePiece PieceRemoved)
        {
            this.PieceRemoved = PieceRemoved;
        }
    }

    /// <summary>
    /// Carries no data of its own; only the coordinate type parameters tell one cursor event type
    /// from another.
    /// </summary>
    public class CursorChangedEventArgs<TBoardCoord, TBoardCoordF> : EventArgs
        where TBoardCoord : IBoardCoord
        where TBoardCoordF : IBoardCoordF
    {
        public CursorChangedEventArgs()
        {
        }
    }

    public class PieceMovedEventArgs<TBoardCoord, TGamePiece> : EventArgs 
        where TBoardCoord : IBoardCoord 
        where TGamePiece : IGamePiece
    {
        public TBoardCoord OldCoords { get; private set; }
        public TBoardCoord NewCoords { get; private set; }

        public TGamePiece Piece { get; private set; }
        public PlyFinishedCallback PlyFinished { get; private set; }

        public PieceMovedEventArgs(TBoardCoord OldCoords, TBoardCoord NewCoords, TGamePiece Piece, PlyFinishedCallback PlyFinished)
        {
            this.OldCoords = OldCoords;
            this.NewCoords = NewCoords;
            this.Piece = Piece;
            this.PlyFinished = PlyFinished;
        }
    }

    public class PieceChangedEventArgs<TBoardCoord, TGamePiece> : EventArgs
        where TBoardCoord : IBoardCoord
        where TGamePiece : IGamePiece
    {
        public TBoardCoord Coords { get; private set; }

        public TGamePiece Piece { get; private set; }
        public PlyFinishedCallback PlyFinished { get; private set; }

        public PieceChangedEventArgs(TBoardCoord coords, TGamePiece Piece, PlyFinishedCallback PlyFinished)
        {
            this.Coords = coords;
            this.Piece = Piece;
            this.PlyFinished = PlyFinished;
        }
    }

    public class PossibleMovesChangedEventArgs<TBoardCoord> : EventArgs
        where TBoardCoord : IBoardCoord
    {
        /// <summary>
        /// Stays null when the constructor is given null, so handlers must check for null before
        /// enumerating.
        /// </summary>
        public IEnumerable<TBoardCoord> PossibleMoves { get; private set; }

        public PossibleMovesChangedEventArgs(AlreVan.GameCommon.IReadOnlyList<TBoardCoord> PossibleMoves)
        {
            // Copies the entries into a new List so later changes to the caller's list do not show
            // up in an event already raised; a source of three moves yields a separate three-item
            // list.
            if (PossibleMoves != null)
            {
                List<TBoardCoord> possibleMoveList = new List<TBoardCoord>();

                // Uses indexed access because the parameter is the AlreVan.GameCommon list type,
                // not a System.Collections one.
                for (int i = 0; i < PossibleMoves.Count; i++)
                {
                    possibleMoveList.Add(PossibleMoves[i]);
                }

                this.PossibleMoves = possibleMoveList;
            }
        }
    }
    
    #endregion
}
