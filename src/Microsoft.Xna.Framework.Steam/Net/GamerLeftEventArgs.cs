using System;

namespace Microsoft.Xna.Framework.Steam.Net
{
    public class GamerLeftEventArgs : EventArgs
    {
        /// <summary>
        /// Raised after the gamer is removed and its P2P session is closed.
        /// </summary>
        public GamerLeftEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        /// <summary>
        /// The gamer who left (no longer in the session's AllGamers).
        /// </summary>
        public NetworkGamer Gamer { get; private set; }
    }
}
