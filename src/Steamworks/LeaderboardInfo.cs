namespace Steamworks
{
    /// <summary>
    /// Names a leaderboard to initialize (see Steam.Leaderboards.BeginInitializeLeaderboards).
    /// </summary>
    public struct LeaderboardInfo
    {
        /// <summary>
        /// Only the name identifies a board: every lookup and duplicate check compares names.
        /// </summary>
        public string leaderboardName;
        public uint campaignType;
        public uint levelNum;
    }
}
