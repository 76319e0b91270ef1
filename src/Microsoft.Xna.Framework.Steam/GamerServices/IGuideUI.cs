namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// The game's own dialogs that the Guide shows in place of the Xbox Guide.
    /// </summary>
    public interface IGuideUI
    {
        /// <summary>
        /// Call friendResult with the friends picked; each of them gets a lobby invitation.
        /// </summary>
        void ShowFriendsSelectorDialog(PlayerIndex pi, FriendCollection friends, FriendResultCallback friendResult);
    }
}
