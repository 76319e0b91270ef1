/*
 * Event data that declares no members of its own, so handlers get nothing beyond EventArgs.
 */
using System;

namespace Highscores2
{
    public class SessionEstablishedEventArgs : EventArgs
    {
    }
}
