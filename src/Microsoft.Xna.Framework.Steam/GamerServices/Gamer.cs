namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// A player known to Steam. As in XNA, a gamer has a Gamertag and a DisplayName; here the Gamertag is the
    /// Steam account id written in decimal (game code parses it back with int.Parse), and the DisplayName is
    /// the Steam persona name.
    /// </summary>
    public abstract class Gamer
    {
        /// <summary>
        /// Built once, on the first read after Steam is up, then kept for the life of the process.
        /// </summary>
        private static SignedInGamerCollection _signedInGamers;

        protected Gamer(uint steamAccountId, string displayName)
        {
            SteamAccountId = steamAccountId;
            DisplayName = displayName;
        }

        /// <summary>
        /// The gamer's 32-bit Steam account id.
        /// </summary>
        internal uint SteamAccountId { get; private set; }

        public string Gamertag
        {
            // Decimal with no padding: account id 12345 gives "12345".
            get { return SteamAccountId.ToString(); }
        }

        public string DisplayName { get; private set; }

        /// <summary>
        /// The gamers signed in on this machine: the one Steam user (in DRM-free mode the stand-in user that
        /// Steam answers with). Nobody is signed in before Steam has been started.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                if (_signedInGamers == null)
                {
                    // Nothing is cached on this path, so a later read, once Steam is up, still
                    // builds the real list.
                    if (!Steamworks.Steam.HasInitialized && !Steamworks.Steam.IsDrmFreeMode)
                    {
                        return new SignedInGamerCollection(new SignedInGamer[0]);
                    }

                    SignedInGamer steamUser = new SignedInGamer(Steamworks.Steam.GetUserAccountID(), Steamworks.Steam.GetPlayersName());
                    _signedInGamers = new SignedInGamerCollection(new SignedInGamer[] { steamUser });
                }
                return _signedInGamers;
            }
        }
    }
}
