/*
 * Awards Steam achievements to the local human player after each ply, judged from the ply just
 * made, the board state it left, and the game outcome once the game has ended. The single static
 * method runs a chain of independent checks. Each check first asks Steam whether the achievement
 * is already held, and only then inspects the board, so earned achievements cost no board work.
 * Unlocks are gathered and committed to Steam once, at the end, if any were granted. The string
 * constants are the achievement identifiers passed to Steam.
 */
namespace AlreVan.BoardGames.Hive
{
	using System.Linq;

	using BoardGames.BoardGameCommon;
	using BoardGames.Hive.Plies;
	using BoardGames.Hive.GamePieces;
	using GameCommon;

	using Steamworks;

    //--------------------------------
    public class HiveAchievements
    {
		public const string ACH_AI_BROOD			= "ACH_AI_BROOD";
		public const string ACH_AI_DRONE			= "ACH_AI_DRONE";
		public const string ACH_AI_WORKER			= "ACH_AI_WORKER";
		public const string ACH_AI_QUEEN			= "ACH_AI_QUEEN";
		public const string ACH_AI_HIVEMIND			= "ACH_AI_HIVEMIND";

		public const string ACH_GAMEOFHIVES			= "ACH_GAMEOFHIVES";		// Win
		public const string ACH_QUEENCOVER			= "ACH_QUEENCOVER";			// Cover the enemy queen
		public const string ACH_ALLTILESPLAYED		= "ACH_ALLTILESPLAYED";		// Win with all tiles played
		public const string ACH_NOANTS				= "ACH_NOANTS";				// Win with no Ants at end
		public const string ACH_EFFICIENTKILLER		= "ACH_EFFICIENTKILLER";	// Win with five or fewer tiles on the board

		public const string ACH_KILLMOVE_SPIDER		= "ACH_KILLMOVE_SPIDER";
		public const string ACH_KILLMOVE_ANT		= "ACH_KILLMOVE_ANT";
		public const string ACH_KILLMOVE_QUEEN		= "ACH_KILLMOVE_QUEEN";
		public const string ACH_KILLMOVE_BEETLEHOP	= "ACH_KILLMOVE_BEETLEHOP";
		public const string ACH_KILLMOVE_BEETLESLIDE= "ACH_KILLMOVE_BEETLESLIDE";

		public const string ACH_BLOCKMOVES			= "ACH_BLOCKMOVES";			// Win with 0 moves in tank at the end

		public const string ACH_PIN_2				= "ACH_PIN_2";				// Pin two of your opponent's pieces
		public const string ACH_PIN_3				= "ACH_PIN_3";				// Pin three of your opponent's pieces
		public const string ACH_PIN_4				= "ACH_PIN_4";				// Pin four of your opponent's pieces
		public const string ACH_PIN_5				= "ACH_PIN_5";				// Pin five of your opponent's pieces

		public const string ACH_WHITE_WINS			= "ACH_WHITE_WINS";			// Win as the second player
		public const string ACH_DRAW				= "ACH_DRAW";				// Cause a draw
		public const string ACH_DRAW_BY_MOVES		= "ACH_DRAW_BY_MOVES";		// Cause a draw by repetition
		public const string ACH_BARRELROLL			= "ACH_BARRELROLL";			// Never fly, push, or slide

		public const string ACH_ONLINE_WIN			= "ACH_ONLINE_WIN";			// Basic online win
		public const string ACH_ONLINE_STREAK_3		= "ACH_ONLINE_STREAK_3";	// Online win streak of 3
		public const string ACH_ONLINE_STREAK_5		= "ACH_ONLINE_STREAK_5";	// Online win streak of 5
		public const string ACH_ONLINE_STREAK_10	= "ACH_ONLINE_STREAK_10";	// Online win streak of 10
		public const string ACH_ONLINE_STREAK_15	= "ACH_ONLINE_STREAK_15";	// Online win streak of 15
		public const string ACH_ONLINE_LOSS			= "ACH_ONLINE_LOSS";		// Online loss

		public const string ACH_BEAT_MASTER			= "ACH_BEAT_MASTER";

