using System;
using Microsoft.Xna.Framework.Steam.Net;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IBoard
    {
        /// <summary>
        /// Where does the cursor initialize to.
        /// </summary>
        IBoardCoord DefaultCursorCoords { get; }

        /// <summary>
        /// Convert a given float coordinate on the board to an int coordinate.
        /// Translates a visual mouse position to a board space. Think of it as
        /// translating from screen space to board space.
        /// </summary>
        /// <param name="Coord"></param>
        /// <returns></returns>
        IBoardCoord ConvertCoordFromF(IBoardCoordF Coord);

        /// <summary>
        /// Convert a given int coordinate on the board to a float coordinate.
        /// Think of it as translating from board space to screen space.
        /// </summary>
        /// <param name="Coord"></param>
        /// <returns></returns>
        IBoardCoordF ConvertCoordToF(IBoardCoord Coord);

        int NumPieces { get; }

        bool CursorEnabled { get; set; }

        /// <summary>
        /// The integer space under the cursor can only be set through SetCursorLocation, while the
        /// float position has its own setter.
        /// </summary>
        IBoardCoord CursorCoords { get; }
        IBoardCoordF CursorCoordsF { get; set; }

        void SetCursorLocation(IBoardCoord Coord);

        /// <summary>
        /// The result reports whether the piece was placed at Coord.
        /// </summary>
        bool AddPiece(IBoardCoord Coord, IGamePiece Piece);

        IBoardSpace GetSpace(IBoardCoord Coord);

        /// <summary>
        /// Determines if the specified space exists.
        /// </summary>
        bool SpaceExists(IBoardCoord Coord);

        // Sets a space to empty.
        void ClearSpace(IBoardCoord iBoardCoord);

        /// <summary>
        /// Maps gamepad or keyboard input to a cursor move from OriginalCursorCoords and returns
        /// the resulting space.
        /// </summary>
        IBoardCoord ProcessKeyboardCursorMovement(GamePadHelper gamePadHelper, IBoardCoord OriginalCursorCoords);

        void Reset();


        void NeedsToRefresh();
    }
}
