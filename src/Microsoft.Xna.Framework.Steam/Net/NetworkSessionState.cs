namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// Phase of a session: gamers are either in the lobby or on the game server.
    /// </summary>
    public enum NetworkSessionState
    {
        /// <summary>
        /// Gamers gather in the Steam lobby.
        /// </summary>
        Lobby,

        /// <summary>
        /// The game is on: the gamers are connected to the host's Steam game server.
        /// </summary>
        Playing
    }
}
