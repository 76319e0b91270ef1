using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon.AI;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.BoardGames.Hive.GamePieces;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.AI
{
    public class HiveAiAgent_Insane : HiveAiAgent
    {
        /// <summary>
        /// The same depth as Hard. This agent differs through a longer time limit and a wider
        /// branching cap.
        /// </summary>
        const int INSANE_AI_LOOKAHEAD = 3;

        public HiveAiAgent_Insane(HiveComputerPlayerController computerPlayerController)
            : base(computerPlayerController)
        {
            LookAhead = INSANE_AI_LOOKAHEAD;

            // Limit AI computation time per turn to this many milliseconds
            AiTimeLimitMillis = 60000;

            // Limit AI to this many plys evaluated per ply.  This does NOT limit the
            // number of plys evaluated exactly, it limits it to the first N plys the
            // AI evaluates in a more crude attempt at ordering plys to evaluate.
            BranchingFactorUpperBound = 35;

            // Use killer plys the AI detects for a win
            UseKillerPlies = (BranchingFactorUpperBound == null);

            // The weights sum to 1.0 (0.05 + 0.7 + 0.25). The value written 00.25 is simply 0.25.
            // Keys 0 and 3 are never drawn.
            OpeningWeightByPieceType = new Dictionary<int, double>
            {
                {0, 0.00},
                {1, 0.05},
                {2, 0.7},
                {3, 0.00},
                {4, 00.25},
            };

            // if pillbugs are we set modified values for opening weights based on piece types (override if necessary)
            if (BoardGamePlayerController.GameController.GameData.GameSettings.PillbugEnabled)
            {
                // With Pillbug enabled the weights are 0.05 + 0.35 + 0.25 + 0.35 = 1.0.
                OpeningWeightByPieceType = new Dictionary<int, double>
                {
                    {0, 0.00},
                    {1, 0.05},
                    {2, 0.35},
                    {3, 0.00},
                    {4, 00.25},
                    {5, 00.35},
                };
            }
        }
    }
}
