using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using AlreVan.GameCommon.FakeNunit;
using AlreVan.BoardGames.BoardGameCommon.AI;


namespace AlreVan.BoardGames.BoardGameCommon.AI
{
    /// <summary>
    /// This is an AI engine for executing the Minimax AI algorithm.
    /// </summary>
    /// <typeparam name="GTN">Game tree node type.</typeparam>
    /// <typeparam name="P">What class is used to represent a Ply in the game tree? (P must derive from IPly)</typeparam>
    /// <typeparam name="GS">What class is used to represent game settings? (GS must implement IGameSettings)</typeparam>
    /// <typeparam name="BGPD">What class is used to represent the data of a board game player?</typeparam>
    /// <typeparam name="PAT">What class is used to represent the type of Player Army for a player?</typeparam>
    /// <typeparam name="BGC">What class is used as the game controller?
    /// (BGC must derive from BoardGameController, for compatibility with the core framework.)</typeparam>
    /// <typeparam name="BCPC">What class is used as the player controller?</typeparam>
    /// <typeparam name="BGD">What class is used to represent the game data?</typeparam>
    /// <typeparam name="BT">What class is used to represent the board?</typeparam>
    public abstract class MinimaxBoardGameAgent<GTN, P, GS, BGPD, PAT, BGC, BCPC, BGD, BT>
        : ComputerBoardGameAgent<P, GS, BGPD, PAT,
        BGC, BCPC, BGD, BT>

        where GTN : GameTreeNode<GTN, PAT, BT, BGPD>, new()

        where P : IPly

        where GS : IGameSettings, new()

        where BGPD : BoardGamePlayerData<BGPD, PAT>, IFactoryCreatable<BGPD>, new()

        where PAT : PlayerArmyType
        
        where BGC : BoardGameController<BGD, GS, BGPD, BT>
        where BCPC : BoardGamePlayerController<BGPD, BGC>, IMinimaxBoardGamePlayerController<GTN, PAT, BT, BGPD>
        where BGD : IBoardGameGameData<GS, BGPD, BT>, new()

        where BT : IBoard, IBoard<BT>, IFactoryCreatable<BT>, new()

