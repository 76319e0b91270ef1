/*
 * Event data naming a stack of pieces to show as hovered and the coordinate of their board space.
 * DoActionInstantly chooses an instant action over an animated one; it stays false unless the
 * three-argument constructor sets it, and all three properties remain settable afterwards.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;

namespace AlreVan.BoardGames.Hive
{
    public class HoverPieceEventArgs : EventArgs
    {
        public AlreVan.GameCommon.IReadOnlyList<IGamePiece> StackToHover { get; set; }
        public BoardCoord2D Coords { get; set; }
        public Boolean DoActionInstantly { get; set; }

        public HoverPieceEventArgs(AlreVan.GameCommon.IReadOnlyList<IGamePiece> stackToHover, BoardCoord2D spaceCoords)
        {
            this.StackToHover = stackToHover;
            this.Coords = spaceCoords;
            this.DoActionInstantly = false;
        }

        public HoverPieceEventArgs(AlreVan.GameCommon.IReadOnlyList<IGamePiece> stackToHover, BoardCoord2D spaceCoords, Boolean instantInsteadOfAnimated)
        {
            this.StackToHover = stackToHover;
            this.Coords = spaceCoords;
            this.DoActionInstantly = instantInsteadOfAnimated;
        }
    }
}
