namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    public delegate void FriendResultCallback(FriendGamer friend);
}
