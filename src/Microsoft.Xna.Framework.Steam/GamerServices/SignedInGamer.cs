/*
 * Represents the local Steam user: it owns a GamerPresence and raises the static SignedIn event
 * when GamerServicesComponent announces it.
 */
using System;

namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// The gamer signed in on this machine: the Steam user.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal SignedInGamer(uint steamAccountId, string displayName)
            : base(steamAccountId, displayName)
        {
            // Each signed-in gamer starts with its own empty presence, which the game sets and
            // reads back.
            Presence = new GamerPresence();
        }

        public GamerPresence Presence { get; private set; }

        internal void OnSignedIn()
        {
            if (SignedIn != null)
            {
                SignedIn(this, new SignedInEventArgs());
            }
        }
    }
}
