/*
 * Event data for a lobby data update: the lobby's id, a member's id and a success flag. All three
 * are readonly and set once by the constructor.
 */
using System;

namespace Steamworks
{
    public class LobbyDataUpdatedEventArgs : EventArgs
    {
        public readonly CSteamID steamId_lobby;
        public readonly CSteamID steamId_member;
        public readonly bool success;

        public LobbyDataUpdatedEventArgs(CSteamID steamId_lobby, CSteamID steamId_member, bool success)
        {
            this.steamId_lobby = steamId_lobby;
            this.steamId_member = steamId_member;
            this.success = success;
        }
    }
}
