/*
 * Event data naming the remote peer and the EP2PSessionError reported for it; that enum is
 * byte-backed, with None as 0.
 */
using System;

namespace Steamworks
{
    public class P2PSessionConnectFailEventArgs : EventArgs
    {
        public readonly CSteamID steamId_remote;
        public readonly EP2PSessionError p2pSessionError;

        public P2PSessionConnectFailEventArgs(CSteamID steamId_remote, EP2PSessionError p2pSessionError)
        {
            this.steamId_remote = steamId_remote;
            this.p2pSessionError = p2pSessionError;
        }
    }
}
