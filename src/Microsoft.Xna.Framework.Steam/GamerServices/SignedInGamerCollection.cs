using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// The signed-in gamers, also indexed by the PlayerIndex they play on.
    /// </summary>
    public class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers)
            : base(gamers)
        {
        }

        /// <summary>
        /// The gamer signed in on that PlayerIndex, or null when nobody is.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            // With at most one gamer, only PlayerIndex.One (0) can return someone; the other
            // indexes give null.
            get { return ((int)index < Count) ? this[(int)index] : null; }
        }
    }
}
