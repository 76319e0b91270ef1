/*
 * Carries a CSteamID and an EAuthSessionResponse, set once by the constructor, as read-only fields
 * of an event argument.
 */
using System;

namespace Steamworks
{
    public class ValidateAuthTicketResponseEventArgs : EventArgs
    {
        public readonly CSteamID steamId;
        public readonly EAuthSessionResponse authSessionResponse;

        public ValidateAuthTicketResponseEventArgs(CSteamID steamId, EAuthSessionResponse authSessionResponse)
        {
            this.steamId = steamId;
            this.authSessionResponse = authSessionResponse;
        }
    }
}
