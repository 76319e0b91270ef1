/*
 * Carries why a network session ended to event handlers; the reason is fixed at construction, and
 * only the class can change it.
 */
using System;

namespace Microsoft.Xna.Framework.Steam.Net
{
    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason)
        {
            EndReason = endReason;
        }

        public NetworkSessionEndReason EndReason { get; private set; }
    }
}
