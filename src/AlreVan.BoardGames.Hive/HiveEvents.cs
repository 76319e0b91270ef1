/*
 * Event-argument types for Hive piece events: one carries the old and new selected piece-type
 * stacks, the other a single piece type, and each sets its values only in its constructor.
 */
using System;
using AlreVan.BoardGames.Hive.GamePieces;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive
{
    public class SelectedStackEventArgs : EventArgs
    {
        public HiveGamePieceType OldStack { get; private set; }
        public HiveGamePieceType NewStack { get; private set; }

        public SelectedStackEventArgs(HiveGamePieceType OldStack, HiveGamePieceType NewStack)
        {
            this.OldStack = OldStack;
            this.NewStack = NewStack;
        }
    }

    public class PieceEventArgs : EventArgs
    {
        public HiveGamePieceType PieceType { get; private set; }

        public PieceEventArgs(HiveGamePieceType PieceType)
        {
            this.PieceType = PieceType;
        }
    }
}
