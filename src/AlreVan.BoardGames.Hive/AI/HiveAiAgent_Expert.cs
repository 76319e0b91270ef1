using System.Collections.Generic;

using Microsoft.Xna.Framework;

using AlreVan.GameCommon;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.BoardGameCommon.AI;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;

namespace AlreVan.BoardGames.Hive.AI
{
	/// <summary>
	/// Expert difficulty only tunes search limits and opening weights; the search itself comes from
	/// HiveAiAgent.
	/// </summary>
	public class HiveAiAgent_Expert : HiveAiAgent
	{

		// The amount of Plies this agent will look ahead the next time it calculates its next ply.  This is a
		// default setting, and can be overriden by the calling code.
		private const int EXPERT_AI_LOOKAHEAD = 3;



		public HiveAiAgent_Expert( HiveComputerPlayerController computerPlayerController )
			: base( computerPlayerController )
		{

			// Init Member Variables

			this.LookAhead = HiveAiAgent_Expert.EXPERT_AI_LOOKAHEAD;
			// 45000 ms gives the search 45 seconds per decision.
			this.AiTimeLimitMillis = 45000;
			this.BranchingFactorUpperBound = 30;
			// Killer plies are only used when no branching bound is set, so with the bound of 30
			// set just above this evaluates to false.
			this.UseKillerPlies = ( BranchingFactorUpperBound == null );

			// Keyed by the int value of each piece type. This set sums to 1.0 (0.05 + 0.7 + 0.25);
			// Ant and Queen get 0.0.
			OpeningWeightByPieceType = new Dictionary< int, double >() { { (int) HiveGamePieceType.Ant,			0.0	},
																		 { (int) HiveGamePieceType.Beetle,			0.05	},
																		 { (int) HiveGamePieceType.Grasshopper,		0.7	},
																		 { (int) HiveGamePieceType.Queen,			0.0	},
																		 { (int) HiveGamePieceType.Spider,			0.25	} };

			//	Use different opening weights if we're playing with the Pillbug.
			if ( this.BoardGamePlayerController.GameController.GameData.GameSettings.PillbugEnabled )
			{
				// The Pillbug takes half of the Grasshopper's 0.7, so each gets 0.35 and the set
				// still sums to 1.0.
				OpeningWeightByPieceType = new Dictionary< int, double >() { { (int) HiveGamePieceType.Ant,			0.0	},
																			 { (int) HiveGamePieceType.Beetle,			0.05	},
																			 { (int) HiveGamePieceType.Grasshopper,		0.35	},
																			 { (int) HiveGamePieceType.Queen,			0.0	},
																			 { (int) HiveGamePieceType.Spider,			0.25	},
																			 { (int) HiveGamePieceType.Pillbug,		0.35	} };
			}
		}

	}
}
