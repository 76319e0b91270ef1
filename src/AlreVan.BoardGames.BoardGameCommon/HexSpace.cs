/*
 * Does the geometry of a hex board stored as interleaved rows of BoardCoord2D. A straight step up
 * or down moves two rows, and a diagonal step moves one row with an X shift that depends on
 * whether the row is even or odd. The six per-direction functions are the base that
 * CoordsInDirection dispatches to, and the neighbour, adjacency, direction-finding and
 * opposite-direction helpers are built on them. Two static caches, the direction ring and the
 * neighbour arrays per centre, are shared by every caller. It also turns numpad, D-pad and
 * thumbstick input into a HexDirection, keeping the last result in static state so a held input is
 * reported once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.BoardGames.BoardGameCommon
{
    public static class HexSpace
    {
        public static BoardCoord2D CoordsInDirection(BoardCoord2D originalLocation, HexDirection directionToGo)
        {
            BoardCoord2D result = originalLocation;
            // An unrecognised enum value is logged as a warning and the original location is
            // returned unchanged, so the caller gets the centre coordinate back rather than an
            // error.
            switch (directionToGo)
            {
                case HexDirection.AboveLeft:
                    result = AboveLeft(originalLocation);
                    break;
                case HexDirection.AboveCenter:
                    result = Above(originalLocation);
                    break;
                case HexDirection.AboveRight:
                    result = AboveRight(originalLocation);
                    break;
                case HexDirection.BelowRight:
                    result = BelowRight(originalLocation);
                    break;
                case HexDirection.BelowCenter:
                    result = Below(originalLocation);
                    break;
                case HexDirection.BelowLeft:
                    result = BelowLeft(originalLocation);
                    break;
                default:
                    Logger.log(LogLevel.WARNING, "Tried to find coordinates in an invalid direction: " + directionToGo);
                    break;
            }
            return result;
        }

        public static BoardCoord2D AboveLeft(BoardCoord2D SourceCoord)
        {
            // Odd rows sit half a cell right of even rows, so the left diagonals of an even row
            // drop X by one while those of an odd row keep X: (3,4) goes to (2,3), but (3,3) goes
            // to (3,2). A negative odd Y gives a remainder of -1 in C#, which also takes the odd
            // branch.
            if (SourceCoord.Y % 2 == 0)
                return BoardCoord2D.Get(SourceCoord.X - 1, SourceCoord.Y - 1);
            else
                return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y - 1);
        }

        public static BoardCoord2D Above(BoardCoord2D SourceCoord)
        {
            // A straight vertical step skips the interleaved row in between, so (3,4) goes to
            // (3,2).
            return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y - 2);
        }

        public static BoardCoord2D AboveRight(BoardCoord2D SourceCoord)
        {
            // Mirrors AboveLeft: even rows keep X and odd rows add one, so (3,4) goes to (3,3) and
            // (3,3) goes to (4,2).
            if (SourceCoord.Y % 2 == 0)
                return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y - 1);
            else
                return BoardCoord2D.Get(SourceCoord.X + 1, SourceCoord.Y - 1);
        }

        public static BoardCoord2D BelowLeft(BoardCoord2D SourceCoord)
        {
            // (3,4) goes to (2,5) and (3,3) goes to (3,4); AboveRight of (3,4) is (3,3) again, so
            // each diagonal is the inverse of its opposite.
            if (SourceCoord.Y % 2 == 0)
                return BoardCoord2D.Get(SourceCoord.X - 1, SourceCoord.Y + 1);
            else
                return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y + 1);
        }

        public static BoardCoord2D Below(BoardCoord2D SourceCoord)
        {
            return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y + 2);
        }

        public static BoardCoord2D BelowRight(BoardCoord2D SourceCoord)
        {
            // (3,4) goes to (3,5) and (3,3) goes to (4,4).
            if (SourceCoord.Y % 2 == 0)
                return BoardCoord2D.Get(SourceCoord.X, SourceCoord.Y + 1);
            else
                return BoardCoord2D.Get(SourceCoord.X + 1, SourceCoord.Y + 1);
        }

        /// <summary>
        /// Tests each neighbour in clockwise ring order and returns the first match; for example,
        /// A=(3,4) and B=(3,5) give BelowRight. Equal points and non-adjacent points both throw
        /// ArgumentException, each with its own message.
        /// </summary>
        public static HexDirection DirectionToGetFromAToB(BoardCoord2D pointA, BoardCoord2D pointB)
        {
            if (Above(pointA).Equals(pointB))
                return HexDirection.AboveCenter;
            if (AboveRight(pointA).Equals(pointB))
                return HexDirection.AboveRight;
            if (BelowRight(pointA).Equals(pointB))
                return HexDirection.BelowRight;
            if (Below(pointA).Equals(pointB))
                return HexDirection.BelowCenter;
            if (BelowLeft(pointA).Equals(pointB))
                return HexDirection.BelowLeft;
            if (AboveLeft(pointA).Equals(pointB))
                return HexDirection.AboveLeft;
            else if (pointA.Equals(pointB))
                throw new ArgumentException("Failed precondition: tried to find direction from pointA to pointB when they were the same point");
            else
                throw new ArgumentException("Failed precondition: tried to find direction from pointA to pointB when they were not adjacent to each other.  Points were: " + pointA + " - and - " + pointB);
        }

        /// <summary>
        /// Holds the last result GetDirectionPressed handed out and is shared by all its callers;
        /// it becomes null after a call with no input.
        /// </summary>
        private static HexDirection? _previousDirectionPressed = null;

        /// <summary>
        /// Lazily built clockwise ring of the six directions, starting at AboveCenter. The same
        /// array instance is returned to every caller, so a write to it would change every later
        /// lookup.
        /// </summary>
        private static HexDirection[] _allSurroundingDirections = null;

        public static HexDirection[] GetAllSurroundingDirections()
        {
            if (_allSurroundingDirections == null)
            {
                _allSurroundingDirections = new HexDirection[6];
                _allSurroundingDirections[0] = HexDirection.AboveCenter;
                _allSurroundingDirections[1] = HexDirection.AboveRight;
                _allSurroundingDirections[2] = HexDirection.BelowRight;
                _allSurroundingDirections[3] = HexDirection.BelowCenter;
                _allSurroundingDirections[4] = HexDirection.BelowLeft;
                _allSurroundingDirections[5] = HexDirection.AboveLeft;
            }
            return _allSurroundingDirections;
        }

        /// <summary>
        /// Length of the direction ring and of every neighbour array built here.
        /// </summary>
        public const int NUM_DIRECTIONS = 6;

        /// <summary>
        /// Neighbour arrays cached per centre, looked up through BoardCoord2D equality and hashing;
        /// an entry is added for each new centre and none is ever removed.
        /// </summary>
        private static Dictionary<BoardCoord2D, BoardCoord2D[]> surroundingCoordsByCenter = new Dictionary<BoardCoord2D, BoardCoord2D[]>();

        public static BoardCoord2D[] GetAllSurroundingCoordinates(BoardCoord2D centerLocation)
        {
            BoardCoord2D[] returnCoords;

            // Builds the six neighbours in the ring order of GetAllSurroundingDirections on first
            // use. The cached instance itself is returned, so callers must not modify it.
            if (surroundingCoordsByCenter.ContainsKey(centerLocation))
            {
                returnCoords = surroundingCoordsByCenter[centerLocation];
            }
            else
            {
                returnCoords = new BoardCoord2D[NUM_DIRECTIONS];

                HexDirection[] surroundingDirections = GetAllSurroundingDirections();

                for (int i = 0; i < HexSpace.NUM_DIRECTIONS; i++)
                {
                    returnCoords[i] = CoordsInDirection(centerLocation, surroundingDirections[i]);
                }

                surroundingCoordsByCenter[centerLocation] = returnCoords;
            }

            return returnCoords;
        }

        /// <summary>
        /// Walks the six directions from pointA looking for pointB; a point is never adjacent to
        /// itself, because no direction returns the origin.
        /// </summary>
        public static bool AreAdjacent(BoardCoord2D pointA, BoardCoord2D pointB)
        {
            bool adjacent = false;

            foreach (HexDirection direction in HexSpace.GetAllSurroundingDirections())
            {
                BoardCoord2D coordInDirection = HexSpace.CoordsInDirection(pointA, direction);

                if (coordInDirection.Equals(pointB))
                {
                    adjacent = true;
                    break;
                }
            }

            return adjacent;
        }


        /// <summary>
        /// Appends, without clearing the list, the two ring entries beside neighborDirection. It
        /// treats the direction's integer value as a position in the ring from
        /// GetAllSurroundingDirections and steps one place each way, wrapped with Mod, so it relies
        /// on the enum values following that ring order.
        /// </summary>
        public static void SharedNeighborCoordsWithDirection(BoardCoord2D coords, HexDirection neighborDirection, BList<BoardCoord2D> sharedNeighborCoords)
        {
            HexDirection[] allDirections = HexSpace.GetAllSurroundingDirections();
            sharedNeighborCoords.Add(CoordsInDirection(coords, allDirections[((int)neighborDirection + 1).Mod(HexSpace.NUM_DIRECTIONS)]));
            sharedNeighborCoords.Add(CoordsInDirection(coords, allDirections[((int)neighborDirection - 1).Mod(HexSpace.NUM_DIRECTIONS)]));
        }

        public static HexDirection OppositeDirection(HexDirection direction)
        {
            HexDirection reverseDirection;
            // Each direction maps to the one three places round the ring; an unrecognised value is
            // logged at ASSERT level and returned as it is.
            switch (direction)
            {
                case HexDirection.AboveLeft:
                    reverseDirection = HexDirection.BelowRight;
                    break;
                case HexDirection.AboveCenter:
                    reverseDirection = HexDirection.BelowCenter;
                    break;
                case HexDirection.AboveRight:
                    reverseDirection = HexDirection.BelowLeft;
                    break;
                case HexDirection.BelowRight:
                    reverseDirection = HexDirection.AboveLeft;
                    break;
                case HexDirection.BelowCenter:
                    reverseDirection = HexDirection.AboveCenter;
                    break;
                case HexDirection.BelowLeft:
                    reverseDirection = HexDirection.AboveRight;
                    break;
                default:
                    Logger.log(LogLevel.ASSERT, "Tried to find opposite of an invalid direction: " + direction);
                    reverseDirection = direction;
                    break;
            }

            return reverseDirection;

        }

        public static HexDirection? GetDirectionPressed(GamePadHelper gamePadHelper)
        {
            HexDirection? directionToGo = null;

            // The table follows the numpad layout, with 7-8-9 on top and 1-2-3 below; 4 and 6 have
            // no entry because there is no sideways direction. The table is rebuilt on every call.
            Dictionary<int, HexDirection> keyToDirection = new Dictionary<int,HexDirection>();
            keyToDirection.Add((int)Keys.NumPad1, HexDirection.BelowLeft);
            keyToDirection.Add((int)Keys.NumPad2, HexDirection.BelowCenter);
            keyToDirection.Add((int)Keys.NumPad3, HexDirection.BelowRight);
            keyToDirection.Add((int)Keys.NumPad7, HexDirection.AboveLeft);
            keyToDirection.Add((int)Keys.NumPad8, HexDirection.AboveCenter);
            keyToDirection.Add((int)Keys.NumPad9, HexDirection.AboveRight);

            // When several keys are pressed in the same call, a later match overwrites an earlier
            // one.
            foreach (int keyVal in keyToDirection.Keys)
            {
                Keys key = (Keys)keyVal;
                if (gamePadHelper.WasKeyPressed(key))
                {
                    directionToGo = keyToDirection[(int)key];
                }
            }


            // D-pad input overrides any keyboard result. Up or down picks the upper or lower half,
            // and left or right pressed in the same call picks the diagonal; left or right alone
            // gives nothing.
            if (gamePadHelper.WasPressed(Buttons.DPadUp))
            {
                if (gamePadHelper.WasPressed(Buttons.DPadLeft))
                {
                    directionToGo = HexDirection.AboveLeft;
                }
                else if (gamePadHelper.WasPressed(Buttons.DPadRight))
                {
                    directionToGo = HexDirection.AboveRight;
                }
                else
                {
                    directionToGo = HexDirection.AboveCenter;
                }
            }
            else if (gamePadHelper.WasPressed(Buttons.DPadDown))
            {
                if (gamePadHelper.WasPressed(Buttons.DPadLeft))
                {
                    directionToGo = HexDirection.BelowLeft;
                }
                else if (gamePadHelper.WasPressed(Buttons.DPadRight))
                {
                    directionToGo = HexDirection.BelowRight;
                }
                else
                {
                    directionToGo = HexDirection.BelowCenter;
                }
            }

            // The thumbstick overrides both, with 90 degrees mapping to AboveCenter and 270 to
            // BelowCenter. Each direction owns a 40-degree sector, so 45 gives AboveRight. Angles
            // in the gaps between sectors, such as 65 or 180, leave the earlier result in place.
            Vector2 movementThumbstickState = gamePadHelper.GetMovementThumbstickState();
            if (GamePadHelper.ThumbstickMovementIsSignificant(movementThumbstickState))
            {
                float angle = GamePadHelper.GetThumbstickAngle(movementThumbstickState);

                if (angle >= 20 && angle <= 60)
                    directionToGo = HexDirection.AboveRight;
                else if (angle >= 70 && angle <= 110)
                    directionToGo = HexDirection.AboveCenter;
                else if (angle >= 120 && angle <= 160)
                    directionToGo = HexDirection.AboveLeft;
                else if (angle >= 200 && angle <= 240)
                    directionToGo = HexDirection.BelowLeft;
                else if (angle >= 250 && angle <= 290)
                    directionToGo = HexDirection.BelowCenter;
                else if (angle >= 300 && angle <= 340)
                    directionToGo = HexDirection.BelowRight;
            }

            //if we're trying to move in the same direction as the last time, nuke the direction and make it look like we haven't moved
            if (directionToGo == _previousDirectionPressed)
            {
                directionToGo = null;
            }
            else
            {
                // Storing null when nothing was pressed is what lets the same direction be
                // reported again. Inputs of AboveRight, AboveRight, nothing, AboveRight return
                // AboveRight, null, null, AboveRight.
                _previousDirectionPressed = directionToGo;
            }

            return directionToGo;
        }

        /// <summary>
        /// Checks only numpad keys, in the fixed order 7, 8, 9, 3, 2, 1, so the first pressed key
        /// wins. It returns null when none is pressed and neither reads nor updates the repeat
        /// state of GetDirectionPressed.
        /// </summary>
        public static BoardCoord2D ProcessKeyboardCursorMovement(GamePadHelper gamePadHelper, BoardCoord2D OriginalCursorCoords)
        {
            BoardCoord2D result = null;

            if (gamePadHelper.WasKeyPressed(Keys.NumPad7))
            {
                result = AboveLeft(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad8))
            {
                result = Above(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad9))
            {
                result = AboveRight(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad3))
            {
                result = BelowRight(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad2))
            {
                result = Below(OriginalCursorCoords);
            }
            else if (gamePadHelper.WasKeyPressed(Keys.NumPad1))
            {
                result = BelowLeft(OriginalCursorCoords);
            }

            return result;
        }
    }
}
