using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam.Net;
using System.Linq;

namespace AlreVan.GameCommon.Lobbies
{
    /// <summary>
    /// Defines a <see cref="LobbyPlayerSlot"/> who plays for the AI with a custom display
    /// name and gamer picture.
    /// </summary>
    public class LobbyPlayerSlot_ComputerPlayer : LobbyPlayerSlot
    {
        /// <summary>
        /// Default gamer picture to use for AI if left blank.
        /// </summary>
        private static string DEFAULT_AI_GAMERPIC = "Textures/64px-default_ai_gamer_picture";
        /// <summary>
        /// Holds onto the display name for the AI.
        /// </summary>
        private string _displayName;
        /// <summary>
        /// Holds onto the location of the gamer picture.
        /// </summary>
        private ResourceTextureResolver _gamerPicture;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="playerName">Display name to use in the lobby for this slot.</param>
        public LobbyPlayerSlot_ComputerPlayer(string playerName) : this(playerName, DEFAULT_AI_GAMERPIC) { }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="playerName">Display name to use in the lobby for this slot.</param>
        /// <param name="gamerPictureTextureString">Gamer picture to use in the lobby for this slot, named with full pathname from the root of Content folder.</param>
        public LobbyPlayerSlot_ComputerPlayer(string playerName, string gamerPictureTextureString)
        {
            // An AI slot has no gamer index and is occupied and ready from construction; nothing
            // in this class changes these later.
            LogicalGamerIndex = null;
            IsOccupied = true;
            IsReady = true;
            _displayName = playerName;
            // The path is relative to the Content root. One resolver is created per slot and
            // returned on every GetGamerPicture call.
            _gamerPicture = new ResourceTextureResolver(gamerPictureTextureString);
        }

        /// <summary>
        /// Refreshes the slot status, noting that it is always ready and occupied, so does not
        /// need refreshing.
        /// </summary>
        /// <param name="currentNetworkSession">Game's active network sesion instance.</param>
        public override void RefreshSlot(NetworkSession currentNetworkSession)
        {
            // This class has no state of its own to refresh, so it only defers to the base.
            base.RefreshSlot(currentNetworkSession);
        }

        /// <summary>
        /// Gets the name to appear in the lobby.
        /// </summary>
        /// <returns>The assigned name.</returns>
        public override string GetPlayerName()
        {
            return _displayName;
        }

        /// <summary>
        /// Returns the default AI picture when the one-argument constructor was used.
        /// </summary>
        public override ITextureResolver GetGamerPicture()
        {
            return _gamerPicture;
        }
    }
}
