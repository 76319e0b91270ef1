/*
 * Packs what a mouse pick hit into a color and unpacks it again: the red channel tags the kind of
 * hit, 229 for a board coordinate and RED_VALUE_FOR_HUD_PIECES for a HUD piece, while green and
 * blue carry the payload. DecodePick reverses both GeneratePickId overloads and returns null for
 * any other red value.
 */
using Microsoft.Xna.Framework;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.BoardGameCommon;

namespace AlreVan.BoardGames.Hive
{
    public static class HiveMousePickingEncoder
    {
        public const int RED_VALUE_FOR_HUD_PIECES = 123;

        public static Color GeneratePickId(BoardCoord2D Coord)
        {
            return new Color(229, BC2DMousePickingEncoder.EncodeCoord(Coord.X), BC2DMousePickingEncoder.EncodeCoord(Coord.Y));
        }

        public static Color GeneratePickId(HivePlayerArmyType ArmyType, HiveGamePieceType PieceType)
        {
            // Green is 0 for Black and 1 for every other army; blue holds the piece type's enum
            // value.
            return new Color(RED_VALUE_FOR_HUD_PIECES, ArmyType == HivePlayerArmyType.Black ? 0 : 1, (int)PieceType);
        }

        public static HiveMousePickingResult DecodePick(Color Pick)
        {
            HiveMousePickingResult pickResult = null;
            BoardCoord2D coords = null;
            HivePlayerArmyType army = null;
            HiveGamePieceType? pieceType = null;

            if (Pick.R == 229)
            {
                coords = BoardCoord2D.Get(BC2DMousePickingEncoder.DecodeCoord((int)Pick.G), BC2DMousePickingEncoder.DecodeCoord((int)Pick.B));
                pickResult = new HiveMousePickingResult(coords, null, null);
            }
            else if (Pick.R == RED_VALUE_FOR_HUD_PIECES)
            {
                // A green other than 0 or 1 leaves army null while the piece type is still decoded
                // from blue.
                if (Pick.G == 0)
                {
                    army = HivePlayerArmyType.Black;
                }
                else if (Pick.G == 1)
                {
                    army = HivePlayerArmyType.White;
                }
                pieceType = (HiveGamePieceType)Pick.B;
                pickResult = new HiveMousePickingResult(null, army, pieceType);
            }

            return pickResult;
        }
    }
}
