namespace Highscores2
{
    public class Storage
    {
        // SKELETON
        public delegate bool HighscoreFilter(Highscore score);
    }
}
