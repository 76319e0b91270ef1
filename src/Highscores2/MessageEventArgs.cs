/*
 * Event data with no members beyond EventArgs, so raising it passes no extra values.
 */
using System;

namespace Highscores2
{
    public class MessageEventArgs : EventArgs
    {
    }
}
