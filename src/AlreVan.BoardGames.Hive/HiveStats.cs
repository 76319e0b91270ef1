using System;
using System.Collections.Generic;
using AlreVan.BoardGames.Hive;
using AlreVan.GameCommon;
using AlreVan.BoardGames.Hive.AI;
using Steamworks;
using System.Reflection;
using AlreVan.GameCommon.Screens;

namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// Stat names plus a process-wide cache of their values. Values are read from and written to
    /// Steam stats, or to PersistentKeyValueStore in DRM-free mode.
    /// </summary>
    public class HiveStats
    {
        /// <summary>
        /// Only constants whose field name starts with this prefix are loaded by RefreshAllStats,
        /// so a new stat needs a STAT_ field name.
        /// </summary>
        public const string PREFIX_FOR_STATS = "STAT_";
        /// <summary>
        /// RefreshAllStats treats keys that start with this as global stats; every other key is a
        /// user stat.
        /// </summary>
        public const string PREFIX_FOR_GLOBAL_STATS_VALUE = "global_";

        // note: Be careful changing any of these, because they are very important for publishing to player accounts for Steam (they are saved to Steam)

        // Note: also, when you update these values in Steam CEG, you need to change the name to EXACTLY THE SAME AS THIS FILE which has to be TOTALLY lowercase
        // HiveStats functions will NOT work if you do not match the name CASE EXACTLY.

        // GLOBAL STATS.  These are usually in ADDITION to AI difficulty or local multiplayer.
        // The prefix IS case-sensitive.  Note also that for some reason this value is all-lowercase on Steam
        public const string STAT_GLOBAL_GAMES_PLAYED = PREFIX_FOR_GLOBAL_STATS_VALUE + "games_played";
        public const string STAT_GLOBAL_WINS_BY_WHITE = PREFIX_FOR_GLOBAL_STATS_VALUE + "wins_by_white";
        public const string STAT_GLOBAL_WINS_BY_BLACK = PREFIX_FOR_GLOBAL_STATS_VALUE + "wins_by_black";
        public const string STAT_GLOBAL_WINS_BY_FIRSTMOVER = PREFIX_FOR_GLOBAL_STATS_VALUE + "wins_by_firstmover";
        public const string STAT_GLOBAL_WINS_BY_SECONDMOVER = PREFIX_FOR_GLOBAL_STATS_VALUE + "wins_by_secondmover";
        public const string STAT_GLOBAL_TILES_PLAYED = PREFIX_FOR_GLOBAL_STATS_VALUE + "tiles_played";
        public const string STAT_GLOBAL_TILES_MOVED = PREFIX_FOR_GLOBAL_STATS_VALUE + "tiles_moved";
        public const string STAT_GLOBAL_DRAWS = PREFIX_FOR_GLOBAL_STATS_VALUE + "draws";
        
        // USER STATS.  Note that any stats NOT starting with Global and being all lowercase are assumed to be user stats
        public const string STAT_GAMES_PLAYED = "games_played";
        public const string STAT_WINS = "wins";
        public const string STAT_LOSSES = "losses";
        public const string STAT_DRAWS = "draws";
        public const string STAT_WINS_AS_WHITE = "wins_as_white";
        public const string STAT_WINS_AS_BLACK = "wins_as_black";
        public const string STAT_WINS_AS_FIRSTMOVER = "wins_as_firstmover";
        public const string STAT_WINS_AS_SECONDMOVER = "wins_as_secondmover";
        public const string STAT_LOSSES_AS_WHITE = "losses_as_white";
        public const string STAT_LOSSES_AS_BLACK = "losses_as_black";
        public const string STAT_LOSSES_AS_FIRSTMOVER = "losses_as_firstmover";
        public const string STAT_LOSSES_AS_SECONDMOVER = "losses_as_secondmover";

        // STATS BY AI DIFFICULTY
        public const string STAT_GLOBAL_AI_WINS_BY_BROOD = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_wins_by_brood";
        public const string STAT_GLOBAL_AI_LOSSES_BY_BROOD = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_losses_by_brood";
        public const string STAT_GLOBAL_AI_WINS_BY_DRONE = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_wins_by_drone";
        public const string STAT_GLOBAL_AI_LOSSES_BY_DRONE = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_losses_by_drone";
        public const string STAT_GLOBAL_AI_WINS_BY_WORKER = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_wins_by_worker";
        public const string STAT_GLOBAL_AI_LOSSES_BY_WORKER = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_losses_by_worker";
        public const string STAT_GLOBAL_AI_WINS_BY_QUEEN = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_wins_by_queen";
        public const string STAT_GLOBAL_AI_LOSSES_BY_QUEEN = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_losses_by_queen";
        public const string STAT_GLOBAL_AI_WINS_BY_HIVEMIND = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_wins_by_hivemind";
        public const string STAT_GLOBAL_AI_LOSSES_BY_HIVEMIND = PREFIX_FOR_GLOBAL_STATS_VALUE + "ai_losses_by_hivemind";

        public const string STAT_AI_WINS_VS_BROOD = "ai_wins_vs_brood";
        public const string STAT_AI_LOSSES_VS_BROOD = "ai_losses_vs_brood";
        public const string STAT_AI_WINS_VS_DRONE = "ai_wins_vs_drone";
        public const string STAT_AI_LOSSES_VS_DRONE = "ai_losses_vs_drone";
        public const string STAT_AI_WINS_VS_WORKER = "ai_wins_vs_worker";
        public const string STAT_AI_LOSSES_VS_WORKER = "ai_losses_vs_worker";
        public const string STAT_AI_WINS_VS_QUEEN = "ai_wins_vs_queen";
        public const string STAT_AI_LOSSES_VS_QUEEN = "ai_losses_vs_queen";
        public const string STAT_AI_WINS_VS_HIVEMIND = "ai_wins_vs_hivemind";
        public const string STAT_AI_LOSSES_VS_HIVEMIND = "ai_losses_vs_hivemind";

        // network stats
        public const string STAT_WINS_ONLINE = "wins_online";
        public const string STAT_WINSTREAK_ONLINE = "winstreak_online";
        public const string STAT_LOSSES_ONLINE = "losses_online";

        static HiveStats _theSingleton;
        /// <summary>
        /// This stays null until the first RefreshAllStats. GetStat and SetStat index it directly,
        /// so a refresh must happen before either is used.
        /// </summary>
        public Dictionary<string, long> StatsByName;

        public HiveStats()
        {
        }

        public static HiveStats GetSingleton()
        {
            if (_theSingleton == null)
            {
                // For now stats are a prime candidate for lazy instantiation.
                // It's not hard to refactor this code so as to pre-instantiate the singleton,
                // so if you run into a case in the future where that is the better choice, feel free.
                _theSingleton = new HiveStats();
            }

            return _theSingleton;

        }  // end GetSingleton()

        public static long GetStat(string statId)
        {
            // -1 is returned when the name isn't in the cache, the same value used as the
            // placeholder for keys not yet fetched.
            return GetStat(statId, -1);
        }

        public static long GetStat(string statId, int valueIfNotFound)
        {
            long value = valueIfNotFound;

            if (GetSingleton().StatsByName.ContainsKey(statId))
            {
                value = GetSingleton().StatsByName[statId];
            }

            return value;
        }

        public static void IncrementStat(string statId)
        {
            IncrementStat(statId, 1);
        }

        public static void IncrementStat(string statId, int amountToIncrementBy)
        {
            // A name missing from the cache counts from 0, so the first increment stores 1.
            SetStat(statId, GetStat(statId, 0) + amountToIncrementBy);
        }

        public static void SetStat(string statId, long value)
        {
            // The cache is written before the backing store, so GetStat sees the new value at
            // once.
            GetSingleton().StatsByName[statId] = value;

            if (Steam.IsDrmFreeMode)
            {
                PersistentKeyValueStore.GetSingleton().Set(statId, value);
            }
            else
            {
                // Steam progress stats take an int, so the long value is cast here.
                Steam.Stats.SetProgressStat(statId, (int)value);
            }
        }

        public static void RefreshAllUserStats()
        {
            RefreshAllStats(false);
        }

        public static void RefreshAllGlobalStats()
        {
            RefreshAllStats(true);
        }


        private static void RefreshAllStats(bool doGlobalStats)
        {
            HiveStats stats = GetSingleton();

            // Keys are collected by reflection only once; later calls only refresh the values.
            if (stats.StatsByName == null)
            {
                stats.StatsByName = new Dictionary<string, long>();

                // We can utilize reflection to get these values for us if we add a consistent prefix to these names,
                // such as "STAT_" (or some other arbitrary value)
                Type type = MethodInfo.GetCurrentMethod().DeclaringType;
                FieldInfo[] allConstants = type.GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Public | BindingFlags.Static);
                foreach (FieldInfo field in allConstants)
                {
                    // IsLiteral && !IsInitOnly selects const fields only, so static readonly
                    // fields are skipped.
                    if (field.IsLiteral && !field.IsInitOnly && field.Name.StartsWith(PREFIX_FOR_STATS))
                    {
                        string fieldValue = (string)field.GetRawConstantValue();

                        // Add an entry to stats of this name with a negative value, as an indicator of how to read stats
                        // and as an indicator that we should publish that userstat anyway.
                        stats.StatsByName.Add(fieldValue, -1);
                    }
                }
            }

            // Keys are copied first so the loop can write values back without enumerating the
            // dictionary it changes.
            List<string> keys = new List<string>(stats.StatsByName.Keys);
            foreach (string eachKey in keys)
            {
                long value;

                bool isThisOneGlobal = eachKey.StartsWith(PREFIX_FOR_GLOBAL_STATS_VALUE);
                // Each call refreshes only one kind of key. A global key keeps its -1 placeholder
                // until RefreshAllGlobalStats runs, and a user key until RefreshAllUserStats runs.
                if (isThisOneGlobal && doGlobalStats == true)
                {
                    // It's useful to avoid repeatedly calling GetStat() cause you may potentially wind up
                    // delaying while the network call is given headroom.
                    if (Steam.IsDrmFreeMode)
                    {
                        string valueStr = PersistentKeyValueStore.GetSingleton().Get(eachKey);
                        // A key that was never stored reads as 0. A non-numeric stored value makes
                        // long.Parse throw.
                        if (string.IsNullOrEmpty(valueStr))
                        {
                            value = 0;
                        }
                        else
                        {
                            value = long.Parse(valueStr);
                        }
                    }
                    else
                    {
                        value = Steam.Stats.GetGlobalStat(eachKey);
                    }
                    stats.StatsByName[eachKey] = value;
                }
                else if (!isThisOneGlobal && !doGlobalStats)
                {
                    // It's useful to avoid repeatedly calling GetStat() cause you may potentially wind up
                    // delaying while the network call is given headroom.
                    if (Steam.IsDrmFreeMode)
                    {
                        string valueStr = PersistentKeyValueStore.GetSingleton().Get(eachKey);
                        if (string.IsNullOrEmpty(valueStr))
                        {
                            value = 0;
                        }
                        else
                        {
                            value = long.Parse(valueStr);
                        }
                    }
                    else
                    {
                        value = Steam.Stats.GetProgressStat(eachKey);
                    }
                    stats.StatsByName[eachKey] = value;
                }
            }
        }  // end RefreshAllStats()

        /// <summary>
        /// Call once per finished game. GameOutcome must be a ZeroSumGameOutcome or the cast
        /// throws.
        /// </summary>
        public static void UpdateStatsOnGameOver(HiveController hiveController)
        {
            bool haveIncrementedAnyGameOverStats = false;

            for (int i = 0; i < hiveController.GameData.Players.Count; i++)
            {
                IPlayer<HivePlayerData> eachPlayer = hiveController.GameData.Players[i];

                ZeroSumGameOutcome.Result eachResult = ((ZeroSumGameOutcome)hiveController.GameData.GameOutcome).ResultsByArmy[eachPlayer.Data.PlayerArmyType];
                bool endedInDraw = (eachResult == ZeroSumGameOutcome.Result.Draw);

                // For a draw this yields the other army, but winningArmy and wentFirst are only
                // read on the win and loss paths.
                HivePlayerArmyType winningArmy = (eachResult == ZeroSumGameOutcome.Result.Won) ? eachPlayer.Data.PlayerArmyType : eachPlayer.Data.PlayerArmyType.OtherType();
                // wentFirst describes the winner, not this player. For a loser, true means this
                // player moved second.
                bool wentFirst = (hiveController.GameData.ArmyThatWentFirst == winningArmy);

                if (eachPlayer.IsLocalHuman)
                {
                    // It's PvP or PvAI and this human was the player running on this hardware

                    // We do NOT do ANY of these stats for local multiplayer, because stats cannot by ANY means allow for hacking.
                    // Originally we checked to make sure it was NOT local multiplayer, but what you MUST do for it to be invincibly hack
                    // proof is to instead whitelist, i.e. ONLY allow stats for games when it's really REALLY obviously legit.
                    if (eachPlayer.Data.GamerTag == Steam.GetUserAccountID().ToString())
                    {
                        // Globals are counted once per game, even if more than one player passes
                        // the account check.
                        if (!haveIncrementedAnyGameOverStats)
                        {
                            // Only do global stats once (and only for PVP) AND BY THE HOST MACHINE
                            if (!hiveController.IsNetworkGame || hiveController.GameData.NetworkSession.IsHost)
                            {
                                IncrementStat(STAT_GLOBAL_GAMES_PLAYED);

                                if (!endedInDraw)
                                {
                                    if (wentFirst)
                                    {
                                        IncrementStat(STAT_GLOBAL_WINS_BY_FIRSTMOVER);
                                    }
                                    else
                                    {
                                        IncrementStat(STAT_GLOBAL_WINS_BY_SECONDMOVER);
                                    }
                                }

                                // Number of tiles placed and tiles moved is approximately equal over all games, and previously was (pointlessly IMO) done separately by each player
                                IncrementStat(STAT_GLOBAL_TILES_PLAYED, hiveController.GameData.NumTilesPlaced);
                                IncrementStat(STAT_GLOBAL_TILES_MOVED, hiveController.GameData.NumTilesMoved);

                                if (endedInDraw)
                                {
                                    IncrementStat(STAT_GLOBAL_DRAWS);
                                }
                                else
                                {
                                    if (winningArmy == HivePlayerArmyType.White)
                                    {
                                        IncrementStat(STAT_GLOBAL_WINS_BY_WHITE);
                                    }
                                    else
                                    {
                                        IncrementStat(STAT_GLOBAL_WINS_BY_BLACK);
                                    }
                                }

                                haveIncrementedAnyGameOverStats = true;
                            }
                        }

                        switch (eachResult)
                        {
                            case ZeroSumGameOutcome.Result.Won:
                                {
                                    IncrementStat(STAT_WINS);

                                    if (eachPlayer.Data.PlayerArmyType == HivePlayerArmyType.White)
                                    {
                                        IncrementStat(STAT_WINS_AS_WHITE);
                                    }
                                    else
                                    {
                                        IncrementStat(STAT_WINS_AS_BLACK);
                                    }

                                    if (wentFirst)
                                    {
                                        IncrementStat(STAT_WINS_AS_FIRSTMOVER);
                                    }
                                    else
                                    {
                                        IncrementStat(STAT_WINS_AS_SECONDMOVER);
                                    }

                                    if (hiveController.IsNetworkGame)
                                    {
                                        IncrementStat(STAT_WINS_ONLINE);
                                        // The streak goes up with each online win and is set back
                                        // to 0 by any online loss or draw.
                                        IncrementStat(STAT_WINSTREAK_ONLINE);
                                    }

                                    break;
                                }

                            case ZeroSumGameOutcome.Result.Lost:
                                {
                                    IncrementStat(STAT_LOSSES);

                                    if (eachPlayer.Data.PlayerArmyType == HivePlayerArmyType.White)
                                    {
                                        IncrementStat(STAT_LOSSES_AS_WHITE);
                                    }
                                    else
                                    {
                                        IncrementStat(STAT_LOSSES_AS_BLACK);
                                    }

                                    // The names look swapped but aren't. wentFirst refers to the
                                    // winner, so a loss with wentFirst true is a loss as second
                                    // mover.
                                    if (wentFirst)
                                    {
                                        IncrementStat(STAT_LOSSES_AS_SECONDMOVER);
                                    }
                                    else
                                    {
                                        IncrementStat(STAT_LOSSES_AS_FIRSTMOVER);
                                    }

                                    if (hiveController.IsNetworkGame)
                                    {
                                        IncrementStat(STAT_LOSSES_ONLINE);
                                        SetStat(STAT_WINSTREAK_ONLINE, 0);
                                    }

                                    break;
                                }

                            // Handles Draw and any other result that is neither Won nor Lost.
                            default:
                                {
                                    IncrementStat(STAT_DRAWS);

                                    if (hiveController.IsNetworkGame)
                                    {
                                        SetStat(STAT_WINSTREAK_ONLINE, 0);
                                    }

                                    break;
                                }
                        }

                        IncrementStat(STAT_GAMES_PLAYED);
                    }
                }  // end if player exists and is local and human
                else if (!eachPlayer.IsHuman && eachPlayer.IsLocal && endedInDraw == false)
                {
                    // It's PvAI and this AI was the player running on this hardware.  AND NOT a Draw game.  If it's ended in a draw game no difficulty will be tracked.
                    bool wasWinByAi = (eachResult == ZeroSumGameOutcome.Result.Won);
                    switch (hiveController.GameData.GameSettings.AiDifficulty)
                    {
                        case HiveSetting_AiDifficulty.Insane:
                            IncrementStat(wasWinByAi ? STAT_GLOBAL_AI_WINS_BY_HIVEMIND : STAT_GLOBAL_AI_LOSSES_BY_HIVEMIND);
                            // User stats are kept from the human's side, so an AI win counts as
                            // the human's loss against that difficulty.
                            IncrementStat(wasWinByAi ? STAT_AI_LOSSES_VS_HIVEMIND : STAT_AI_WINS_VS_HIVEMIND);
                            break;

                        case HiveSetting_AiDifficulty.Expert:
                            IncrementStat(wasWinByAi ? STAT_GLOBAL_AI_WINS_BY_QUEEN : STAT_GLOBAL_AI_LOSSES_BY_QUEEN);
                            IncrementStat(wasWinByAi ? STAT_AI_LOSSES_VS_QUEEN : STAT_AI_WINS_VS_QUEEN);
                            break;

                        case HiveSetting_AiDifficulty.Hard:
                            IncrementStat(wasWinByAi ? STAT_GLOBAL_AI_WINS_BY_WORKER : STAT_GLOBAL_AI_LOSSES_BY_WORKER);
                            IncrementStat(wasWinByAi ? STAT_AI_LOSSES_VS_WORKER : STAT_AI_WINS_VS_WORKER);
                            break;

                        case HiveSetting_AiDifficulty.Medium:
                            IncrementStat(wasWinByAi ? STAT_GLOBAL_AI_WINS_BY_DRONE : STAT_GLOBAL_AI_LOSSES_BY_DRONE);
                            IncrementStat(wasWinByAi ? STAT_AI_LOSSES_VS_DRONE : STAT_AI_WINS_VS_DRONE);
                            break;

                        case HiveSetting_AiDifficulty.Easy:
                        // Any difficulty not listed above is counted as Easy.
                        default:
                            IncrementStat(wasWinByAi ? STAT_GLOBAL_AI_WINS_BY_BROOD : STAT_GLOBAL_AI_LOSSES_BY_BROOD);
                            IncrementStat(wasWinByAi ? STAT_AI_LOSSES_VS_BROOD : STAT_AI_WINS_VS_BROOD);
                            break;
                    }  // end switch AI difficulty
                }  // end if we are PvAI and this is the AI running on this hardware

            }  // end for each player in the hive game
        }  // end UpdateStatsOnGameOver()
    }
}
