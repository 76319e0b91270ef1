using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// A game piece that works with a board game
    /// </summary>
    public interface IGamePiece : IDisposable
    {
        IBoardSpace Space { get; set; }

        int Orientation { get; set; }

        /// <summary>
        /// The copy is an IGamePiece, so it is also IDisposable and is disposed on its own, apart
        /// from the source piece.
        /// </summary>
        IGamePiece Copy();

        /// <summary>
        /// Which player owns the piece.
        /// </summary>
        PlayerArmyType Owner { get; }

        int ID { get; }

        /// <summary>
        /// Makes the player the new owner of the piece.
        /// </summary>
        /// <param name="Owner"></param>
        void SetOwner(PlayerArmyType Owner);

        /// <summary>
        /// Checks a single destination. The turn player is passed separately from Owner.
        /// GetValidMoves lists every destination and reports the restriction that applied.
        /// </summary>
        bool IsValidMove(IBoard board, IBoardSpace mySpace, IBoardCoord destination, PlayerArmyType playerWhoseTurnItIs);

        /// <summary>
        /// Gets the valid move coords for this piece.
        /// </summary>
        /// <param name="board">Where is the piece located on.</param>
        /// <param name="mySpace">What space is the piece on.</param>
        /// <returns></returns>
        AlreVan.GameCommon.IReadOnlyList<IBoardCoord> GetValidMoves(IBoard board, IBoardSpace mySpace, PlayerArmyType playerWhoseTurnItIs, out MovementRestriction restriction);
    }
}
