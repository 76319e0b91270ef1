/*
 * Defines the Hive turn modes as four shared instances, each named by a private string constant.
 * It also adds those same four names to the base class's set of valid turn-mode names.
 */
using System;
using AlreVan.BoardGames.Hive.GamePieces;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive
{
    public class HiveTurnMode : GameCommon.TurnMode
    {
        private const String CHOOSINGPIECETOPLACE_STR = "choosingpiecetoplace";
        private const String PLACINGPIECE_STR = "placingpiece";
        private const String CHOOSINGPIECETOMOVE_STR = "choosingpiecetomove";
        private const String MOVINGPIECE_STR = "movingpiece";

        public static HiveTurnMode ChoosingPieceToPlace = new HiveTurnMode(CHOOSINGPIECETOPLACE_STR);
        public static HiveTurnMode PlacingPiece = new HiveTurnMode(PLACINGPIECE_STR);
        public static HiveTurnMode ChoosingPieceToMove = new HiveTurnMode(CHOOSINGPIECETOMOVE_STR);
        public static HiveTurnMode MovingPiece = new HiveTurnMode(MOVINGPIECE_STR);

        public HiveTurnMode(String turnModeName) : base(turnModeName) { }

        /// <summary>
        /// Takes the set built by the base class and adds the four Hive names, so the result holds
        /// both. The constants keep these names identical to the ones given to the static
        /// instances.
        /// </summary>
        public override GameCommon.BSet<String> GetValidTurnModes()
        {
            GameCommon.BSet<String> tModes;

            tModes = base.GetValidTurnModes();
            tModes.Add(CHOOSINGPIECETOPLACE_STR);
            tModes.Add(PLACINGPIECE_STR);
            tModes.Add(CHOOSINGPIECETOMOVE_STR);
            tModes.Add(MOVINGPIECE_STR);

            return tModes;
        }
    }
}