		public const string ACH_PILLBUG_SPECIAL			= "ACH_PILLBUG_SPECIAL";		// Use Pillbug's ability
		public const string ACH_PILLBUG_WIN				= "ACH_PILLBUG_WIN";			// Win with Pillbug in play
		public const string ACH_PILLBUG_WIN_AIRLIFT		= "ACH_PILLBUG_WIN_AIRLIFT";	// Win by moving a piece with Pillbug's special ability
		public const string ACH_PILLBUG_WIN_FRIENDLYFIRE= "ACH_PILLBUG_WIN_FRIENDLYFIRE";// Win by throwing one of your opponent's pieces with the Pillbug's special ability
		public const string ACH_PILLBUG_WIN_HOSTAGE		= "ACH_PILLBUG_WIN_HOSTAGE";	// Win by abducting the enemy queen with the Pillbug's special ability
		public const string ACH_PILLBUG_RESCUE			= "ACH_PILLBUG_RESCUE";		// Rescue your queen by pulling it to safety with the Pillbug's special ability
		public const string ACH_PILLBUG_ATTRITION		= "ACH_PILLBUG_ATTRITION";	// Use the Pillbug's special ability to move a piece away from your queen
		public const string ACH_PILLBUG_WIN_USINGYOURQUEEN = "ACH_PILLBUG_WIN_USINGYOURQUEEN";	// Pulling one of your Queen units to victory

