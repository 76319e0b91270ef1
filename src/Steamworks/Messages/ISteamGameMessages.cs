/*
 * Numeric codes that tag each game message, grouped in ranges by sender or feature, and the
 * interface every message structure exposes so a decoded message can report its type and server
 * ID.
 */
#region


#endregion

namespace Steamworks.Messages
{
    public enum EMessage
    {
        k_EMsgUndefined = 0,
        k_EMsgServerBegin = 100,
        k_EMsgServerSendInfo = 101,
        k_EMsgServerFailAuthentication = 102,
        k_EMsgServerPassAuthentication = 103,
        k_EMsgServerExiting = 104,
        k_EMsgServerPingResponse = 105,
        k_EMsgClientBegin = 500,
        k_EMsgClientInitiateConnection = 501,
        k_EMsgClientBeginAuthentication = 502,
        k_EMsgClientLeavingServer = 504,
        k_EMsgClientPing = 505,
        k_EMsgP2PBegin = 600,
        k_EMsgP2PSendingTicket = 601,
        k_EMsgVoiceChatBegin = 700,
        k_EMsgVoiceChatPing = 701,
        k_EMsgVoiceChatData = 702,
        k_EMsgRematchBegin = 800,
        k_EMsgRematchRequest = 801,
        k_EForceDWORD = 0x7fffffff,
        /// <summary>
        /// Aliases share numbers with earlier members, so a switch cannot list both names as cases.
        /// </summary>
        EMsgServerFailed = k_EMsgServerFailAuthentication,
        EMsgClientQuit = k_EMsgClientLeavingServer,
        EMsgChatRematchRequest = k_EMsgRematchRequest
    }

    public interface ISteamGameMessages
    {
        CSteamID ServerID { get; }

        /// <summary>
        /// ReadSteamGameMessage reads this code from a message's first four bytes to choose which
        /// structure to decode.
        /// </summary>
        EMessage MessageType { get; }
    }
}
