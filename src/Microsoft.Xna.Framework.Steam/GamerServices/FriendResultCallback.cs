namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// Receives the friends chosen in a friend selector.
    /// </summary>
    public delegate void FriendResultCallback(FriendCollection friends);
}