		/// <summary>
		/// Called once per ply with the controller of the player who made it. gameJustEnded
		/// switches on the outcome-based checks, and wasPillbugPowered marks a ply that moved a
		/// piece through the Pillbug's special ability.
		/// </summary>
		public static void GrantAchievementsAtEndOfTurn(HivePlayerController playerController, IHivePly ply, bool gameJustEnded, bool wasPillbugPowered)
		{
			// Returns before any player or board lookup, so nothing is granted or committed in
			// this mode.
			if ( Steam.IsDrmFreeMode )
			{
				// Can't award achievements in drm-free mode.
				return;
			}

			// Set by every unlock below so that CommitStats runs only when something changed.
			bool bGrantedAny = false;

			// Only the player whose gamer tag equals this machine's Steam account ID is handled.
			// Remote or AI players' plies, and those of another local profile, grant nothing here.
			if ( playerController.Player.IsLocalHuman &&
				playerController.Player.Data.GamerTag == Steam.GetUserAccountID().ToString() )
			{
				// This player awards the acievements; they must be local human!
				IPlayer<HivePlayerData> opponent = (IPlayer<HivePlayerData>)playerController.GameController.GameData.GetPlayerByPlayerArmyType( playerController.Player.Data.PlayerArmyType.OtherType() );

				// The pin tiers are nested from highest to lowest, so one ply can unlock several
				// tiers at once. For example, with none earned and numPinned = 3, PIN_5 and PIN_4
				// fail their thresholds, then PIN_3 and PIN_2 both unlock. Once PIN_5 is held, the
				// whole ladder is skipped.
				if ( !Steam.Stats.HasEarnedAchievement( ACH_PIN_5 ) )
				{
					BoardCoord2D testCoord = null;
					if (ply is HivePly_Movement)
					{
						HivePly_Movement move = (HivePly_Movement)ply;
						testCoord = move.DestinationLocation;
						if ( testCoord != null )
						{
							// Counts the pieces pinned around the ply's destination coordinate on
							// the current board.
							int numPinned = HiveBoardTraverser.GetNumPinnedByGivenCoords( playerController.GameController.GameData.Board, testCoord, null );
							if ( numPinned >= 5 )
							{
								Steam.Stats.UnlockAchievement( ACH_PIN_5 );
								bGrantedAny = true;
							}

							if ( !Steam.Stats.HasEarnedAchievement( ACH_PIN_4 ) )
							{
								if ( numPinned >= 4 )
								{
									Steam.Stats.UnlockAchievement( ACH_PIN_4 );
									bGrantedAny = true;
								}

								if ( !Steam.Stats.HasEarnedAchievement( ACH_PIN_3 ) )
								{
									if ( numPinned >= 3 )
									{
										Steam.Stats.UnlockAchievement( ACH_PIN_3 );
										bGrantedAny = true;
									}

									if ( !Steam.Stats.HasEarnedAchievement( ACH_PIN_2 ) )
									{
										if ( numPinned >= 2 )
										{
											Steam.Stats.UnlockAchievement( ACH_PIN_2 );
											bGrantedAny = true;
										}
									}
								}
							}
						}
					}
				}

				// Requires a placement ply after which both this player and the opponent have no
				// tiles left. The uncached check reads the tile state as it is after this
				// placement.
				if ( ply is HivePly_Placement )
				{
					if ( !Steam.Stats.HasEarnedAchievement( ACH_ALLTILESPLAYED ) )
					{
						if ( playerController.Player.Data.IsOutOfTiles_IgnoreCache()
							&& opponent.Data.IsOutOfTiles_IgnoreCache() )
						{
							Steam.Stats.UnlockAchievement( ACH_ALLTILESPLAYED );
							bGrantedAny = true;
						}
					}
				}

				if ( !Steam.Stats.HasEarnedAchievement( ACH_QUEENCOVER ) )
				{
					if ( ply is HivePly_Movement )
					{
						HivePly_Movement move = (HivePly_Movement)ply;
						HiveSpace space = playerController.GameController.GameData.Board.GetSpace( move.DestinationLocation );
						// The moved piece must be a Beetle now sitting on a stack. The piece at
						// the bottom of that stack must be the opponent's Queen for the cover to
						// count.
						if ( space != null && space.NumOccupants > 1 && space.GetTopOccupant() is Beetle )
						{
							PlayerArmyType opponentArmy = playerController.Player.Data.PlayerArmyType.OtherType();
							if ( space.GetBottomOccupant() is Queen && space.GetBottomOccupant().Owner == opponentArmy )
							{
								Steam.Stats.UnlockAchievement( ACH_QUEENCOVER );
								bGrantedAny = true;
							}
						}
					}
				}
				// Pillbug-powered plies are handled as movements, with a source and a destination
				// location.
				if ( wasPillbugPowered )
				{
					if ( !Steam.Stats.HasEarnedAchievement( ACH_PILLBUG_SPECIAL ) )
					{
						Steam.Stats.UnlockAchievement( ACH_PILLBUG_SPECIAL );
						bGrantedAny = true;
					}
					HivePly_Movement move = (HivePly_Movement)ply;
					HiveSpace destinationSpace = playerController.GameController.GameData.Board.GetSpace(move.DestinationLocation);
					HiveSpace sourceSpace = playerController.GameController.GameData.Board.GetSpace(move.SourceLocation);
					bool manufacturedSource = false;
					// A space that has just been emptied may not exist on the board, so a
					// temporary one is built for the source coordinate. It is used only to count
					// neighbours and is disposed at the end of this block.
					if(sourceSpace == null)
					{
						sourceSpace = Factory<HiveSpace>.Create(move.SourceLocation);
						manufacturedSource = true;
					};
					if ( !Steam.Stats.HasEarnedAchievement( ACH_PILLBUG_RESCUE ) )
					{
						// Rescue means the player's own Queen was moved to a less crowded spot.
						// For example, a Queen with 5 occupied neighbours at the source that lands
						// beside 2 gives 2 < 5, which grants the achievement.
						if(destinationSpace.GetTopOccupant() is Queen && (destinationSpace.GetTopOccupant().Owner == playerController.Player.Data.PlayerArmyType))
						{
							int numOccupiedAdjacentInForeign = destinationSpace.NumOccupiedAdjacentSpaces(playerController.GameController.GameData.Board);
							int numOccupiedAdjacentInHome = sourceSpace.NumOccupiedAdjacentSpaces(playerController.GameController.GameData.Board);
							
							if(numOccupiedAdjacentInForeign < numOccupiedAdjacentInHome)
							{
								
								Steam.Stats.UnlockAchievement( ACH_PILLBUG_RESCUE );
								bGrantedAny = true;
							
							}
						}
					}
					// Attrition means the moved piece was next to the player's own Queen before
					// the move and is not next to it afterwards. The destination is checked first,
					// and the source neighbours are examined only when no own Queen borders the
					// destination.
					if(!Steam.Stats.HasEarnedAchievement(ACH_PILLBUG_ATTRITION))
					{
						bool foundQueenHome = false;
						// Capacity 6 matches the six neighbours of a hex space. The list is
						// disposed after each scan.
						BList<HiveSpace> neighborSpaces = Factory<BList<HiveSpace>>.Create(6);
						destinationSpace.GetContiguousOccupiedAdjacentSpaces(playerController.GameController.GameData.Board, neighborSpaces);
						
						
						foreach(HiveSpace neighbor in neighborSpaces)
						{
							if(neighbor.GetTopOccupant() is Queen && (neighbor.GetTopOccupant().Owner == playerController.Player.Data.PlayerArmyType))
							{
								foundQueenHome = true;
								break;
							}
						}
						
						neighborSpaces.Dispose();
						if(!foundQueenHome)
						{
							neighborSpaces = Factory<BList<HiveSpace>>.Create(6);
							sourceSpace.GetContiguousOccupiedAdjacentSpaces(playerController.GameController.GameData.Board, neighborSpaces);
							
							
							foreach(HiveSpace neighbor in neighborSpaces)
							{
								if(neighbor.GetTopOccupant() is Queen && (neighbor.GetTopOccupant().Owner == playerController.Player.Data.PlayerArmyType))
								{
									
									Steam.Stats.UnlockAchievement( ACH_PILLBUG_ATTRITION );
									bGrantedAny = true;
									
									
									break;
								}
							}
							
							neighborSpaces.Dispose();
						}
					}
					
					if(manufacturedSource)
					{
						sourceSpace.Dispose();
					}
				}

				if ( gameJustEnded )
				{
					// Reads this player's result from the outcome, cast as a two-sided
					// ZeroSumGameOutcome.
					ZeroSumGameOutcome.Result result = ((ZeroSumGameOutcome)playerController.GameController.GameData.GameOutcome).ResultsByArmy[playerController.Player.Data.PlayerArmyType];

					if ( result == ZeroSumGameOutcome.Result.Won )
					{
						// Counts only wins against a human opponent.
						if ( opponent.IsHuman && !Steam.Stats.HasEarnedAchievement( ACH_GAMEOFHIVES ) )
						{
							Steam.Stats.UnlockAchievement( ACH_GAMEOFHIVES );
							bGrantedAny = true;
						}

						if ( !Steam.Stats.HasEarnedAchievement( ACH_NOANTS ) )
						{
							// The first placement list is read as the Ant supply. A count of 3
							// left in it at the win is treated as never having placed an Ant.
							int numAntsRemaining = playerController.Player.Data.TilesForPlacement[0].Count;
							if ( numAntsRemaining == 3 )
							{
								Steam.Stats.UnlockAchievement( ACH_NOANTS );
								bGrantedAny = true;
							}
						}

						if ( !Steam.Stats.HasEarnedAchievement( ACH_EFFICIENTKILLER ) )
						{
							// Counts every board piece owned by the winner. For example, 4 winning
							// pieces satisfies the limit of 5 and grants the achievement, while 6
							// does not.
							int numWinningPieces = 0;
							foreach ( IHiveGamePiece piece in playerController.GameController.GameData.Board.Pieces )
							{
								if ( piece.Owner == playerController.Player.Data.PlayerArmyType )
								{
									numWinningPieces++;
								}
							}

							if ( numWinningPieces <= 5 )
							{
								Steam.Stats.UnlockAchievement( ACH_EFFICIENTKILLER );
								bGrantedAny = true;
							}
						}

						// The space where the final ply landed decides which kill-move achievement
						// applies, keyed on the type of its top piece.
						HiveSpace endSpace = null;

						if ( ply is HivePly_Movement )
						{
							HivePly_Movement movePly = (HivePly_Movement)ply;
							endSpace = playerController.GameController.GameData.Board.GetSpace( movePly.DestinationLocation );
						}
						else if ( ply is HivePly_Placement )
						{
							HivePly_Placement placePly = (HivePly_Placement)ply;
							endSpace = playerController.GameController.GameData.Board.GetSpace( placePly.LocationToPlacePiece );
						}

						if ( endSpace != null )
						{
							if ( endSpace.GetTopOccupant() is Ant )
							{
								if ( !Steam.Stats.HasEarnedAchievement( ACH_KILLMOVE_ANT ) )
								{
									Steam.Stats.UnlockAchievement( ACH_KILLMOVE_ANT );
									bGrantedAny = true;
								}
							}
							else if ( endSpace.GetTopOccupant() is Beetle )
							{
								if (ply is HivePly_Movement)
								{
									HivePly_Movement movePly = (HivePly_Movement)ply;
									HiveSpace sourceSpace = playerController.GameController.GameData.Board.GetSpace( movePly.SourceLocation );

									// If the Beetle's source space is gone or empty, nothing
									// remains where it left, so the winning move counts as a
									// slide. If pieces remain there, the Beetle stepped down off a
									// stack and the move counts as a hop.
									if ( sourceSpace == null || sourceSpace.NumOccupants == 0 )
									{
										if ( !Steam.Stats.HasEarnedAchievement( ACH_KILLMOVE_BEETLESLIDE ) )
										{
											Steam.Stats.UnlockAchievement( ACH_KILLMOVE_BEETLESLIDE );
											bGrantedAny = true;
										}
									}
									else
									{
										if ( !Steam.Stats.HasEarnedAchievement( ACH_KILLMOVE_BEETLEHOP ) )
										{
											Steam.Stats.UnlockAchievement( ACH_KILLMOVE_BEETLEHOP );
											bGrantedAny = true;
										}
									}
								}
							}
							else if ( endSpace.GetTopOccupant() is Queen )
							{
								if ( !Steam.Stats.HasEarnedAchievement( ACH_KILLMOVE_QUEEN ) )
								{
									Steam.Stats.UnlockAchievement( ACH_KILLMOVE_QUEEN );
									bGrantedAny = true;
								}
							}
							else if ( endSpace.GetTopOccupant() is Spider )
							{
								if ( !Steam.Stats.HasEarnedAchievement( ACH_KILLMOVE_SPIDER ) )
								{
									Steam.Stats.UnlockAchievement( ACH_KILLMOVE_SPIDER );
									bGrantedAny = true;
								}
							}
						}
						// else it's a NULL move; ignore it

						if ( !Steam.Stats.HasEarnedAchievement( ACH_BEAT_MASTER ) && playerController.GameController.IsNetworkGame )
						{
							string hivemindID = opponent.Data.GamerTag;

							bool won = Steam.Stats.UserHasAchievement( (uint)int.Parse(hivemindID), ACH_AI_HIVEMIND );
							if ( won )
							{
								Steam.Stats.UnlockAchievement( ACH_BEAT_MASTER );
								bGrantedAny = true;
							}
						}

						// Any win with the Pillbug enabled in the game settings grants
						// PILLBUG_WIN. The checks nested inside additionally need the winning ply
						// itself to be Pillbug-powered.
						if (playerController.GameController.GameData.GameSettings.PillbugEnabled)
						{
							if ( !Steam.Stats.HasEarnedAchievement( ACH_PILLBUG_WIN ) )
							{
								Steam.Stats.UnlockAchievement( ACH_PILLBUG_WIN );
								bGrantedAny = true;
							}
							if(wasPillbugPowered)
							{
								if(!Steam.Stats.HasEarnedAchievement(ACH_PILLBUG_WIN_AIRLIFT))
								{
									Steam.Stats.UnlockAchievement( ACH_PILLBUG_WIN_AIRLIFT );
									bGrantedAny = true;
								}
								if(!Steam.Stats.HasEarnedAchievement(ACH_PILLBUG_WIN_FRIENDLYFIRE))
								{
									// Friendly fire means the piece thrown to finish the game
									// belongs to the opponent.
									if(endSpace.GetTopOccupant().Owner != playerController.Player.Data.PlayerArmyType)
									{
										Steam.Stats.UnlockAchievement(ACH_PILLBUG_WIN_FRIENDLYFIRE);
										bGrantedAny = true;
									}
								}
								// If the thrown piece is a Queen, its owner decides the award: the
								// opponent's Queen grants HOSTAGE, and the player's own Queen
								// grants USINGYOURQUEEN.
								if(endSpace.GetTopOccupant() is Queen)
								{
									if(!Steam.Stats.HasEarnedAchievement(ACH_PILLBUG_WIN_HOSTAGE))
									{
										if(endSpace.GetTopOccupant().Owner != playerController.Player.Data.PlayerArmyType)
										{
											Steam.Stats.UnlockAchievement(ACH_PILLBUG_WIN_HOSTAGE);
											bGrantedAny = true;
										}
									}
									if(!Steam.Stats.HasEarnedAchievement(ACH_PILLBUG_WIN_USINGYOURQUEEN))
									{
										if(endSpace.GetTopOccupant().Owner == playerController.Player.Data.PlayerArmyType)
										{
											Steam.Stats.UnlockAchievement(ACH_PILLBUG_WIN_USINGYOURQUEEN);
											bGrantedAny = true;
										}
									}
								}
							}
						}
					}
					else if ( result == ZeroSumGameOutcome.Result.Tied )
					{
						if ( !Steam.Stats.HasEarnedAchievement( ACH_DRAW_BY_MOVES ) )
						{
							// A tie counts as a draw by repetition once the game data records
							// three or more repeated positions.
							if ( playerController.GameController.GameData.NumRepeatedPositions >= 3 )
							{
								Steam.Stats.UnlockAchievement( ACH_DRAW_BY_MOVES );
								bGrantedAny = true;
							}
						}
					}
				}

				// One commit covers all unlocks made during this call.
				if ( bGrantedAny )
				{
					Steam.Stats.CommitStats();
				}
			}
		}
    }
}
