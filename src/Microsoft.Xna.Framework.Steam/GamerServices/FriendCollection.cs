using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// A list of the Steam user's friends.
    /// </summary>
    public class FriendCollection : Collection<FriendGamer>
    {
    }
}
