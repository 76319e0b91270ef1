/*
 * Carries no data; it is the event type of SignedInGamer.SignedOut.
 */
using System;

namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    public class SignedOutEventArgs : EventArgs
    {
    }
}
