namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// Why a session ended, carried by NetworkSessionEndedEventArgs.
    /// </summary>
    public enum NetworkSessionEndReason
    {
        /// <summary>
        /// The host left the session's Steam lobby.
        /// </summary>
        HostEndedSession
    }
}
