/*
 * Defines the Hive-specific movement restrictions with the message shown for each, plus static
 * helpers for Hive pieces. loadXml reads one piece element and hands its type and owner to
 * CreatePiece, which builds the matching concrete piece through Factory. IsFreeToMoveTo_Static
 * checks a one-step slide between adjacent hex spaces at a given stack level.
 * BuildBoardAroundCenter fills a board with a white Queen ringed by white Spiders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive.GamePieces
{
    public class HiveMovementRestriction : MovementRestriction
    {
        /// <summary>
        /// Each restriction carries a distinct power of two, from 1 up to 64, so no two of the
        /// seven values share a bit.
        /// </summary>
        public static readonly HiveMovementRestriction OneHiveRule = new HiveMovementRestriction(1);
        public static readonly HiveMovementRestriction FreedomToMove = new HiveMovementRestriction(2);
        public static readonly HiveMovementRestriction NotOwner = new HiveMovementRestriction(4);
        public static readonly HiveMovementRestriction Queen_Not_Placed_Yet = new HiveMovementRestriction(8);
        public static readonly HiveMovementRestriction Pillbug_Stunned = new HiveMovementRestriction(16);
        public static readonly HiveMovementRestriction Pillbug_CantMoveLastPieceMoved = new HiveMovementRestriction(32);
        public static readonly HiveMovementRestriction Pillbug_CantMoveStack = new HiveMovementRestriction(64);

        /// <summary>
        /// Keyed by the static instances above, so a lookup needs one of those objects.
        /// </summary>
        public static readonly Dictionary<HiveMovementRestriction, String> RESTRICTION_STRINGS = new Dictionary<HiveMovementRestriction, string>()
                    {
                        { OneHiveRule, "Can't move this piece without violating the One Hive rule." },
                        { FreedomToMove, "This piece doesn't have Freedom To Move." },
                        { NotOwner, "You do not own this piece." },
                        { Queen_Not_Placed_Yet, "You can't move any placed-pieces until you place your Queen." },
                        { Pillbug_Stunned, "This piece was just moved by your opponent's pillbug and can't be moved this turn." },
                        { Pillbug_CantMoveLastPieceMoved, "This piece can't be moved by a pillbug because it was just moved on the last turn." },
                        { Pillbug_CantMoveStack, "Pillbugs cannot move stacked pieces." }
                    };

        #region private

        /// <summary>
        /// The private constructor limits instances to the static fields declared in this class.
        /// </summary>
        private HiveMovementRestriction(Int32 Value)
            : base(Value)
        {
        }

        #endregion
    }

    public static class HiveGamePiece
    {
        public const int ESTIMATED_MAX_MOVES_PER_PIECE = 50;

        /// <summary>
        /// reads one HivePiece from the current position of "reader"
        /// </summary>
        public static IHiveGamePiece loadXml(XmlReader reader)
        {
            IHiveGamePiece gp = null;
            // The reader must sit on the piece's start element, whose name is parsed
            // case-insensitively as the piece type; a name matching no HiveGamePieceType makes
            // Enum.Parse throw.
            HiveGamePieceType gpType = (HiveGamePieceType)Enum.Parse(typeof(HiveGamePieceType), reader.Name, true);

            // Moves off the piece's start tag onto its first child node.
            reader.Read();

            //Loop through all the properties of the this game piece until reach the end of the node (ie. the end tag)
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != gpType.ToString())
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Only an Owner child is understood; any other element name is logged and
                    // stepped over with a single Read.
                    switch (reader.Name)
                    {
                        case "Owner":
                            // ReadElementContentAsString already advances past the Owner element,
                            // so this branch needs no extra Read. An unknown owner leaves gp null,
                            // and a later Owner element replaces an earlier result.
                            switch (reader.ReadElementContentAsString())
                            {
                                case "Black":
                                    gp = CreatePiece(gpType, HivePlayerArmyType.Black);
                                    break;

                                case "White":
                                    gp = CreatePiece(gpType, HivePlayerArmyType.White);
                                    break;

                                default:
                                    Logger.log(LogLevel.Error, "Could not match army type in file. Did you change the names of the PlayerArmyTypes since you created the XML file?");
                                    break;
                            }
                            break;
                        default:
                            Logger.log(LogLevel.Warn, "While trying to load a HiveGamePiece's Owner on a Hive board, could not understand node name: " + reader.Name);
                            reader.Read();
                            break;
                    }
                }
                else
                {
                    // End tags belonging to child elements are skipped, so the loop exits only on
                    // the piece's own end tag.
                    reader.Read();
                }
            }
            //advance beyond this game piece's EndElement tag
            reader.Read();

            // Returns null when no Owner element named Black or White was found.
            return gp;
        }

        public static IHiveGamePiece CreatePiece(HiveGamePieceType Type, HivePlayerArmyType Army)
        {
            IHiveGamePiece result = null;
            switch (Type)
            {
                case HiveGamePieceType.Ant:
                    result = Factory<Ant>.Create(Army);
                    break;
                case HiveGamePieceType.Beetle:
                    result = Factory<Beetle>.Create(Army);
                    break;
                case HiveGamePieceType.Grasshopper:
                    result = Factory<Grasshopper>.Create(Army);
                    break;
                case HiveGamePieceType.Queen:
                    result = Factory<Queen>.Create(Army);
                    break;
                case HiveGamePieceType.Spider:
                    result = Factory<Spider>.Create(Army);
                    break;
                case HiveGamePieceType.Pillbug:
                    result = Factory<Pillbug>.Create(Army);
                    break;

                default:
                    // An unlisted type is logged and null is returned to the caller.
                    Logger.log(LogLevel.Warn, "Tried to copy a HiveGamePiece of type \"" + Type + "\" but that is not a recoginzed piece type in the Hive copy constructor.");
                    break;
            }
            return result;
        }

        public static bool IsFreeToMoveTo_Static(HiveBoard board, HiveSpace originalSpace, BoardCoord2D destination, int levelToExamine)
        {
            bool freeToMove = false;

            // The destination must be missing from the board, empty, or hold fewer occupants than
            // levelToExamine; otherwise the result stays false.
            if (!board.SpaceExists(destination) || board.GetSpace(destination).IsEmpty() || board.GetSpace(destination).NumOccupants < levelToExamine)
            {
                // Non-adjacent destinations are never free to move to, because only one-step
                // slides are examined.
                if (HexSpace.AreAdjacent(originalSpace.Coord, destination))
                {
                    HexDirection directionToMove = HexSpace.DirectionToGetFromAToB(originalSpace.Coord, destination);

                    BList<BoardCoord2D> sharedNeighborsInTheaterOfMove = Factory<BList<BoardCoord2D>>.Create(2);
                    // Fills the list with the coordinates that lie next to both the origin and the
                    // destination along the move direction.
                    HexSpace.SharedNeighborCoordsWithDirection(originalSpace.Coord, directionToMove, sharedNeighborsInTheaterOfMove);

                    int numSharedOccupied = 0;
                    // The loop counts shared neighbours that are missing, empty, or lower than
                    // levelToExamine, not those that block the move.
                    foreach (BoardCoord2D coord in sharedNeighborsInTheaterOfMove)
                        if (!board.SpaceExists(coord) || board.GetSpace(coord).IsEmpty() || board.GetSpace(coord).NumOccupants < levelToExamine)
                            numSharedOccupied++;

                    // The count is final before the list is disposed, so it does not depend on the
                    // list afterwards.
                    sharedNeighborsInTheaterOfMove.Dispose();

                    // At level 1 exactly one open shared neighbour is required: two open
                    // neighbours give 2 and the result is false, while one open neighbour gives 1
                    // and the result is true. At higher levels any count of 1 or more is enough.
                    if (levelToExamine == 1)
                        freeToMove = numSharedOccupied == 1;
                    else
                        freeToMove = numSharedOccupied >= 1;
                }
            }

            return freeToMove;
        }

        public static void BuildBoardAroundCenter(BoardCoord2D centerLocation, HexDirection[] fullDirections, HiveBoard board)
        {
            // The Queen goes on centerLocation first, and each Spider is then placed on the cell
            // one step away in one of the given directions.
            board.AddPiece(centerLocation, Factory<Queen>.Create(HivePlayerArmyType.White));

            foreach (HexDirection dir in fullDirections)
            {
                BoardCoord2D coord = HexSpace.CoordsInDirection(centerLocation, dir);
                board.AddPiece(coord, Factory<Spider>.Create(HivePlayerArmyType.White));
            }
        }
    }
}
