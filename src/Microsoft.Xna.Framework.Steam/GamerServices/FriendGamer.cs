namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// One of the Steam user's friends.
    /// </summary>
    public class FriendGamer : Gamer
    {
        /// <summary>
        /// Internal: friends come from Steam's friend list, not from game code.
        /// </summary>
        internal FriendGamer(uint steamAccountId, string displayName)
            : base(steamAccountId, displayName)
        {
        }
    }
}
