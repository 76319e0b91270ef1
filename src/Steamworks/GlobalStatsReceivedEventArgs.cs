/*
 * Event data with a 64-bit game id and a result code kept as a plain int, both readonly.
 */
using System;

namespace Steamworks
{
    public class GlobalStatsReceivedEventArgs : EventArgs
    {
        public readonly ulong gameId;
        public readonly int resultCode;

        public GlobalStatsReceivedEventArgs(ulong gameId, int resultCode)
        {
            this.gameId = gameId;
            this.resultCode = resultCode;
        }
    }
}
