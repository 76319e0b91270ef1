using Steamworks;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// A session found in the Steam lobby list, that NetworkSession.Join can join.
    /// </summary>
    public class AvailableNetworkSession
    {
        /// <summary>
        /// The lobby id is kept so that Join and the slot count ask Steam about this lobby.
        /// </summary>
        public AvailableNetworkSession(NetworkSessionProperties sessionProperties, NetworkSessionType sessionType, CSteamID steamLobbyId)
        {
            SessionProperties = sessionProperties;
            SessionType = sessionType;
            SteamLobbyId = steamLobbyId;
        }

        internal NetworkSessionProperties SessionProperties { get; private set; }

        internal NetworkSessionType SessionType { get; private set; }

        internal CSteamID SteamLobbyId { get; private set; }

        /// <summary>
        /// How many more gamers the lobby takes.
        /// </summary>
        public int OpenPublicGamerSlots
        {
            get
            {
                // Steam is asked on every read, so the figure follows joins and leaves. For
                // example, limit 4 with 1 member gives 3; a negative difference is shown as 0.
                int openSlots = Steamworks.Steam.Matchmaking.GetLobbyMemberLimit(SteamLobbyId.allBits)
                    - Steamworks.Steam.Matchmaking.GetNumLobbyMembers(SteamLobbyId.allBits);
                return (openSlots > 0) ? openSlots : 0;
            }
        }
    }
}
