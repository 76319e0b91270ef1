/*
 * Carries one highscore as event data: the constructor stores it, and only this class can replace
 * it afterward.
 */
using System;

namespace Highscores2
{
    public class HighscoreEventArgs : EventArgs
    {
        public HighscoreEventArgs(Highscore score)
        {
            Score = score;
        }

        /// <summary>
        /// The highscore concerned.
        /// </summary>
        public Highscore Score { get; private set; }
    }
}
