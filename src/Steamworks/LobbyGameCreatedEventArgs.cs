/*
 * Event data linking a lobby to a game server: both Steam ids, the IP packed into a uint and the
 * port as a ushort (0 to 65535).
 */
using System;

namespace Steamworks
{
    public class LobbyGameCreatedEventArgs : EventArgs
    {
        public readonly CSteamID steamId_lobby;
        public readonly CSteamID steamId_gameServer;
        public readonly uint ip;
        public readonly ushort port;

        public LobbyGameCreatedEventArgs(CSteamID steamId_lobby, CSteamID steamId_gameServer, uint ip, ushort port)
        {
            this.steamId_lobby = steamId_lobby;
            this.steamId_gameServer = steamId_gameServer;
            this.ip = ip;
            this.port = port;
        }
    }
}
