using System;
using System.Collections.Generic;

namespace Highscores2
{
	/// <summary>
	/// The highscore table, kept in memory: highscores are added to it and queried from it.
	/// The Storage made last is the Instance the other classes use.
	/// </summary>
	public class Storage {

		/// <summary>
		/// Decides whether a highscore is wanted.
		/// </summary>
		/// <param name="score">the highscore to decide on</param>
		public delegate bool HighscoreFilter(Highscore score);

		/// <summary>
		/// Queried as the gamertag, matches the highscores that have no gamertag.
		/// </summary>
		public const string MATCH_NULL_GAMERTAG = "ACTUALLY_MATCH_ON_NULL";

		/// <summary>
		/// The storage in use
		/// </summary>
		public static Storage Instance;

		/// <summary>
		/// Kept in the order scores were added. QueryHighscores sorts its own copy, so this order
		/// never changes.
		/// </summary>
		List<Highscore> highscores = new List<Highscore>();

		/// <summary>
		/// Event triggered when our high score table changes
		/// </summary>
		public event EventHandler HighscoresChanged;

		/// <summary>
		/// Event triggered when a highscore made here (not one from the net) enters the table
		/// </summary>
		public event HighscoreEventHandler NewHighscoreFound;

		/// <summary>
		/// Make an empty highscore table and make it the Instance.
		/// </summary>
		public Storage() {
			// Each new Storage replaces the Instance. WebNetwork subscribes to whichever Storage
			// is the Instance when sharing starts.
			Instance = this;
		}

		/// <summary>
		/// Add a new highscore 
		/// </summary>
		/// <param name="data">the new highscore</param>
		/// <param name="fromNet">whether this came in from the net (then it isn't announced as new, so it isn't sent back)</param>
		public void AddHighscore(Highscore data, bool fromNet) {
			highscores.Add(data);
			// Scores from the net skip NewHighscoreFound, so WebNetwork does not queue them to be
			// stored again. HighscoresChanged fires either way.
			if (!fromNet && NewHighscoreFound != null) {
				NewHighscoreFound(this, new HighscoreEventArgs(data));
			}
			SendHighscoresChanged();
		}

		/// <summary>
		/// Invoke the HighscoresChanged() event
		/// </summary>
		public void SendHighscoresChanged() {
			if (HighscoresChanged != null) {
				HighscoresChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Query the highscore table by multiple criteria, best score first
		/// </summary>
		/// <returns>array of matching highscores </returns>
		/// <param name="gamertag">gamertag, MATCH_NULL_GAMERTAG for none, or null for any</param>
		/// <param name="gametype">gametype or null for any</param>
		/// <param name="statistic">statistic or null for any</param>
		/// <param name="score">score or null for any</param>
		/// <param name="nMax">maximum number of highscores to return</param>
		public Highscore[] QueryHighscores(string gamertag, string gametype, 
		                                   int? statistic, int? score, int nMax) {
			List<Highscore> found = new List<Highscore>();
			foreach (Highscore h in highscores) {
				// MATCH_NULL_GAMERTAG becomes null here, so rows with no gamertag can be asked
				// for, while a plain null gamertag matches any row.
				if (gamertag != null && h.Gamertag != (gamertag == MATCH_NULL_GAMERTAG ? null : gamertag)) continue;
				if (gametype != null && h.Gametype != gametype) continue;
				if (statistic != null && h.Statistic != statistic.Value) continue;
				if (score != null && h.Score != score.Value) continue;
				found.Add(h);
			}

			// Highest score first. List.Sort is not stable, so equal scores may come back in any
			// order.
			found.Sort((a, b) => b.Score.CompareTo(a.Score));
			// Keeps the best nMax, e.g. 5 matches with nMax 2 return the top two. An nMax of 0
			// returns an empty array.
			if (found.Count > nMax) {
				found.RemoveRange(nMax, found.Count - nMax);
			}
			return found.ToArray();
		}
	}
}
