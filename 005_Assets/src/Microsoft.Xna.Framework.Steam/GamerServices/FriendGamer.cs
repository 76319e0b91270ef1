namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    public class FriendGamer
    {
    }
}