    {
        /// <summary>
        /// Tells whether firstValue is better than secondValue for one side. MaxIsBetter is used
        /// for alpha and MinIsBetter for beta.
        /// </summary>
        public delegate bool BetterThan(double firstValue,double secondValue);

        private const int DEFAULT_LOOKAHEAD = 2;

        /// <summary>
        /// Each depth keeps at most this many killer plies, sorted best first, so entry index 3 is
        /// the one to beat.
        /// </summary>
        private const int _KILLER_PLIES_TO_RECORD_PER_LEVEL = 4;

        /// <summary>
        /// Indexed by currentDepth - 1. There is one list per level, and the outer list is grown to
        /// at least LookAhead entries.
        /// </summary>
        private List<List<KeyValuePair<double, IPly>>> KillerPliesAndScoresByDepth;

        private Comparison<IPly> comparePlies_BestFirst;

        private Comparison<IPly> comparePlies_LowestFirst;

        public int LookAhead { get; set; }

        /// <summary>
        /// Call me after I finish my calculations & return a ply, hold me close and tell me how I did.
        /// </summary>
        public MinimaxStats LastMoveMinimaxStats;

        /// <summary>
        /// Set this to true if you'd like the AI to store the scores associated with the best plies that it visits
        /// and then to evaluate those plies first on subsequent calculations. This can lead to a huge performance boost for AI execution time.
        /// </summary>
        public bool UseKillerPlies;

        /// <summary>
        /// Used to specify the max execution time (if any) the AI should use, in milliseconds.
        /// </summary>
        public double? AiTimeLimitMillis;

        /// <summary>
        /// This is used so that the AI can detect when it has timed out.
        /// </summary>
        private DateTime? _aiTimeout = null;

        /// <summary>
        /// Limits the branching factor (how many plies are evaluated per each game-tree node) to at most this number.
        /// IMPORTANT! You should only use this for reasonable values like 5, 10, 15, and make sure your scoring algorithm is solid enough in the event that you're going to limit the branching factor.
        /// You'll get a huge performance boost this way, at the cost of some level of accuracy which must be warranted for your app.
        /// All plies are evaluated in one-ply-ahead act and then the most promising ones are passed along for further, more recursive evaluation.
        /// </summary>
        public int? BranchingFactorUpperBound;

        public BetterThan MinIsBetter;

        public BetterThan MaxIsBetter;

        /// <summary>
        /// Sets up an agent for the given player controller: the default look-ahead,
        /// fresh stats, and the comparisons used to order plies and to keep alpha (max) and beta (min).
        /// </summary>
        public MinimaxBoardGameAgent(BoardGamePlayerController<BGPD, BGC> boardGamePlayerController)
            : base(boardGamePlayerController)
        {
            LookAhead = DEFAULT_LOOKAHEAD;
            LastMoveMinimaxStats = new MinimaxStats();
            comparePlies_BestFirst = ComparePlies_BestFirst;
            comparePlies_LowestFirst = ComparePlies_LowestFirst;
            // Besides choosing alpha and beta, these delegates also set the killer sort direction
            // through the betterThan(1, 2) test. Replacing one changes both behaviours.
            MaxIsBetter = FirstIsGreaterThanSecond;
            MinIsBetter = FirstIsLessThanSecond;
        }

        #region CalculateNextMove UI Progress

        /// <summary>
        /// The displayed percent is the larger of the moves-done share and the time-used share. For
        /// example, 3 of 12 moves gives 25 and 400 ms left of 1000 gives 60, so 60 is shown.
        /// </summary>
        private void UpdateProgressBar()
        {
            int denominator;
            if (BranchingFactorUpperBound == null)
            {
                denominator = LastMoveMinimaxStats.TopLevelBranchingFactor;
            }
            else
            {
                denominator = BranchingFactorUpperBound.Value;
            }

            int knownMoveProgressPCT = (100 * LastMoveMinimaxStats.NumberOfMovesFullyEvaluated) / denominator;

            int maxTimePCT = 0;
            if (AiTimeLimitMillis != null && _aiTimeout != null)
            {
                TimeSpan? timeRemaining = _aiTimeout - DateTime.UtcNow;
                // Example: a 2000 ms limit with 500 ms remaining gives 100 - 25 = 75.
                maxTimePCT = 100 - (int)((timeRemaining.Value.TotalMilliseconds * 100) / AiTimeLimitMillis.Value);
            }

            int percent;
            // Once the deadline has passed, the time share exceeds 100 and the bar is reset to 0.
            if (maxTimePCT > 100)
            {
                percent = 0;
            }
            else
            {
                percent = Math.Max(knownMoveProgressPCT, maxTimePCT);
                percent = Math.Min(percent, 100);
            }

            BoardGamePlayerController.Player.Data.Percent = percent;
        }

        #endregion

        #region CalcualtePly functions

        public override P CalculateNextPly()
        {
            return miniMax();
        }
        
        private P miniMax()
        {
            // Clears any kill request made before this search starts, so only a request made
            // during the search stops it.
            WasForceKilled = false;

            IPly bestReturnedPly = null;
            IPly highestScoringPly = null;
            Assert.False(UseKillerPlies && BranchingFactorUpperBound != null, "Killer plies AND Branching-factor-limit are both on. The framework doesn't allow that (results would be... weird & probably counter-effective). Please choose one or the other. Choose UseKillerPlies if you want to make sure your AI never misses evaluating a potentially-good move and choose to limit the branching factor for a huge speedup which will come at the cost of some perfection (for limiting the branching factor to be safe, make sure your scoring heuristic is pretty solid).");
            
            //Reset stats
            LastMoveMinimaxStats.Reset();

            // make room for killer ply info per each ply level
            if (UseKillerPlies)
            {
                if (KillerPliesAndScoresByDepth == null)
                {
                    // Kept across calls, so killer plies recorded while choosing earlier moves
                    // still order later searches.
                    KillerPliesAndScoresByDepth = new List<List<KeyValuePair<double, IPly>>>(LookAhead);
                }

                // put in lists for storing many killer plies per level
                while (KillerPliesAndScoresByDepth.Count < LookAhead)
                {
                    KillerPliesAndScoresByDepth.Add(new List<KeyValuePair<double, IPly>>());
                }
            }

            // NOTE: alphaBeta is a recursive function that works from the bottom up.
            // so, calling it with the variable names alpha and beta seems backwards;
            // however, alpha represents the pruning value because it represents
            // the "beta behavior" of the top level call. same for beta.
            var alpha = Double.MinValue;
            // Full window: alpha at the most negative finite double, beta at the largest.
            var beta = Double.MaxValue;

            IMinimaxBoardGamePlayerController<GTN, PAT, BT, BGPD> boardGamePlayerController = (IMinimaxBoardGamePlayerController<GTN, PAT, BT, BGPD>)BoardGamePlayerController;
            GameTreeNode<GTN, PAT, BT, BGPD> rootNode = boardGamePlayerController.GetRootNode();

            Logger.log(LogLevel.VERBOSE,"AI is playing as " + BoardGamePlayerController.Player.Data.PlayerArmyType);
            HasTimedOut = false;

            if (AiTimeLimitMillis != null)
            {
                _aiTimeout = DateTime.UtcNow.AddMilliseconds(AiTimeLimitMillis.Value);
            }
            else
            {
                _aiTimeout = null;
            }

            // Starts at Double.MinValue, and the null check below still takes the first fully
            // evaluated ply even if it scores that low.
            double bestPlyScore = Double.MinValue;

            var possiblePlies = Factory<BList<IPly>>.Create();
            boardGamePlayerController.GetAllPossiblePlies(rootNode, possiblePlies);

            if (possiblePlies.Count == 0)
            {
                Assert.Fail("Somehow the AI was told to try to make a move but there were no moves to make!");
            }
            else
            {
                // Record branching factor
                LastMoveMinimaxStats.TopLevelBranchingFactor = possiblePlies.Count;

                LastMoveMinimaxStats.MaxBranchingFactor = (BranchingFactorUpperBound != null) ? BranchingFactorUpperBound.Value : -1;

                LastMoveMinimaxStats.Depth = LookAhead;
                LastMoveMinimaxStats.NumberOfMovesFullyEvaluated = 0;
                LastMoveMinimaxStats.UsingKillerPlies = this.UseKillerPlies;
                LastMoveMinimaxStats.KillersPerLevel = _KILLER_PLIES_TO_RECORD_PER_LEVEL;
                LastMoveMinimaxStats.BestScoreSeen = bestPlyScore;

                // One-ply pre-scoring, the top-level cut to BranchingFactorUpperBound, and the
                // highestScoringPly fallback all happen only when a time limit is set.
                if (this.AiTimeLimitMillis != null)
                {
                    // If the ai is to be limited to a specific PRE-scored amount of plies,
                    // first score all the plies at one-ply-ahead
                    foreach (IPly ply in possiblePlies)
                    {
                        GameTreeNode<GTN, PAT, BT, BGPD> node = boardGamePlayerController.ModifyNode(rootNode, ply);

                        double score = boardGamePlayerController.GetScoreForNode(node);

                        node.Dispose();

                        // Stored on the ply itself because the comparison delegates sort by
                        // MostRecentScore.
                        ply.MostRecentScore = score;
                    }

                    // Then sort the plies based on their score, best first
                    possiblePlies.Sort(this.comparePlies_BestFirst);

                    if (BranchingFactorUpperBound != null && possiblePlies.Count > BranchingFactorUpperBound.Value)
                    {
                        // And finally if we're above the max branching factor, then cut the rest off
                        var plies = Factory<BList<IPly>>.Copy(possiblePlies);
                        possiblePlies.Clear();
                        for (int i = 0; i < BranchingFactorUpperBound.Value; i++)
                        {
                            possiblePlies.Add(plies[i]);
                        }
                        plies.Dispose();
                    }

                    if (possiblePlies.Count > 0)
                    {
                        // The fallback move if time runs out before any ply has been fully
                        // searched.
                        highestScoringPly = (P)possiblePlies[0];
                    }
                }

                foreach (P ply in possiblePlies)
                {
                    // Remaining plies are skipped without searching, but the progress bar still
                    // updates.
                    if (HasTimedOut || WasForceKilled)
                    {
                        UpdateProgressBar();
                        continue;
                    }

                    GameTreeNode<GTN, PAT, BT, BGPD> node = boardGamePlayerController.ModifyNode(rootNode, ply);
                    // Depth starts at 1 because this ply is already applied to node, leaving
                    // LookAhead - 1 levels to search.
                    double score = alphaBeta(node, 1, LookAhead - 1, alpha, beta);

                    node.Dispose();

                    // A score from an interrupted search is partial or Double.MinValue, so it is
                    // never compared against real scores.
                    if (HasTimedOut || WasForceKilled)
                    {
                        if (bestReturnedPly == null)
                        {
                            bestReturnedPly = highestScoringPly;
                        }
                        UpdateProgressBar();
                        continue;
                    }

                    // IMPORTANT after applying player ply to board,
                    // how many plys do we have to look ahead before we
                    // can be sure that result is no longer widely swingable?
                    // we start at 1 because one ply has already been passed
                    
                    // pick the highest scoring ply.

                    if (score > bestPlyScore || null == bestReturnedPly)
                    {
                        bestReturnedPly = ply;
                        bestPlyScore = score;
                        LastMoveMinimaxStats.BestScoreSeen = bestPlyScore;
                        // Recorded before the counter below is incremented, so this is the
                        // zero-based position among fully evaluated plies.
                        LastMoveMinimaxStats.BestPlyIndex = LastMoveMinimaxStats.NumberOfMovesFullyEvaluated;
                    }
                    LastMoveMinimaxStats.NumberOfMovesFullyEvaluated += 1;

                    // Nothing can beat Double.MaxValue, so the remaining plies are not searched.
                    if (bestPlyScore >= Double.MaxValue)
                    {
                        break;
                    }

                    UpdateProgressBar();
                }
            }


            if (bestReturnedPly == null)
            {
                // Reached when no ply was fully evaluated and there is no pre-scored fallback, for
                // example when the search is killed without a time limit.
                bestReturnedPly = boardGamePlayerController.GetEmergencyPly();
            }

            // we created a bunch of plies in this function, which we now should destroy before we exit
            for (var i = 0; i < possiblePlies.Count; i++)
            {
                // The chosen ply is returned to the caller, so it must survive this cleanup.
                if (possiblePlies[i] != bestReturnedPly)
                {
                    possiblePlies[i].Dispose();
                }
            }
            possiblePlies.Dispose();

            Logger.log(LogLevel.INFO, "AI decided on move: " + bestReturnedPly + " which it scored at " + bestPlyScore);

            //Record end time.
            LastMoveMinimaxStats.EndTime = DateTime.UtcNow;

            //And finally return the top ply.
            return (P)bestReturnedPly;
        }



        /// <summary>
        /// Descending by MostRecentScore.
        /// </summary>
        private int ComparePlies_BestFirst(IPly plyOne, IPly plyTwo)
        {
            return plyTwo.MostRecentScore.CompareTo(plyOne.MostRecentScore);
        }

        /// <summary>
        /// Ascending by MostRecentScore.
        /// </summary>
        private int ComparePlies_LowestFirst(IPly plyOne, IPly plyTwo)
        {
            return plyOne.MostRecentScore.CompareTo(plyTwo.MostRecentScore);
        }

        /// <summary>
        /// Scores node for the agent's own army. It maximises at nodes where that army is to move
        /// and minimises elsewhere. It returns Double.MinValue after a timeout or kill, and that
        /// value must not be treated as a real score.
        /// </summary>
        private double alphaBeta(GameTreeNode<GTN, PAT, BT, BGPD> node, int currentDepth, int depthInPliesRemaining, double alpha, double beta)
        {
            var bestNodeScore = Double.MinValue;
            // Once HasTimedOut is set, every later call returns at once without checking the clock
            // again.
            if (this._aiTimeout != null && (HasTimedOut || _aiTimeout <= DateTime.UtcNow))
            {
                HasTimedOut = true;
                return bestNodeScore;
            }

            if (WasForceKilled)
            {
                return bestNodeScore;
            }

            LastMoveMinimaxStats.NodesVisited += 1;

            IMinimaxBoardGamePlayerController<GTN, PAT, BT, BGPD> boardGamePlayerController = (IMinimaxBoardGamePlayerController<GTN, PAT, BT, BGPD>)BoardGamePlayerController;

            bool isTerminalNode = false;
            // is game over?
            if (boardGamePlayerController.CheckIsGameOver(node) != null)
            {
                isTerminalNode = true;
            }

            // Created even for leaf nodes, because the cleanup at the end disposes this list in
            // every case.
            var plies = Factory<BList<IPly>>.Create();
            // if game isn't over, why isn't it?
            if (isTerminalNode == false && depthInPliesRemaining > 0)
            {
                boardGamePlayerController.GetAllPossiblePlies(node, plies);
                // this can happen if the last move, as far as we can see,
                // is forced to be a 'Pass' ply, but we don't recognize it as being over.
                if (plies.Count == 0)
                {
                    isTerminalNode = true;
                    Logger.log(LogLevel.ASSERTFAIL, "Minimax found a terminal-node when the game isn't over. This means that the implementation did not return a 'pass' when it was out of other moves. It probably should return pass (unless you did really know what you're doing & did this intentionally).");
                }
            }

            // A leaf is either the depth limit or a terminal node, including one reached with no
            // plies to play.
            if (depthInPliesRemaining == 0 || isTerminalNode)
            {
                bestNodeScore = boardGamePlayerController.GetScoreForNode(node);
                LastMoveMinimaxStats.NodesEvaluated += 1;

                UpdateProgressBar();
            }
            else
            {
                Dictionary<IPly, GameTreeNode<GTN, PAT, BT, BGPD>> possiblePliesWithTheirResultingBoardTransformations = null;
                var possiblePlies = Factory<BList<IPly>>.Create(198);

                #region Determine & Order possiblePlies
                if (UseKillerPlies)
                {
                    // Only reached when depthInPliesRemaining > 0, so currentDepth is at most
                    // LookAhead - 1 and the index exists.
                    List<KeyValuePair<double, IPly>> killersThisLevel = KillerPliesAndScoresByDepth[currentDepth - 1];

                    GetSortedPliesBasedOnKillers(killersThisLevel, plies, possiblePlies);
                }
                #region Limit branching factor
                else if (BranchingFactorUpperBound != null && depthInPliesRemaining > 1 && BranchingFactorUpperBound < plies.Count)
                {
                    // first, even if we're cutting off the AI's ability to search enough,
                    //    we want to make sure we're looking AT LEAST one set of plies ahead.
                    // so, we won't cut the team off at this level if depthInPliesRemaining -only- has 1 ply left 

                    // IMPORTANT or otherwise we wouldn't even be seeing our own moves (just the opponent's)
                    // because sorting will only occur to the children of the current node, not this node's options

                    // second, we're doing a pre-evaluation of the game board a single ply ahead here
                    // to find the best plies / scores, we'll just check each child node here directly,
                    // and save it for later use.
                    // dont forget to Dispose of the unused children nodes in the end
                    possiblePliesWithTheirResultingBoardTransformations = new Dictionary<IPly, GameTreeNode<GTN, PAT, BT, BGPD>>(plies.Count);

                    var possiblePliesCopy = Factory<BList<IPly>>.Create(plies.Count);
                    // Sorting and cutting are done on a copy, so the cut plies stay in plies and
                    // are still disposed by the loop at the end.
                    plies.CopyTo(possiblePliesCopy);

                    foreach (IPly ply in possiblePliesCopy)
                    {
                        GameTreeNode<GTN, PAT, BT, BGPD> childNode = boardGamePlayerController.ModifyNode(node, ply);

                        // just looking at a single ply of success without any foresight calculation...
                        var nodeScore = boardGamePlayerController.GetScoreForNode(childNode);

                        // saving part of two
                        ply.MostRecentScore = nodeScore;

                        // saving part of three
                        possiblePliesWithTheirResultingBoardTransformations[ply] = childNode;
                    }

                    // sorting all plies, but only caring about bestPlies.Count here

                    if (BoardGamePlayerController.Player.Data.PlayerArmyType == node.GetActivePlayer().PlayerArmyType)
                    {
                        possiblePliesCopy.Sort(comparePlies_BestFirst);
                    }
                    else
                    {
                        possiblePliesCopy.Sort(comparePlies_LowestFirst);
                    }

                    // so now cut off any possiblePlies beyond the max bounds
                    for (int i = BranchingFactorUpperBound.Value; i < possiblePliesCopy.Count; i++)
                    {
                        // Not destroying the GameTreeNode here causes a memory explosion.
                        // It works fine without it, but it gets slower and eventually crashes with an out of memory error

                        // then destroy it, because it's a prematurely-cut-off ply that we will not have a use for.
                        possiblePliesWithTheirResultingBoardTransformations[possiblePliesCopy[i]].Dispose();
                        // Removed from the map so the cleanup loop after the search does not
                        // dispose this node a second time.
                        possiblePliesWithTheirResultingBoardTransformations.Remove(possiblePliesCopy[i]);
                    }

                    // sorts are complete, so we can copy out the top plies to the non-preevaluated list
                    possiblePliesCopy.CopyTo(possiblePlies, 0, BranchingFactorUpperBound.Value);

                    possiblePliesCopy.Dispose();
                }
                #endregion
                else
                {
                    plies.CopyTo(possiblePlies);
                }
                #endregion

                if (BoardGamePlayerController.Player.Data.PlayerArmyType == node.GetActivePlayer().PlayerArmyType)
                {
                    foreach (P ply in possiblePlies)
                    {
                        GameTreeNode<GTN, PAT, BT, BGPD> childNode;
                        // A pre-evaluated child is reused here and disposed only by the cleanup
                        // loop. A freshly made child is disposed right after its search.
                        if (possiblePliesWithTheirResultingBoardTransformations != null &&
                            possiblePliesWithTheirResultingBoardTransformations.ContainsKey(ply))
                        {
                            childNode = possiblePliesWithTheirResultingBoardTransformations[ply];
                        }
                        else
                        {
                            childNode = boardGamePlayerController.ModifyNode(node, ply);
                        }

                        double currentNodeScore = alphaBeta(childNode, currentDepth + 1, depthInPliesRemaining - 1, alpha, beta);

                        if (possiblePliesWithTheirResultingBoardTransformations == null ||
                            possiblePliesWithTheirResultingBoardTransformations.ContainsKey(ply) == false)
                        {
                            childNode.Dispose();
                        }

                        alpha = GetNewAlpha(currentDepth, alpha, currentNodeScore, ply);

                        // The opponent already has a reply at least this good, so the remaining
                        // siblings cannot change the result.
                        if (beta <= alpha)
                        {
                            LastMoveMinimaxStats.NumPruneEvents += 1;
                            break;
                        }
                    }

                    // This can be the inherited alpha when no child improved on it.
                    bestNodeScore = alpha;
                }
                else // other player, trying to minimize score
                {
                    foreach (P ply in possiblePlies)
                    {
                        GameTreeNode<GTN, PAT, BT, BGPD> childNode;

                        if (possiblePliesWithTheirResultingBoardTransformations != null &&
                            possiblePliesWithTheirResultingBoardTransformations.ContainsKey(ply))
                        {
                            childNode = possiblePliesWithTheirResultingBoardTransformations[ply];
                        }
                        else
                        {
                            childNode = boardGamePlayerController.ModifyNode(node, ply);
                        }

                        double score = alphaBeta(childNode, currentDepth + 1, depthInPliesRemaining - 1, alpha, beta);

                        if (possiblePliesWithTheirResultingBoardTransformations == null ||
                            possiblePliesWithTheirResultingBoardTransformations.ContainsKey(ply) == false)
                        {
                            childNode.Dispose();
                        }

                        beta = GetNewBeta(currentDepth, beta, score, ply);

                        if (beta <= alpha)
                        {
                            LastMoveMinimaxStats.NumPruneEvents += 1;
                            break;
                        }
                    }
                    bestNodeScore = beta;
                }

                // dispose of pre-older stuff
                if (possiblePliesWithTheirResultingBoardTransformations != null)
                {
                    // Every pre-evaluated child is disposed here exactly once, whether it was
                    // searched or pruned.
                    foreach (var childNode in possiblePliesWithTheirResultingBoardTransformations.Values)
                    {
                        childNode.Dispose();
                    }
                }
                possiblePlies.Dispose();
            }


            // Only plies still in plies are disposed here. Plies that GetSortedPliesBasedOnKillers
            // removed from this list are not disposed by this loop.
            for (var i = 0; i < plies.Count; i++)
            {
                plies[i].Dispose();
            }
            plies.Dispose();


            return bestNodeScore;
        }

        #endregion
        /// <summary>
        /// return true if first is less than second
        /// </summary>
        public static bool FirstIsLessThanSecond(double firstValue, double secondValue)
        {
            return firstValue < secondValue;
        }

        /// <summary>
        /// return true if first is greater than second
        /// </summary>
        public static bool FirstIsGreaterThanSecond(double firstValue, double secondValue)
        {
            return firstValue > secondValue;
        }

        private double GetNewAlpha(int currentDepth, double startingAlpha, double processedSubnodeAlpha, IPly plyUsedToMakeSubnode)
        {
            return GetNewAlphaBetaValue(this.MaxIsBetter, currentDepth, startingAlpha, processedSubnodeAlpha, plyUsedToMakeSubnode);
        }

        private double GetNewBeta(int currentDepth, double startingBeta, double processedSubnodeBeta, IPly plyUsedToMakeSubnode)
        {
            return GetNewAlphaBetaValue(this.MinIsBetter, currentDepth, startingBeta, processedSubnodeBeta, plyUsedToMakeSubnode);
        }

        /// <summary>
        /// Records a killer ply if needed, then returns the better of the two values. For max, a
        /// start of 3 and a subnode value of 5 gives 5. On a tie the subnode value is returned,
        /// because the comparison is strict.
        /// </summary>
        private double GetNewAlphaBetaValue(BetterThan betterThanDelegate, int currentDepth, double startingValue, double processedSubnodeValue, IPly plyUsedToMakeSubnode)
        {
            // Top-level plies are already ordered by miniMax, so killers are only recorded from
            // depth 2 down.
            if (currentDepth > 1 && UseKillerPlies)
            {
                // we don't need to do this at the top level because during the recursive algorithm,
                // all examined nodes at the top level are sorted by score already

                // so, only do this below the top level
                if (KillerPliesAndScoresByDepth[currentDepth - 1].Count < _KILLER_PLIES_TO_RECORD_PER_LEVEL
                    || betterThanDelegate(processedSubnodeValue, KillerPliesAndScoresByDepth[currentDepth - 1][_KILLER_PLIES_TO_RECORD_PER_LEVEL - 1].Key))
                {
                    List<KeyValuePair<double, IPly>> killersThisLevel = KillerPliesAndScoresByDepth[currentDepth - 1];
                    killersThisLevel.Add(new KeyValuePair<double, IPly>(processedSubnodeValue, plyUsedToMakeSubnode));

                    // BetterThan(1, 2) is true only for the minimising side, so that side sorts
                    // ascending. Either way the best killer ends up first and trimming drops the
                    // worst.
                    if (betterThanDelegate(1, 2))
                    {
                        killersThisLevel.Sort(CompareByKeyAscending);
                    }
                    else
                    {
                        killersThisLevel.Sort(CompareByKeyDescending);
                    }
                    while (killersThisLevel.Count > _KILLER_PLIES_TO_RECORD_PER_LEVEL)
                    {
                        killersThisLevel.RemoveAt(killersThisLevel.Count - 1);
                    }
                }
            }

            // we start relative to our known best startingValue,
            // and only update if we find something that's (relatively) better.
            if (betterThanDelegate(startingValue, processedSubnodeValue))
            {
                return startingValue;
            }
            else
            {
                return processedSubnodeValue;
            }
        }

        private static int CompareByKeyAscending(KeyValuePair<double, IPly> a, KeyValuePair<double, IPly> b)
        {
            return a.Key.CompareTo(b.Key);
        }

        private static int CompareByKeyDescending(KeyValuePair<double, IPly> a, KeyValuePair<double, IPly> b)
        {
            return b.Key.CompareTo(a.Key);
        }

        // puts the known killer plies that are possible here first (moving them out of allPossiblePlies),
        // followed by all remaining possible plies.
        private void GetSortedPliesBasedOnKillers(List<KeyValuePair<double, IPly>> killersThisLevel, BList<IPly> allPossiblePlies, List<IPly> killerPlies)
        {
            foreach (var killerPlyAndItsScore in killersThisLevel)
            {
                if (allPossiblePlies.Contains(killerPlyAndItsScore.Value))
                {
                    killerPlies.Add(killerPlyAndItsScore.Value);
                    allPossiblePlies.Remove(killerPlyAndItsScore.Value);
                }
            }
            killerPlies.AddRange(allPossiblePlies);
        }
	}
}
