using System;

namespace Steamworks
{
    public class GlobalStatsReceivedEventArgs : EventArgs
    {
    }
}
