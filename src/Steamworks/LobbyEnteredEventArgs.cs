/*
 * Event data for entering a lobby: its id, chat permissions, a lock flag and the enter response,
 * all readonly.
 */
using System;

namespace Steamworks
{
    public class LobbyEnteredEventArgs : EventArgs
    {
        public readonly CSteamID steamLobbyId;
        public readonly uint chatPermissions;
        public readonly bool chatRoomIsLocked;
        /// <summary>
        /// Kept as a raw uint, so compare against
        /// (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess, which is 1.
        /// </summary>
        public readonly uint eChatRoomEnterResponse;

        public LobbyEnteredEventArgs(CSteamID steamLobbyId, uint chatPermissions, bool chatRoomIsLocked, uint eChatRoomEnterResponse)
        {
            this.steamLobbyId = steamLobbyId;
            this.chatPermissions = chatPermissions;
            this.chatRoomIsLocked = chatRoomIsLocked;
            this.eChatRoomEnterResponse = eChatRoomEnterResponse;
        }
    }
}
