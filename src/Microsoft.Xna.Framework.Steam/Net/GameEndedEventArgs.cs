/*
 * Carries no data; NetworkSession raises GameEnded with it when play stops.
 */
using System;

namespace Microsoft.Xna.Framework.Steam.Net
{
    public class GameEndedEventArgs : EventArgs
    {
    }
}
