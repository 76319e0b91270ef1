using System;

namespace Steamworks
{
    public class UserStatsReceivedEventArgs : EventArgs
    {
    }
}
