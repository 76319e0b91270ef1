using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Steam.GamerServices;

namespace Highscores2
{
	/// <summary>
	/// This is our basic high-score representation for non-simple games
	/// </summary>
	public class Highscore {
		/// <summary>
		/// constant for the highscore type.
		/// </summary>
		public const string HIGHSCORE_TYPE = "Highscore";

		/// <summary>
		/// the object type, for use in serialization.
		/// </summary>
		public string MyType;

		/// <summary>
		/// The date of this highscore.
		/// </summary>
		public DateTime Date;

		/// <summary>
		/// Who did it.
		/// </summary>
		public string Gamertag;

		/// <summary>
		/// Game type identifier. What game did this belong to. 
		/// </summary>
		public string Gametype;

		/// <summary>
		/// note the note.
		/// </summary>
		public string Note;

		/// <summary>
		/// Create an uninitialized highscore for serialization.
		/// </summary>
		public Highscore()
		{
			// Every constructor chains here, so each instance starts with MyType set to
			// HIGHSCORE_TYPE.
			MyType = HIGHSCORE_TYPE;
		}

		/// <summary>
		/// Create a highscore for a particular player and score.
		/// </summary>
		/// <param name="ix">player index</param>
		/// <param name="score">score</param>
		public Highscore(PlayerIndex ix, int score) 
			: this(SignedInGamer.SignedInGamers[ix] == null ? "Guest" : SignedInGamer.SignedInGamers[ix].Gamertag, score)
		{
		}

		/// <summary>
		/// Create a highscore for a particular player and score.
		/// </summary>
		/// <param name="gamertag">player gamertag</param>
		/// <param name="score">score</param>
		public Highscore(string gamertag, int score) 
			: this(DateTime.Now, gamertag, "", score, 0, "")
		{
		}

		/// <summary>
		/// Create a more detailed high-score.
		/// </summary>
		/// <param name="date">the date this was set</param>
		/// <param name="gamertag">the name of the player</param>
		/// <param name="gametype">the the game type</param>
		/// <param name="score">the score</param>
		/// <param name="statistic">the extra statistic</param>
		/// <param name="note">a note</param>
		public Highscore(DateTime date, string gamertag, string gametype, int score,
		                 double statistic, string note) : this() 
		{
			// The other constructors pass an empty game type and note and a statistic of 0. A
			// PlayerIndex with no signed-in gamer is recorded as "Guest".
			Date = date;
			Gamertag = gamertag;
			Gametype = gametype;
			Score = score;
			Statistic = statistic;
			Note = note;
		}

		/// <summary>
		/// The score we get from this object. You can override this and just make it deterministic.
		/// </summary>
		/// <value>The score.</value>
		public virtual int Score { get; set; }

		/// <summary>
		/// The statistic we get from this object. You can override it. Don't make it
		/// too big if you're also going to override score.
		/// </summary>
		/// <value>The statistic.</value>
		public virtual double Statistic { get; set; }

		/// <summary>
		/// Marshal the specified object.
		/// </summary>
		/// <param name="m">marshalling object</param>
		public virtual void MarshalThrough(Marshal m) 
		{
			m.Marshal("Date", ref Date);
			// A null gamertag is written as "", and "" is read back as null, so null survives the
			// round trip. A real empty tag also comes back as null.
			string tag = Gamertag != null ? Gamertag : "";
			m.Marshal("Gamertag", ref tag);
			Gamertag = tag == "" ? null : tag;
			m.Marshal("Gametype", ref Gametype);
			// Score and Statistic are properties and can't be passed by ref, so they go through
			// locals. Overridden getters and setters run here.
			int sc = Score;
			m.Marshal("Score", ref sc);
			Score = sc;
			double su = Statistic;
			m.Marshal("Statistic", ref su);
			Statistic = su;
			m.Marshal("Note", ref Note);
			m.Marshal("MyType", ref MyType);
		}

	}
}
