using System;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// Board change notifications. The sender type differs by event: the board for StateReset and
    /// CursorChanged, the piece for PieceAdded, PieceRemoved and PieceMoved, and the board for
    /// PieceChanged and PossibleMovesChanged. A handler must cast the sender to the type for that
    /// event, not to one common type.
    /// </summary>
    public interface IObservableBoard<TBoardSpace, TGamePiece, TBoardCoord, TBoardCoordF>
        where TBoardSpace : IBoardSpace<TBoardCoord, TBoardSpace>
        where TGamePiece : IGamePiece
        where TBoardCoord : IBoardCoord
        where TBoardCoordF : IBoardCoordF
    {

        /// <summary>
        /// Occurs when the board is reset.
        /// sender is a IBoard.
        /// </summary>
        event EventHandler<EventArgs> StateReset;

        /// <summary>
        /// Occurs when a piece is added to the board.
        /// Sender is a TGamePiece.
        /// </summary>
        event EventHandler<PieceAddedEventArgs<TGamePiece>> PieceAdded;


        /// <summary>
        /// Occurs when a piece is removed from the board.
        /// Sender is a TGamePiece.
        /// </summary>
        event EventHandler<PieceRemovedEventArgs<TGamePiece>> PieceRemoved;


        /// <summary>
        /// Occurs when the cursor is changed.
        /// Sender is a TBoard.
        /// </summary>
        event EventHandler<CursorChangedEventArgs<TBoardCoord, TBoardCoordF>> CursorChanged;

        /// <summary>
        /// Occurs when a piece has moved from
        /// one place to another place on the board.
        /// Sender is a TGamePiece.
        /// </summary>
        event EventHandler<PieceMovedEventArgs<TBoardCoord, TGamePiece>> PieceMoved;


        /// <summary>
        /// Occurs when a pieces state has changed.
        /// This is when I don't particularly care what the piece
        /// has changed into.
        /// Sender is a HiveBoard.
        /// </summary>
        event EventHandler<PieceChangedEventArgs<TBoardCoord, TGamePiece>> PieceChanged;


        /// <summary>
        /// Occurs when the possible moves have been changed.
        /// Sender is a HiveBoard.
        /// </summary>
        event EventHandler<PossibleMovesChangedEventArgs<TBoardCoord>> PossibleMovesChanged;

    }
}
