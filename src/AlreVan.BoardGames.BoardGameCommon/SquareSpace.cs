/*
 * Static neighbour arithmetic for square grids: eight single-step moves from a BoardCoord2D, where
 * above means Y minus 1 and left means X minus 1. It also provides a direction list, a lookup from
 * direction to coordinate, opposite directions and numeric-keypad cursor steps. CoordsInDirection
 * and the keypad mapping both go through the single-step methods, so the offset convention lives
 * in one place. No method here checks board bounds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// Every member is static or constant, so the class only groups the helpers.
    /// </summary>
    public class SquareSpace
    {
        /// <summary>
        /// One direction per surrounding square; the generic SquareSpace uses it to size its cached
        /// adjacency lists.
        /// </summary>
        public const int NUM_DIRECTIONS = 8;

        #region Methods

        /// <summary>
        /// Each step offsets X and Y by -1, 0 or +1; from (3, 3), AboveLeft gives (2, 2) and
        /// BelowRight gives (4, 4).
        /// </summary>
        public static BoardCoord2D AboveLeft(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X - 1, SourceCoord.Y - 1);
        }
        public static BoardCoord2D Above(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y - 1);
        }
        public static BoardCoord2D AboveRight(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X + 1, SourceCoord.Y - 1);
        }
        public static BoardCoord2D Right(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X + 1, SourceCoord.Y);
        }
        public static BoardCoord2D BelowRight(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X + 1, SourceCoord.Y + 1);
        }
        public static BoardCoord2D Below(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y + 1);
        }
        public static BoardCoord2D BelowLeft(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X - 1, SourceCoord.Y + 1);
        }
        public static BoardCoord2D Left(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X - 1, SourceCoord.Y);
        }
        public static SquareDirection[] GetAllSurroundingDirections()
        {
            // A new array is built on every call, running clockwise from AboveCenter when Y grows
            // downward, so callers may change it without affecting others.
            return new SquareDirection[] {	//In order so that a loop if we go/iterate around will navigate around the compass.
                SquareDirection.AboveCenter, 
                SquareDirection.AboveRight,
                SquareDirection.Right, 
                SquareDirection.BelowRight, 
                SquareDirection.BelowCenter, 
                SquareDirection.BelowLeft, 
                SquareDirection.Left, 
                SquareDirection.AboveLeft, 
            };
        }

        /// <param name="centerLocation">A coordinate that is euclidean/physical at the center. May well be interpreted as a coordinate of a square that will be at the center.</param>
        public static BoardCoord2D[] GetAllSurroundingCoordinates(BoardCoord2D centerLocation)
        {
            // The result has one coordinate per direction in the same order, so index 0 is the
            // square above and index 7 is the square above-left.
            SquareDirection[] ValidDirections = SquareSpace.GetAllSurroundingDirections();
            BoardCoord2D[] surroundingBoardCoords = new BoardCoord2D[ValidDirections.Length];
            for (int dirIdx = 0; dirIdx < ValidDirections.Length; dirIdx++)
            {
                surroundingBoardCoords[dirIdx] = CoordsInDirection(centerLocation, ValidDirections[dirIdx]);
            }
            return surroundingBoardCoords;
        }

        /// <param name="originalLocation">The coordinate at the center of the surrounding squares.</param>
        /// <param name="directionToGo">The direction to navigate from the center.</param>
        public static BoardCoord2D CoordsInDirection(BoardCoord2D originalLocation, SquareDirection directionToGo)
        {
            // Starting from the original coordinate means an unknown direction logs a warning and
            // returns the centre itself rather than throwing.
            BoardCoord2D resultCoords = originalLocation;
            switch (directionToGo)
            {
                case SquareDirection.AboveLeft:
                    resultCoords = SquareSpace.AboveLeft(originalLocation);
                    break;
                case SquareDirection.AboveCenter:
                    resultCoords = SquareSpace.Above(originalLocation);
                    break;
                case SquareDirection.AboveRight:
                    resultCoords = SquareSpace.AboveRight(originalLocation);
                    break;
                case SquareDirection.Right:
                    resultCoords = SquareSpace.Right(originalLocation);
                    break;
                case SquareDirection.BelowRight:
                    resultCoords = SquareSpace.BelowRight(originalLocation);
                    break;
                case SquareDirection.BelowCenter:
                    resultCoords = SquareSpace.Below(originalLocation);
                    break;
                case SquareDirection.BelowLeft:
                    resultCoords = SquareSpace.BelowLeft(originalLocation);
                    break;
                case SquareDirection.Left:
                    resultCoords = SquareSpace.Left(originalLocation);
                    break;
                default:
                    Logger.log(LogLevel.Warn, "Tried to find coordinates in an invalid direction: " +
                                              directionToGo);
                    break;
            }
            return resultCoords;
        }

        /// <summary>
        /// Pairs each direction with its mirror through the centre, such as AboveRight with
        /// BelowLeft. An unknown value is logged as an error and returned unchanged.
        /// </summary>
        public static SquareDirection OppositeDirection(SquareDirection direction)
        {
            SquareDirection oppDir;
            switch (direction)
            {
                case SquareDirection.AboveLeft:
                    oppDir = SquareDirection.BelowRight;
                    break;
                case SquareDirection.AboveCenter:
                    oppDir = SquareDirection.BelowCenter;
                    break;
                case SquareDirection.AboveRight:
                    oppDir = SquareDirection.BelowLeft;
                    break;
                case SquareDirection.Right:
                    oppDir = SquareDirection.Left;
                    break;
                case SquareDirection.BelowRight:
                    oppDir = SquareDirection.AboveLeft;
                    break;
                case SquareDirection.BelowCenter:
                    oppDir = SquareDirection.AboveCenter;
                    break;
                case SquareDirection.BelowLeft:
                    oppDir = SquareDirection.AboveRight;
                    break;
                case SquareDirection.Left:
                    oppDir = SquareDirection.Right;
                    break;
                default:
                    Logger.log(LogLevel.Error, "Tried to find opposite of an invalid direction: " +
                                               direction);
                    oppDir = direction;
                    break;
            }
            return oppDir;
        }

        /// <summary>
        /// Maps the numeric keypad layout onto the grid: 8 up, 2 down, 4 left, 6 right and the
        /// corner keys diagonal. Keys are tested in a fixed order and the first pressed one wins,
        /// so one call takes at most one step. With no matching key, NumPad5 included, the result
        /// is null.
        /// </summary>
        public static BoardCoord2D ProcessKeyboardCursorMovement(GamePadHelper gamePadHelper, BoardCoord2D OriginalCursorCoords)
        {
            BoardCoord2D newCursorCoords = null;

            if (gamePadHelper.WasKeyPressed(Keys.NumPad7))
            {
                newCursorCoords = SquareSpace.AboveLeft(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad8))
            {
                newCursorCoords = SquareSpace.Above(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad9))
            {
                newCursorCoords = SquareSpace.AboveRight(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad6))
            {
                newCursorCoords = SquareSpace.Right(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad3))
            {
                newCursorCoords = SquareSpace.BelowRight(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad2))
            {
                newCursorCoords = SquareSpace.Below(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad1))
            {
                newCursorCoords = SquareSpace.BelowLeft(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad4))
            {
                newCursorCoords = SquareSpace.Left(OriginalCursorCoords);
            }
            return newCursorCoords;
        }

        #endregion
    }
}
