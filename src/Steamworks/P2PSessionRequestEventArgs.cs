/*
 * Event data holding only the remote peer's CSteamID, set once by the constructor.
 */
using System;

namespace Steamworks
{
    public class P2PSessionRequestEventArgs : EventArgs
    {
        public readonly CSteamID steamId_remote;

        public P2PSessionRequestEventArgs(CSteamID steamId_remote)
        {
            this.steamId_remote = steamId_remote;
        }
    }
}
