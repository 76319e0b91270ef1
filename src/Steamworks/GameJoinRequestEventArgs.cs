/*
 * Event data with no fields; raising the event is the whole signal.
 */
using System;

namespace Steamworks
{
    public class GameJoinRequestEventArgs : EventArgs
    {
    }
}
