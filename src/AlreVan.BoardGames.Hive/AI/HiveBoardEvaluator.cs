/*
 * Scores a Hive position for one AI player as a weighted sum of heuristic factors.
 * Heuristic_AlreVan_1 resets the per-factor raw counts in two instance dictionaries, one for the
 * owning player and one for the opponent. It then fills them from placement options, a scan of
 * every occupied space, and queen-surround counts, and multiplies each count by a weight that is
 * positive for the owner and negated for the opponent. DebugBoardScoreOnScreen and the logDetails
 * path read those same dictionaries back after an evaluation to print the breakdown.
 * Heuristic_Dumbot is a separate, self-contained scoring that does not touch the factor
 * dictionaries.
 */
using System;
using System.Collections.Generic;

using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using System.Text;

namespace AlreVan.BoardGames.Hive.AI
{
	/// <summary>
	/// Scores Hive board positions for the AI from the point of view of the single player that owns this evaluator,
	/// by weighting a set of heuristic factors for that player and for its opponent.
	/// </summary>
	public class HiveBoardEvaluator
	{
		/// <summary>
		/// The int value of each member is the key used in the weight and raw-score dictionaries
		/// below. The MovableBonus_* members and MobilityMultiplierNextToEnemyQueen exist only as
		/// weights and are read directly as multipliers; they never get a raw score.
		/// </summary>
		private enum HeuristicFactor { QueenSurroundCount,
										OpponentQueenIsBeetled,
										QueenIsMobile,
										MobileDefendersAroundOwnQueen,
										AvailablePlacements,
										TilesAvailableToPlace,
										TileTypesAvailableToPlace,
										PiecesAbleToMove,
										TotalAvailableMoves,
										TempoBonus,
										MovableBonus_Ant,
										MovableBonus_Beetle,
										MovableBonus_Grasshopper,
										MovableBonus_Queen,
										MovableBonus_Spider,
										MovableBonus_Pillbug,
										MovableBonus_Ladybug,
										MovableBonus_Mosquito,
										MovableBonus_BeetleOnTopOfHive,
										MobilityMultiplierNextToEnemyQueen};
		
		/// <summary>
		/// Display labels padded to one width so the debug columns line up. There are entries only
		/// for the ten factors in ActualScoreFactors, which are the only keys the raw dictionaries
		/// ever hold, so the lookups in the print loops find every key.
		/// </summary>
		private static readonly Dictionary<HeuristicFactor, String> HeuristicFactorNames = new Dictionary<HeuristicFactor, string>()
		{
			{HeuristicFactor.QueenSurroundCount, "QueenSurroundCount   "},
			{HeuristicFactor.OpponentQueenIsBeetled, "OppontQueenIsBeetled "},
			{HeuristicFactor.QueenIsMobile, "QueenIsMobile        "},
			{HeuristicFactor.MobileDefendersAroundOwnQueen, "MobileAroundOwnQueen "},
			{HeuristicFactor.AvailablePlacements, "AvailablePlacements  "},
			{HeuristicFactor.TilesAvailableToPlace, "TilesAvailableToPlace"},
			{HeuristicFactor.TileTypesAvailableToPlace, "TileTypesAvail2Place "},
			{HeuristicFactor.PiecesAbleToMove, "PiecesAbleToMove     "},
			{HeuristicFactor.TotalAvailableMoves, "TotalAvailableMoves  "},
			{HeuristicFactor.TempoBonus, "TempoBonus           "}
		};
		/// <summary>
		/// The factors that receive raw counts. ResetScoresByFactorVars seeds exactly these keys in
		/// both raw dictionaries, which is what lets later ++ and += work without a missing-key
		/// exception.
		/// </summary>
		private static readonly BList<int> ActualScoreFactors = Factory<BList<int>>.Create(new int[] {
				(int)HeuristicFactor.QueenSurroundCount,
				(int)HeuristicFactor.OpponentQueenIsBeetled,
				(int)HeuristicFactor.QueenIsMobile,
				(int)HeuristicFactor.MobileDefendersAroundOwnQueen,
				(int)HeuristicFactor.AvailablePlacements,
				(int)HeuristicFactor.TilesAvailableToPlace,
				(int)HeuristicFactor.TileTypesAvailableToPlace,
				(int)HeuristicFactor.PiecesAbleToMove,
				(int)HeuristicFactor.TotalAvailableMoves,
				(int)HeuristicFactor.TempoBonus
		});
		
