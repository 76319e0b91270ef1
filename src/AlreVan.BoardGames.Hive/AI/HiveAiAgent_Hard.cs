/*
 * Sets up the hard AI opponent. It raises the search depth and time limit, caps the branching
 * factor, and replaces the opening piece weights with a fixed table. A second table is used when
 * the Pillbug is enabled in the game settings.
 */
using System.Collections.Generic;

namespace AlreVan.BoardGames.Hive.AI
{
    public class HiveAiAgent_Hard : HiveAiAgent
    {
        const int HARD_AI_LOOKAHEAD = 3;

        public HiveAiAgent_Hard(AlreVan.BoardGames.Hive.Controllers.HiveComputerPlayerController computerPlayerController)
            : base(computerPlayerController)
        {
            //Increase the strength of the AI
            base.LookAhead = HARD_AI_LOOKAHEAD;

            // 30000 milliseconds, which is a 30 second budget per move.
            this.AiTimeLimitMillis = 30000;

            this.BranchingFactorUpperBound = 20;
            // BranchingFactorUpperBound was just set to 20, which is not null, so this always
            // yields false.
            this.UseKillerPlies = BranchingFactorUpperBound == null ? true : false;

            //Don't use a random opening - strengthen the opening plays
            OpeningWeightByPieceType = new Dictionary<int, double>
            {
                {0, 0.0},
                {1, 0.2},
                {2, 0.6},
                {3, 0.0},
                {4, 0.2}
            };

            HiveGameSettings settings = BoardGamePlayerController.GameController.GameData.GameSettings;

            if (settings.PillbugEnabled)
            {
                // Replaces the whole table rather than adding to it. Weight moves from types 2 and
                // 4 to type 5, and the total stays 1.0 (0.2 + 0.35 + 0.1 + 0.35), as in the table
                // above (0.2 + 0.6 + 0.2).
                OpeningWeightByPieceType = new Dictionary<int, double>
                {
                    {0, 0.0},
                    {1, 0.2},
                    {2, 0.35},
                    {3, 0.0},
                    {4, 0.1},
                    {5, 0.35}
                };
            }
        }
    }
}
