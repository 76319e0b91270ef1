using System;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Steamworks;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// A member of a network session: a Steam user in the session's lobby.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        /// <summary>
        /// The lobby member data key; its value is "1" or "0".
        /// </summary>
        private const string LOBBY_MEMBER_KEY_READY = "ready";

        /// <summary>
        /// The ready state used while the session has no lobby id; nothing is shared with other
        /// gamers then.
        /// </summary>
        private bool _isReady;

        internal NetworkGamer(NetworkSession session, uint steamAccountId, string displayName)
            : base(steamAccountId, displayName)
        {
            Session = session;
        }

        public NetworkSession Session { get; private set; }

        /// <summary>
        /// The gamer's full Steam id (an individual account in the public universe).
        /// </summary>
        internal CSteamID SteamId
        {
            // Assumes a public individual account, since only the 32-bit account id is stored.
            get { return new CSteamID(SteamAccountId, EAccountType.k_EAccountTypeIndividual, EUniverse.k_EUniversePublic); }
        }

        public bool IsLocal
        {
            get { return this is LocalNetworkGamer; }
        }

        /// <summary>
        /// Whether this gamer owns the session's lobby.
        /// </summary>
        public bool IsHost
        {
            // Asks Steam on every read, so this follows changes of lobby owner.
            get { return Session.IsHostAccount(SteamAccountId); }
        }

        /// <summary>
        /// Steam has no guest sign-ins: every gamer in a lobby is a Steam account of its own.
        /// </summary>
        public bool IsGuest
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the gamer is ready to play, shared with the others as the gamer's lobby member data.
        /// Only a local gamer's can be set.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (Session.SteamLobbyId == null)
                {
                    return _isReady;
                }
                // Anything other than "1", including missing data, reads as not ready.
                return Steamworks.Steam.Matchmaking.GetLobbyMemberData(Session.SteamLobbyId.Value.allBits, SteamAccountId, LOBBY_MEMBER_KEY_READY) == "1";
            }
            set
            {
                // SetLobbyMemberData writes the calling user's own data, so only the local gamer's
                // state can change.
                if (!IsLocal)
                {
                    throw new InvalidOperationException("Only a local gamer's ready state can be set.");
                }
                // Kept locally for reads while there is no lobby id.
                _isReady = value;
                if (Session.SteamLobbyId != null)
                {
                    Steamworks.Steam.Matchmaking.SetLobbyMemberData(Session.SteamLobbyId.Value.allBits, LOBBY_MEMBER_KEY_READY, value ? "1" : "0");
                }
            }
        }
    }
}
