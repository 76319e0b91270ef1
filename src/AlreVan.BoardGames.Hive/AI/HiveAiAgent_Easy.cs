/*
 * Sets up the easy difficulty of the shared Hive minimax agent: a one-ply search with a 10000 ms
 * limit, killer plies off and no branching-factor cap. It also replaces the base agent's opening
 * weights with an even spread over the piece types. The pillbug check reads the game settings
 * through the controller the base constructor stored, so it reflects the settings at the moment
 * the agent is built.
 */
using System.Collections.Generic;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive.AI
{
    /// <summary>
    /// A simple AI agent that uses the MiniMax algorithm with A-B pruning
    /// to choose a strong or even optimal move given a search depth limit.
    /// </summary>
    public class HiveAiAgent_Easy : HiveAiAgent
    {
        private const int EASY_AI_LOOKAHEAD = 1;

        public HiveAiAgent_Easy(HiveComputerPlayerController computerPlayerController)
            : base(computerPlayerController)
        {
            LookAhead = EASY_AI_LOOKAHEAD;
            AiTimeLimitMillis = 10000;
            UseKillerPlies = false;
            BranchingFactorUpperBound = null;
            // The base GetRandomPieceByWeight walks these entries, subtracting each weight from a
            // pick in [0, 1) until one weight exceeds what is left. So every entry gets a chance
            // equal to its weight whatever the enumeration order, and the 0.0 Ladybug entry is
            // never chosen.
            OpeningWeightByPieceType = new Dictionary<int, double> {   {(int)HiveGamePieceType.Ant, 25.0/100 },
                                                                       {(int)HiveGamePieceType.Beetle, 25.0/100 },
                                                                       {(int)HiveGamePieceType.Grasshopper, 25.0/100 },
                                                                       {(int)HiveGamePieceType.Ladybug, 0.0/100 },
                                                                       {(int)HiveGamePieceType.Spider, 25.0/100 } };

            if (BoardGamePlayerController.GameController.GameData.GameSettings.PillbugEnabled)
            {
                // With pillbug enabled the weights become five 20% shares, so each playable
                // opening type keeps an equal chance and the weights still add up to 1.0.
                OpeningWeightByPieceType = new Dictionary<int, double> {    {(int)HiveGamePieceType.Ant, 20.0/100 },
                                                                            {(int)HiveGamePieceType.Beetle, 20.0/100 },
                                                                            {(int)HiveGamePieceType.Grasshopper, 20.0/100 },
                                                                            {(int)HiveGamePieceType.Ladybug, 0.0/100 },
                                                                            {(int)HiveGamePieceType.Spider, 20.0/100 },
                                                                            {(int)HiveGamePieceType.Pillbug, 20.0/100 } };
            }
        }
    }
}