		private readonly Random _randGen = new Random();
		/// <summary>
		/// The player this evaluator scores for; its army type decides which entry of
		/// node.PlayerDatas counts as friendly.
		/// </summary>
		private IPlayer<HivePlayerData> Player;
		
		//weighting factors, keyed by the int value of the heuristic factor
		private Dictionary<int, double> _friendlyWeightingFactors;
		/// <summary>
		/// Same keys as the friendly weights with every value negated, so an enemy count lowers the
		/// total. For example, an enemy QueenSurroundCount of 3 contributes -10 * 3 = -30.
		/// </summary>
		private Dictionary<int, double> _enemyWeightingFactors;
		
		//raw board scores which we compare to the weighting factors
		private Dictionary<int, int> _rawFriendlyScoresByFactor;
		/// <summary>
		/// Both raw dictionaries keep the counts from the most recent Heuristic_AlreVan_1 call
		/// until the next one resets them, which is how the debug output can show a breakdown after
		/// scoring.
		/// </summary>
		private Dictionary<int, int> _rawEnemyScoresByFactor;
		
		/// <summary>
		/// Only there to satisfy the ref parameter when details are not requested; it is written
		/// only when logDetails is true.
		/// </summary>
		private static String _trashString;
		
		
		public HiveBoardEvaluator(IPlayer<HivePlayerData> player)
		{
			Player = player;
			// Must run before any evaluation, because it creates all four dictionaries that the
			// scoring methods index into.
			SetUpWeightingFactors();
		}
		
		/// <summary>
		/// Draws the results of the heuristic friendly to enemy - that is, the number of points each army is being awarded and how much
		/// each point is worth.
		/// </summary>
		public void DebugBoardScoreOnScreen(HiveGameTreeNode node, HiveGameSettings gameSettings)
		{
			// Run first because the loops below print the raw dictionaries this call fills.
			double score = Heuristic_AlreVan_1(node, gameSettings);
			
			OnScreenDebugger.ClearAll();
			OnScreenDebugger.SetTag("Score for", Player.Data.PlayerArmyType.ArmyTypeName);
			OnScreenDebugger.SetTag("[FACTOR NAME]", String.Format("[Raw]" + " *  [Weight]" + " = [Score]"));
			
			String description;
			foreach(KeyValuePair<int, int> scoreEntry in _rawFriendlyScoresByFactor)
			{
				description = HeuristicFactorNames[(HeuristicFactor)scoreEntry.Key];
				// Each row is raw count, weight and product. For example, a raw count of 4 with
				// weight 1.25 shows " 4 *    1.25 =    5.00".
				OnScreenDebugger.SetTag("Friendly" + description, 
				                        String.Format("{0,3:0}" + " * {1,7:0.00}" + " = {2,7:0.00}",
				                                      scoreEntry.Value,
				                                      _friendlyWeightingFactors[scoreEntry.Key],
				                                      scoreEntry.Value * _friendlyWeightingFactors[scoreEntry.Key])
				);
			}
			
			foreach(KeyValuePair<int, int> scoreEntry in _rawEnemyScoresByFactor)
			{
				description = HeuristicFactorNames[(HeuristicFactor)scoreEntry.Key];
				OnScreenDebugger.SetTag("Enemy" + description,
				                        String.Format("{0,3:0}" + " * {1,7:0.00}" + " = {2,7:0.00}",
				                                      scoreEntry.Value,
				                                      _enemyWeightingFactors[scoreEntry.Key],
				                                      scoreEntry.Value * _enemyWeightingFactors[scoreEntry.Key])
				);
			}
			
			OnScreenDebugger.SetTag("TOTAL SCORE", score.ToString());
		}
		
