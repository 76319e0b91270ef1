/*
 * Counters and timestamps describing one minimax search, filled in by a search and displayed with
 * DebugOnScreen. Reset returns every field to its starting value and stamps StartTime and EndTime
 * with the same current UTC time. GetDuration treats an equal start and end as a search still
 * running and measures up to the present. DebugOnScreen pushes each value, plus the managed memory
 * total, to OnScreenDebugger under fixed tags.
 */
using System;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.BoardGameCommon.AI
{
    public class MinimaxStats
    {
        public const string AI_STATE = "Ai State";

        public int TopLevelBranchingFactor;
        public int MaxBranchingFactor;
        public int NumberOfMovesFullyEvaluated;
        public int NodesEvaluated;
        public int NodesVisited;
        public int NumPruneEvents;
        public int Depth;
        public DateTime StartTime;
        public DateTime EndTime;
        public bool UsingKillerPlies;
        public int KillersPerLevel;
        public int BestPlyIndex;
        public double BestScoreSeen;

        public MinimaxStats()
        {
            Reset();
        }

        public void Reset()
        {
            TopLevelBranchingFactor = 0;
            // MaxBranchingFactor and BestPlyIndex start at -1 to mean "not set yet", while the
            // other counters start at zero.
            MaxBranchingFactor = -1;
            NumberOfMovesFullyEvaluated = 0;
            NodesEvaluated = 0;
            NodesVisited = 0;
            NumPruneEvents = 0;
            Depth = 0;
            StartTime = DateTime.UtcNow;
            EndTime = StartTime;
            UsingKillerPlies = false;
            KillersPerLevel = 0;
            BestPlyIndex = -1;
            BestScoreSeen = 0;
        }

        public string GetDuration()
        {
            long numTicks;

            // Equal ticks mean EndTime has not been set since Reset, so the time is measured to
            // now; for example, a StartTime 2.5 s ago gives "2.5 seconds".
            if(EndTime.Ticks == StartTime.Ticks)
            {
                numTicks = DateTime.UtcNow.Ticks - StartTime.Ticks;
            }
            else
            {
                numTicks = EndTime.Ticks - StartTime.Ticks;
            }

            TimeSpan timeSpan = new TimeSpan(numTicks);
            // TotalMilliseconds / 1000 gives fractional seconds, so 1500 ms becomes "1.5 seconds";
            // the number format follows the current culture.
            return (timeSpan.TotalMilliseconds / 1000).ToString() + " seconds";
        }

        public void DebugOnScreen()
        {
            // Passing false reads the memory total without forcing a garbage collection.
            OnScreenDebugger.SetTag("TOTAL MEMORY", GC.GetTotalMemory(false).ToString());
            OnScreenDebugger.SetTag("MINIMAX Top Level Branching Factor", TopLevelBranchingFactor.ToString());
            OnScreenDebugger.SetTag("MINIMAX Max branching-factor/level", MaxBranchingFactor.ToString());
            OnScreenDebugger.SetTag("MINIMAX Moves fully evaluated", NumberOfMovesFullyEvaluated.ToString());
            OnScreenDebugger.SetTag("MINIMAX Nodes Visited", NodesVisited.ToString());
            OnScreenDebugger.SetTag("MINIMAX Nodes Evaluated", NodesEvaluated.ToString());
            OnScreenDebugger.SetTag("MINIMAX Num of Prune events", NumPruneEvents.ToString());
            OnScreenDebugger.SetTag("MINIMAX Duration", GetDuration());
            // When killer plies are off, placeholder text is shown in place of the per-level
            // count.
            OnScreenDebugger.SetTag("MINIMAX Using killer plies (per level)", UsingKillerPlies ? KillersPerLevel.ToString() : "[not being used]");
            OnScreenDebugger.SetTag("MINIMAX Depth", Depth.ToString());
            OnScreenDebugger.SetTag("MINIMAX Best ply index", BestPlyIndex.ToString());
            OnScreenDebugger.SetTag("MINIMAX Best score", BestScoreSeen.ToString());
        }
    }
}
