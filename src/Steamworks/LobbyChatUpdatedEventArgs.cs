/*
 * Event data for one lobby membership change: the lobby, the user whose state changed, the user
 * making the change, and the kind of change. All four fields are readonly and set only by the
 * constructor.
 */
using System;

namespace Steamworks
{
    public class LobbyChatUpdatedEventArgs : EventArgs
    {
        public readonly CSteamID steamId_lobby;
        public readonly CSteamID steamId_userChanged;
        public readonly CSteamID steamId_makingChange;
        public readonly EChatMemberStateChange chatMemberStateChange;

        public LobbyChatUpdatedEventArgs(CSteamID steamId_lobby, CSteamID steamId_userChanged, CSteamID steamId_makingChange, EChatMemberStateChange chatMemberStateChange)
        {
            this.steamId_lobby = steamId_lobby;
            this.steamId_userChanged = steamId_userChanged;
            this.steamId_makingChange = steamId_makingChange;
            this.chatMemberStateChange = chatMemberStateChange;
        }
    }
}
