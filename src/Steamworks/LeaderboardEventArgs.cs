/*
 * Event data handing a Leaderboard to handlers; readonly fixes the reference, not the object's
 * contents.
 */
using System;

namespace Steamworks
{
    public class LeaderboardEventArgs : EventArgs
    {
        public readonly Leaderboard leaderboard;

        public LeaderboardEventArgs(Leaderboard leaderboard)
        {
            this.leaderboard = leaderboard;
        }
    }
}
