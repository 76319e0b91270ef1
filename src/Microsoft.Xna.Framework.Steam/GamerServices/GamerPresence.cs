namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// What the gamer is doing, as the game announces it. Steamworks.Steam reaches no rich-presence call, so the
    /// presence is kept here for the game to read back.
    /// </summary>
    public class GamerPresence
    {
        /// <summary>
        /// Kept in memory only; setting it sends nothing to Steam.
        /// </summary>
        public GamerPresenceMode PresenceMode { get; set; }

        public int PresenceValue { get; set; }
    }
}
