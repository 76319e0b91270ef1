/*
 * Sets the search settings for a mid-level Hive AI agent: a lookahead of 2, a 10-second time
 * limit, killer plies off and a branching bound of 50. It also sets opening weights per piece
 * type, using a second table when the pillbug is enabled.
 */
using System.Collections.Generic;
using AlreVan.BoardGames.Hive.Controllers;

namespace AlreVan.BoardGames.Hive.AI
{
	public class HiveAiAgent_Medium : HiveAiAgent {
		private const int MEDIUM_AI_LOOKAHEAD = 2;

		public HiveAiAgent_Medium(HiveComputerPlayerController computerPlayerController) : base(computerPlayerController) {
			LookAhead = MEDIUM_AI_LOOKAHEAD;
			AiTimeLimitMillis = 10000;
			UseKillerPlies = false;

			BranchingFactorUpperBound = 50;
			OpeningWeightByPieceType = new Dictionary<int, double>() {
				{0, .25},
				{1, .25},
				{2, .25},
				//is not allowed first move:
				{3, 0},
				{4, .25}

			};
			// With the pillbug on, six piece types are weighted instead of five, so the shares
			// drop from .25 to .2; both tables total 1 (4 × .25 and 5 × .2), and type 3 stays at
			// 0.
			if (BoardGamePlayerController.GameController.GameData.GameSettings.PillbugEnabled) {
				OpeningWeightByPieceType = new Dictionary<int, double>() {
				{0, .2},
				{1, .2},
				{2, .2},
				//is not allowed first move:
				{3, 0},
				{4, .2},
				{5, .2}

			};

			}
		}
	}
}