		private void SetUpWeightingFactors()
		{
			// Weights per factor. Fractional weights such as .07 and .1 scale factors whose raw
			// counts can grow large, such as move and placement totals.
			_friendlyWeightingFactors = new Dictionary<int, double>(){
				{(int)HeuristicFactor.QueenSurroundCount, 10},
				{(int)HeuristicFactor.OpponentQueenIsBeetled, 5},
				{(int)HeuristicFactor.QueenIsMobile, 5},
				{(int)HeuristicFactor.MobileDefendersAroundOwnQueen, 2},
				{(int)HeuristicFactor.AvailablePlacements, .1},
				{(int)HeuristicFactor.TilesAvailableToPlace, 1},
				{(int)HeuristicFactor.TileTypesAvailableToPlace, 1},
				{(int)HeuristicFactor.PiecesAbleToMove, 1.25},
				{(int)HeuristicFactor.TotalAvailableMoves, .07},
				{(int)HeuristicFactor.TempoBonus, 0.5},

				{(int)HeuristicFactor.MovableBonus_Ant, 10},
				{(int)HeuristicFactor.MovableBonus_Beetle, 7},
				{(int)HeuristicFactor.MovableBonus_Grasshopper, 7},
				{(int)HeuristicFactor.MovableBonus_Queen, 7},
				{(int)HeuristicFactor.MovableBonus_Spider, 3},
				{(int)HeuristicFactor.MovableBonus_Pillbug, 7},
				{(int)HeuristicFactor.MovableBonus_Ladybug, 7},
				{(int)HeuristicFactor.MovableBonus_Mosquito, 7},
				{(int)HeuristicFactor.MovableBonus_BeetleOnTopOfHive, 10},
				{(int)HeuristicFactor.MobilityMultiplierNextToEnemyQueen, 0.25}
			};
			
			//_enemy...  a separate Dictionary holding the negated friendly factors
			_enemyWeightingFactors = new Dictionary<int, double>(_friendlyWeightingFactors.Count);
			// Copies the weights with the sign flipped so EnemyScore can add enemy terms directly
			// into the same total.
			foreach(var kvp in _friendlyWeightingFactors)
			{
				_enemyWeightingFactors[kvp.Key] = -1.0 * kvp.Value;
			}
			
			// Created empty; the keys are added by ResetScoresByFactorVars at the start of each
			// evaluation.
			_rawFriendlyScoresByFactor = new Dictionary<int, int>(_friendlyWeightingFactors.Count);
			_rawEnemyScoresByFactor = new Dictionary<int, int>(_friendlyWeightingFactors.Count);
		}
		
		private void ResetScoresByFactorVars()
		{
			// Setting each key back to 0, rather than clearing the dictionaries, keeps all ten
			// keys present for the increments below.
			foreach(var f in ActualScoreFactors)
			{
				_rawFriendlyScoresByFactor[f] = 0;
				_rawEnemyScoresByFactor[f] = 0;
			}
		}
		
		private double Score(HeuristicFactor heuristicFactor)
		{
			// Weighted friendly term, e.g. PiecesAbleToMove raw 6 * 1.25 = 7.5.
			return _friendlyWeightingFactors[(int)heuristicFactor] * _rawFriendlyScoresByFactor[(int)heuristicFactor];
		}
		
		private double EnemyScore(HeuristicFactor heuristicFactor)
		{
			// Weighted enemy term; the negated weight makes it pull the total down, e.g. raw 6 *
			// -1.25 = -7.5.
			return _enemyWeightingFactors[(int)heuristicFactor] * _rawEnemyScoresByFactor[(int)heuristicFactor];
		}
		
		public double Heuristic_AlreVan_1(HiveGameTreeNode node, HiveGameSettings gameSettings)
		{
			// Convenience overload without logging; the detail string is passed to the static
			// placeholder field.
			return Heuristic_AlreVan_1(node, gameSettings, false, ref _trashString);
		}
		
