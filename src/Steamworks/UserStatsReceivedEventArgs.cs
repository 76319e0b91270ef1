/*
 * Carries three values given to the constructor (a 64-bit game id, an int result code and a 32-bit
 * user id) as read-only fields of an event argument.
 */
using System;

namespace Steamworks
{
    public class UserStatsReceivedEventArgs : EventArgs
    {
        public readonly ulong gameId;
        public readonly int resultCode;
        public readonly uint steamUserId;

        /// <summary>
        /// Copies each argument into its field; the fields cannot change afterwards.
        /// </summary>
        public UserStatsReceivedEventArgs(ulong gameId, int resultCode, uint steamUserId)
        {
            this.gameId = gameId;
            this.resultCode = resultCode;
            this.steamUserId = steamUserId;
        }
    }
}
