/*
 * The result of a mouse pick on the Hive board: the board coordinate from the base result plus the
 * army and a piece type, which may be null.
 */
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;

namespace AlreVan.BoardGames.Hive
{
    public class HiveMousePickingResult : BoardGameMousePickingResult<BoardCoord2D>
    {
        public HivePlayerArmyType ArmyType { get; set; }
        public HiveGamePieceType? PieceType { get; set; }

        public HiveMousePickingResult(BoardCoord2D boardCoord, HivePlayerArmyType armyType, HiveGamePieceType? pieceType) :
            base(boardCoord)
        {
            ArmyType = armyType;
            PieceType = pieceType;
        }
    }
}
