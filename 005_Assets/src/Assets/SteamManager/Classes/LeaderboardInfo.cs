namespace Steamworks
{
    public class LeaderboardInfo
    {
    }
}
