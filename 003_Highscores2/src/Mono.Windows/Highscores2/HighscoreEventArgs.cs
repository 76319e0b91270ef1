using System;

namespace Highscores2
{
    public class HighscoreEventArgs : EventArgs
    {
    }
}
