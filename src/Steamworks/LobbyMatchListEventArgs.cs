/*
 * Event data with the count of lobbies found and the bIOFailure flag, both readonly.
 */
using System;

namespace Steamworks
{
    public class LobbyMatchListEventArgs : EventArgs
    {
        public readonly uint numLobbiesFound;
        public readonly bool bIOFailure;

        public LobbyMatchListEventArgs(uint numLobbiesFound, bool bIOFailure)
        {
            this.numLobbiesFound = numLobbiesFound;
            this.bIOFailure = bIOFailure;
        }
    }
}
