using System;

namespace Steamworks
{
    public class LeaderboardEventArgs : EventArgs
    {
    }
}
