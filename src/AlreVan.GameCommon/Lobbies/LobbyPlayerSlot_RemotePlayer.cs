using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.GameCommon.Lobbies
{
    /// <summary>
    /// A <see cref="LobbyPlayerSlot"/> for a player on another machine. Until a remote network gamer is set
    /// on it, it shows a waiting name and picture; then the gamer's name and Steam avatar.
    /// </summary>
    public class LobbyPlayerSlot_RemotePlayer : LobbyPlayerSlot
    {
        /// <summary>
        /// Name shown while no remote gamer is in the slot.
        /// </summary>
        private string _waitingName;
        /// <summary>
        /// Picture shown while no remote gamer is in the slot.
        /// </summary>
        private ITextureResolver _waitingPicture;
        /// <summary>
        /// The remote gamer's Steam avatar.
        /// </summary>
        private ITextureResolver _gamerPicture;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="waitingName">Name to show while the slot waits for a remote gamer.</param>
        /// <param name="waitingPictureTextureString">Picture to show while the slot waits, named with full pathname from the root of Content folder.</param>
        public LobbyPlayerSlot_RemotePlayer(string waitingName, string waitingPictureTextureString)
        {
            // A remote slot has no logical index, so local input never finds it and it never keeps
            // the lobby open.
            LogicalGamerIndex = null;
            _waitingName = waitingName;
            _waitingPicture = new ResourceTextureResolver(waitingPictureTextureString);
        }

        /// <summary>
        /// Puts the remote gamer in the slot and fetches his Steam avatar.
        /// </summary>
        public override void SetNetworkGamer(NetworkGamer networkGamer)
        {
            base.SetNetworkGamer(networkGamer);

            // The gamertag must be a decimal number that fits in a uint. Otherwise uint.Parse
            // throws FormatException or OverflowException.
            _gamerPicture = (networkGamer == null)
                ? null
                : new SteamAvatarTextureResolver(uint.Parse(networkGamer.Gamertag), defaultAvatarFilename);
        }

        /// <summary>
        /// Both checks are needed because SetNetworkGamer(null) leaves IsOccupied unchanged.
        /// </summary>
        private bool HasRemoteGamer
        {
            get { return this.IsOccupied && GetNetworkGamer() != null; }
        }

        public override string GetPlayerName()
        {
            return HasRemoteGamer ? GetNetworkGamer().DisplayName : _waitingName;
        }

        public override string GetGamerTag()
        {
            return HasRemoteGamer ? GetNetworkGamer().Gamertag : null;
        }

        public override ITextureResolver GetGamerPicture()
        {
            return HasRemoteGamer ? _gamerPicture : _waitingPicture;
        }
    }
}