		/// <summary>
		/// Positive scores mean the board is in favor of this evaluator's player. Higher scores mean better position.
		/// Negative scores mean it is in favor of opponent. Lower scores mean better position for opponent.
		/// </summary>
		public double Heuristic_AlreVan_1(HiveGameTreeNode node, HiveGameSettings gameSettings, bool logDetails, ref String details)
		{
			// The code assumes exactly two player entries at indices 0 and 1.
			double score = 0;
			
			ResetScoresByFactorVars();
			
			// Friendly data is the entry whose army type matches this evaluator's player.
			HivePlayerData friendlyPlayerData = (node.PlayerDatas[0].PlayerArmyType == Player.Data.PlayerArmyType ? node.PlayerDatas[0] : node.PlayerDatas[1]);
			HivePlayerData enemyPlayerData;
			{
				AlreVan.GameCommon.IReadOnlyList<HivePlayerData> playerDatas = node.PlayerDatas;
				// The enemy is whichever entry is not the friendly one.
				enemyPlayerData = (playerDatas[0].PlayerArmyType == friendlyPlayerData.PlayerArmyType ?
				                   playerDatas[1] :
				                   playerDatas[0]);

			}
			// The player to move; it is used only to award the tempo bonus below.
			HivePlayerArmyType winningArmyTypeIfNodeIsResolved = node.GetActivePlayer().PlayerArmyType; 
			
			// Fills AvailablePlacements, TileTypesAvailableToPlace and TilesAvailableToPlace for
			// each side.
			RecordPlacementScores(node, gameSettings, friendlyPlayerData, _rawFriendlyScoresByFactor);
			RecordPlacementScores(node, gameSettings, enemyPlayerData, _rawEnemyScoresByFactor);
			
			bool friendlyQueenPlaced = false;
			bool enemyQueenPlaced = false;
			
			//Each player's queen if it has been placed, otherwise null.
			// Needed below for scoring mobility next to a queen.
			Queen friendlyQueen = node.Board.GetQueenIfPlaced(friendlyPlayerData.PlayerArmyType);
			Queen enemyQueen = node.Board.GetQueenIfPlaced(enemyPlayerData.PlayerArmyType);
			
			// Only the top piece of each occupied space is examined, so pieces covered by a beetle
			// add no mobility.
			foreach (var kvp in node.Board.SpacesDict)
			{
				HiveSpace space = kvp.Value;
				if (space != null && space.NumOccupants > 0)
				{
					IHiveGamePiece firstOccupant = (IHiveGamePiece)space.GetTopOccupant();
					
					//Check for a piece being on top of the other player's Queen
					if (firstOccupant.Level > 0 && 
					    space.GetBottomOccupant().Owner != firstOccupant.Owner &&
					    ((IHiveGamePiece)space.GetBottomOccupant()).PieceType == HiveGamePieceType.Queen)
					{
						if (firstOccupant.Owner == friendlyPlayerData.PlayerArmyType)
						{
							_rawFriendlyScoresByFactor[(int)HeuristicFactor.OpponentQueenIsBeetled] = 1;
						}
						else
						{
							_rawEnemyScoresByFactor[(int)HeuristicFactor.OpponentQueenIsBeetled] = 1;
						}
					}
					
					// Mobility is estimated by this check rather than by generating full move
					// lists.
					if (firstOccupant.ProbablyHasAtLeastOneMove(node.Board, space, firstOccupant.Owner))
					{
						// The per-type weight becomes the piece's contribution to
						// TotalAvailableMoves; every value is read from the friendly table, so
						// both sides use the same positive bonus.
						double mobilityMultiplierBasedOnPieceType = 0;
						switch (firstOccupant.PieceType)
						{
							case HiveGamePieceType.Ant: mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Ant]; break;
							case HiveGamePieceType.Beetle: if (firstOccupant.Level > 0) mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_BeetleOnTopOfHive];
							else mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Beetle]; break;
							case HiveGamePieceType.Grasshopper: mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Grasshopper]; break;
							// The queen flags are set only inside the mobility branch, so they end
							// up meaning that the queen is on the board and can move; that is what
							// feeds QueenIsMobile later.
							case HiveGamePieceType.Queen: if (firstOccupant.Owner == friendlyPlayerData.PlayerArmyType) friendlyQueenPlaced = true; else enemyQueenPlaced = true;
							mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Queen]; break;
							case HiveGamePieceType.Spider: mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Spider]; break;
							case HiveGamePieceType.Pillbug: mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Pillbug]; break;
							case HiveGamePieceType.Ladybug: mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Ladybug]; break;
							case HiveGamePieceType.Mosquito: mobilityMultiplierBasedOnPieceType = _friendlyWeightingFactors[(int)HeuristicFactor.MovableBonus_Mosquito]; break;
							// Any piece type not listed here makes the whole evaluation throw.
							default: throw new NotSupportedException("Tried to score a board position, but piece has not been added to the AI: " + firstOccupant.PieceType);
						}
						
						if (firstOccupant.Owner == friendlyPlayerData.PlayerArmyType)
						{
							//Friendly mobility next to opponent - usually a very good thing
							if ((enemyQueen != null && HexSpace.AreAdjacent(enemyQueen.Space.Coord, firstOccupant.Space.Coord)))
							{
								// Scaled by 0.25, e.g. an ant next to the enemy queen gives 10 *
								// 0.25 = 2.5.
								mobilityMultiplierBasedOnPieceType *= _friendlyWeightingFactors[(int)HeuristicFactor.MobilityMultiplierNextToEnemyQueen];
							}
							
							_rawFriendlyScoresByFactor[(int)HeuristicFactor.PiecesAbleToMove]++;
							// The cast truncates, so the 2.5 above adds 2, and a spider's 3 * 0.25
							// = 0.75 adds 0.
							_rawFriendlyScoresByFactor[(int)HeuristicFactor.TotalAvailableMoves] += (int)mobilityMultiplierBasedOnPieceType;
						}
						else
						{
							//Enemy mobility next to friendly - always a bad thing
							if (friendlyQueen != null && HexSpace.AreAdjacent(friendlyQueen.Space.Coord, firstOccupant.Space.Coord))
							{
								// The opponent's pieces next to the friendly queen are scaled by
								// the same 0.25 multiplier.
								mobilityMultiplierBasedOnPieceType *= _friendlyWeightingFactors[(int)HeuristicFactor.MobilityMultiplierNextToEnemyQueen];
							}
							
							_rawEnemyScoresByFactor[(int)HeuristicFactor.PiecesAbleToMove]++;
							_rawEnemyScoresByFactor[(int)HeuristicFactor.TotalAvailableMoves] += (int)mobilityMultiplierBasedOnPieceType;
						}
					}
				}
			}
			
			//Check for stalemate or win conditions
			if (_rawFriendlyScoresByFactor[(int)HeuristicFactor.AvailablePlacements] == 0 &&
			    _rawFriendlyScoresByFactor[(int)HeuristicFactor.PiecesAbleToMove] == 0)
			{
				score = double.MinValue;
			}
			else
			{
				// The friendly QueenSurroundCount measures the enemy queen, and the enemy's
				// measures the friendly queen. Each call also reports mobile defenders of the
				// queen it inspects, so the ref results are swapped into the right side below.
				HivePlayerArmyType foreignPlayerArmyType = friendlyPlayerData.PlayerArmyType.OtherType();
				int mobileDefendersAroundFriendlyQueen = 0;
				int mobileDefendersAroundEnemyQueen = 0;
				_rawFriendlyScoresByFactor[(int)HeuristicFactor.QueenSurroundCount] = GetQueenSurroundCount(node, foreignPlayerArmyType, ref mobileDefendersAroundEnemyQueen);
				_rawEnemyScoresByFactor[(int)HeuristicFactor.QueenSurroundCount] = GetQueenSurroundCount(node, friendlyPlayerData.PlayerArmyType, ref mobileDefendersAroundFriendlyQueen);
				_rawFriendlyScoresByFactor[(int)HeuristicFactor.MobileDefendersAroundOwnQueen] = mobileDefendersAroundFriendlyQueen;
				_rawEnemyScoresByFactor[(int)HeuristicFactor.MobileDefendersAroundOwnQueen] = mobileDefendersAroundEnemyQueen;
				
				if (friendlyQueenPlaced) _rawFriendlyScoresByFactor[(int)HeuristicFactor.QueenIsMobile] = 1;
				if (enemyQueenPlaced) _rawEnemyScoresByFactor[(int)HeuristicFactor.QueenIsMobile] = 1;

				//on equal queen surround counts, the active player gets the surround count as tempo bonus
				if (_rawFriendlyScoresByFactor[(int)HeuristicFactor.QueenSurroundCount] == _rawEnemyScoresByFactor[(int)HeuristicFactor.QueenSurroundCount])
				{
					int temp = _rawFriendlyScoresByFactor[(int)HeuristicFactor.QueenSurroundCount];
					if (winningArmyTypeIfNodeIsResolved == friendlyPlayerData.PlayerArmyType)
						_rawFriendlyScoresByFactor[(int)HeuristicFactor.TempoBonus] = temp;
					else
						_rawEnemyScoresByFactor[(int)HeuristicFactor.TempoBonus] = temp;
				}
				
				// Placement spaces always count; the per-tile terms below count only when that
				// side has at least one place to put a tile.
				score += Score(HeuristicFactor.AvailablePlacements);
				score += EnemyScore(HeuristicFactor.AvailablePlacements);
		
				if (_rawFriendlyScoresByFactor[(int)HeuristicFactor.AvailablePlacements] > 0)
				{
					score += Score(HeuristicFactor.TileTypesAvailableToPlace);
					score += Score(HeuristicFactor.TilesAvailableToPlace);
				}
				
				if (_rawEnemyScoresByFactor[(int)HeuristicFactor.AvailablePlacements] > 0)
				{
					score += EnemyScore(HeuristicFactor.TileTypesAvailableToPlace);
					score += EnemyScore(HeuristicFactor.TilesAvailableToPlace);
				}
				
				score += Score(HeuristicFactor.PiecesAbleToMove);
				score += Score(HeuristicFactor.TotalAvailableMoves);
				score += EnemyScore(HeuristicFactor.PiecesAbleToMove);
				score += EnemyScore(HeuristicFactor.TotalAvailableMoves);
				
				score += Score(HeuristicFactor.QueenSurroundCount);
				score += EnemyScore(HeuristicFactor.QueenSurroundCount);
				
				score += Score(HeuristicFactor.OpponentQueenIsBeetled);
				score += EnemyScore(HeuristicFactor.OpponentQueenIsBeetled);

				score += Score(HeuristicFactor.QueenIsMobile);
				score += EnemyScore(HeuristicFactor.QueenIsMobile);
				score += Score(HeuristicFactor.MobileDefendersAroundOwnQueen);
				score += EnemyScore(HeuristicFactor.MobileDefendersAroundOwnQueen);
				
				score += Score(HeuristicFactor.TempoBonus);
				score += EnemyScore(HeuristicFactor.TempoBonus);
			}
			
			// Builds the same raw * weight = product table as the on-screen debug view, as
			// tab-separated text with one row per line, followed by the total.
			if (logDetails)
			{
				StringBuilder builder = new StringBuilder();
				builder.Append("\t\t[FACTOR NAME]\t").Append(String.Format("[Raw]" + " *  [Weight]" + " = [Score]\n"));
				foreach (var scoreEntry in _rawFriendlyScoresByFactor)
				{
					string description = HeuristicFactorNames[(HeuristicFactor)scoreEntry.Key];
					builder.Append("\t\tFriendly").Append(description).Append("\t").Append(
						String.Format("{0,3:0}" + " * {1,7:0.00}" + " = {2,7:0.00}\n", scoreEntry.Value, _friendlyWeightingFactors[scoreEntry.Key], scoreEntry.Value * _friendlyWeightingFactors[scoreEntry.Key])
					);
				}
				foreach (var scoreEntry in _rawEnemyScoresByFactor)
				{
					string description = HeuristicFactorNames[(HeuristicFactor)scoreEntry.Key];
					builder.Append("\t\tEnemy").Append(description).Append("\t").Append(
						String.Format("{0,3:0}" + " * {1,7:0.00}" + " = {2,7:0.00}\n", scoreEntry.Value, _enemyWeightingFactors[scoreEntry.Key], scoreEntry.Value * _enemyWeightingFactors[scoreEntry.Key])
					);
				}
				builder.Append("\t\tTOTAL SCORE\t").Append(score);
				
				details = builder.ToString();
			}
			
			return score;
		}
		
		#region old_Heuristics
		public double Heuristic_iOS(HiveGameTreeNode node, HiveGameSettings gameSettings)
		{
			double score = 0;
			return score;
		}
		
		/// <summary>
		/// A separate scoring that rewards pieces by type, by their number of moves and by their
		/// closeness to the enemy queen, and penalizes crowding around the player's own queen. It
		/// uses local tables and does not touch the factor dictionaries.
		/// </summary>
		public double Heuristic_Dumbot(HiveGameTreeNode node, HiveGameSettings gameSettings)
		{
			bool debug = false;
			double score = 0;

			Dictionary<int, double> pieceScore = new Dictionary<int, double>()
			{
				{(int)HiveGamePieceType.Beetle, 5},
				{(int)HiveGamePieceType.Pillbug, 0.3},
				{(int)HiveGamePieceType.Spider, 0.2},
				{(int)HiveGamePieceType.Ant, 0.2},
				{(int)HiveGamePieceType.Grasshopper, 0.15},
			};

			// Penalty indexed by the neighbour count z computed below, e.g. z = 3 adds -15.
			double[] queenSurround = new double[] {
				0, //0 covered
				0, //1
				-5, //2
				-15, //3
				-30, //4
				-50, //5
				-100, //6
			};

			Dictionary<int, double> pieceDistance = new Dictionary<int, double>()
			{
				{(int)HiveGamePieceType.Beetle, 0.1},
				{(int)HiveGamePieceType.Pillbug, 0.03},
				{(int)HiveGamePieceType.Spider, 0.4},
				{(int)HiveGamePieceType.Ant, 2.0},
				{(int)HiveGamePieceType.Grasshopper, 1.0}
			};

			bool queensPlanted = true;

			string reason = "";
			// The number of pieces on the board, used as the baseline for the distance reward.
			int py = node.Board.NumPieces;

			HivePlayerData player = Player.Data;
			HivePlayerData enemyPlayerData;
			{
				AlreVan.GameCommon.IReadOnlyList<HivePlayerData> playerDatas = node.PlayerDatas;
				enemyPlayerData = (playerDatas[0].PlayerArmyType == player.PlayerArmyType ?
				                   playerDatas[1] :
				                   playerDatas[0]);
				
			}

			// Each side's queen if placed, otherwise null; their coordinates stay null in that
			// case.
			var queenSpace = node.Board.GetQueenIfPlaced(player.PlayerArmyType);
			var evilQueenSpace = node.Board.GetQueenIfPlaced(enemyPlayerData.PlayerArmyType);

			BoardCoord2D queenCoord = queenSpace == null ? null : queenSpace.Space.Coord;
			BoardCoord2D evilQueenCoord = evilQueenSpace == null ? null : evilQueenSpace.Space.Coord;

			int queenNearPy = 0;
			if (evilQueenSpace == null)
				queensPlanted = false;

			HivePlayerArmyType winningArmyTypeIfNodeIsResolved = node.GetActivePlayer().PlayerArmyType;

			foreach (var kvp in node.Board.SpacesDict)
			{
				HiveSpace space = kvp.Value;
				// Every piece in each stack is visited, not only the top one.
				for (int j = 0; j < space.Occupants.Count; j++)
				{
					IHiveGamePiece bottomOccupant = (IHiveGamePiece)space.Occupants[j];
					BoardCoord2D coord = space.Coord;
					HiveGamePieceType type = bottomOccupant.PieceType;

					double pScore = pieceScore.GetValueOrDefault((int)type);
					
					MovementRestriction movementRestriction = null;
					// Moves are generated for the army type of the player to move.
					AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> moves = bottomOccupant.GetValidMoves(node.Board, space, winningArmyTypeIfNodeIsResolved, out movementRestriction);

					// A covered piece scores as having no moves.
					int numMoves = bottomOccupant.IsCovered(space) ? 0 : moves.Count;

					if (numMoves > 0 || queensPlanted)
					{
						if (debug)
						{
							reason += " " + type.ToString() + "[" ;
							if (numMoves > 0)
								reason += numMoves + "=" + numMoves * pScore;
						}
					}

					if (numMoves > 0)
					{
						// For example, a beetle with 3 moves adds 3 * 5 = 15.
						score += numMoves * pScore;
						if (bottomOccupant.Level == 0 && queenCoord != null && HexSpace.AreAdjacent(coord, queenCoord))
						{
							queenNearPy++;
						}
					}

					// Distance scoring runs only when the enemy queen is on the board, because
					// evilQueenCoord is null otherwise.
					if (queensPlanted)
					{
						int d = -1;
						if ((type == HiveGamePieceType.Beetle ||
						     type == HiveGamePieceType.Grasshopper))
						{
							d = (int)Math.Round(BoardCoord2D.Distance(coord, evilQueenCoord));
						}
						else
						{
							d = (int)Math.Round(BoardCoord2D.Distance(coord, evilQueenCoord));
						}
						// Closer pieces score more. For example, with 10 pieces on the board and
						// an ant at distance 3, dScore = 20 - 3 = 17, worth 17 * 2.0 = 34.
						int dScore = (d < 0 ? 0 : py * 2 - d);
						double dist = dScore * pieceDistance.GetValueOrDefault((int)type);
						score += dist;
						if (debug) reason += " d=" + d + "=" + dist;
					}

					if (coord == queenCoord)
					{
						// Occupied neighbours of the player's own queen, minus the player's mobile
						// ground pieces next to it counted so far; the result indexes
						// queenSurround.
						int z = space.NumOccupiedAdjacentSpaces(node.Board) - queenNearPy;

						if (z > 0)
						{
							if (debug) reason += " qsaf " + z + "=" + queenSurround[z];
							score += queenSurround[z];
						}
					}

					if (debug)
					{
						reason += "]";
					}
				}

			}
			
			if (debug)
			{
				Logger.log(LogLevel.Warning, reason);
			}
			return score;
		}
		#endregion

		/// <summary>
		/// Returns how many occupied spaces the shared helper reports around the named army's
		/// queen, whoever owns them, or 0 when that queen is not placed. Through the ref parameter
		/// it reports how many of those spaces hold a top piece of the queen's own side that passes
		/// the mobility check.
		/// </summary>
		private int GetQueenSurroundCount(HiveGameTreeNode node, HivePlayerArmyType queenToCount, ref int mobileDefendersAroundQueen)
		{
			int numForeignsSurrounding = 0;
			// Reset here so a queen that is not placed reports 0 defenders rather than the
			// caller's value.
			mobileDefendersAroundQueen = 0;
			
			Queen queen = node.Board.GetQueenIfPlaced(queenToCount);
			if (queen != null)
			{
				// Capacity 6 matches the six neighbours of a hex space.
				BList<HiveSpace> primeArmy = Factory<BList<HiveSpace>>.Create(6);
				queen.Space.GetContiguousOccupiedAdjacentSpaces(node.Board, primeArmy);
				
				numForeignsSurrounding = primeArmy.Count;
				foreach (var surroundingSpace in primeArmy)
				{
					var defenderPiece = (IHiveGamePiece)surroundingSpace.GetTopOccupant();
					if (defenderPiece.Owner == queenToCount && defenderPiece.ProbablyHasAtLeastOneMove(node.Board, surroundingSpace, defenderPiece.Owner))
						mobileDefendersAroundQueen++;
				}

				// The list is released once the counts are taken.
				primeArmy.Dispose();
			}
			return numForeignsSurrounding;
		}

		/// <summary>
		/// Adds this side's placement counts into the given dictionary. The number of legal
		/// placement spaces is computed once, from the first non-empty tile group. For example,
		/// groups of 3, 2 and 1 tiles with 8 legal spaces give TileTypesAvailableToPlace 3,
		/// AvailablePlacements 24 and TilesAvailableToPlace 6.
		/// </summary>
		private void RecordPlacementScores(HiveGameTreeNode node,
		                                   HiveGameSettings gameSettings,
		                                   HivePlayerData playerData,
		                                   Dictionary<int, int> scoreByFactor)
		{
			//The number of placement spaces is computed once, from the first tile available for placement,
			//and counted again for every tile type that can still be placed.
			if (!playerData.OutOfTiles)
			{
				bool firstTime = false;
				int numPlacementSpaces = 0;
				foreach (var tilesForPlacement in playerData.TilesForPlacement.Values)
				{
					// Empty groups are skipped, so they count neither as a type nor toward
					// placements.
					if (tilesForPlacement.Count > 0)
					{
						if (!firstTime)
						{
							BList<BoardCoord2D> availablePlacements = Factory<BList<BoardCoord2D>>.Create(50);
							tilesForPlacement[0].GetValidPlacements(node.Board, gameSettings, availablePlacements);
							numPlacementSpaces = availablePlacements.Count;
							availablePlacements.Dispose();
							firstTime = true;
						}

						if (firstTime)
						{
							scoreByFactor[(int)HeuristicFactor.TileTypesAvailableToPlace]++;
							scoreByFactor[(int)HeuristicFactor.AvailablePlacements] += numPlacementSpaces;
							scoreByFactor[(int)HeuristicFactor.TilesAvailableToPlace] += tilesForPlacement.Count; 
						}
					}
				}
			}
		}
	}
}
