/*
 * Event data that adds nothing to EventArgs, so a handler learns only that the event fired.
 */
using System;

namespace Highscores2
{
    public class GamerEventArgs : EventArgs
    {
    }
}
