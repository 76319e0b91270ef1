/*
 * Event data with a result code held as a raw int and the lobby's CSteamID, both readonly after
 * construction.
 */
using System;

namespace Steamworks
{
    public class LobbyCreatedEventArgs : EventArgs
    {
        public readonly int resultCode;
        public readonly CSteamID steamLobbyId;

        public LobbyCreatedEventArgs(int resultCode, CSteamID steamLobbyId)
        {
            this.resultCode = resultCode;
            this.steamLobbyId = steamLobbyId;
        }
    }
}
