using System;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam.Net;

using Highscores2;

namespace Highscores2
{
	/// <summary>
	/// Simple statistic to save to disk. 
	/// </summary>
	/// <version name="gdversion" version="0.2"/>
	public class ZeroSumScore : Highscore{

		/// <summary>
		/// The type of this object
		/// </summary>
		public const string ZEROSUMSCORE_TYPE = "ZeroSumScore";

		/// Create an uninitialized statistics row, for use when replacing the
		/// content from an XmlSerializer
		public ZeroSumScore() : base() {
			// Every constructor sets this type tag, so each row carries ZEROSUMSCORE_TYPE.
			MyType = ZEROSUMSCORE_TYPE;
		}

		/// <summary>
		/// Simple constructor specific to this game.
		/// </summary>
		/// <param name="ix">player index</param>
		/// <param name="score">score</param>
		public ZeroSumScore(PlayerIndex ix, int score) : base(ix, score) {
			MyType = ZEROSUMSCORE_TYPE;
		}

		/// <summary>
		/// Simple constructor specific to this game.
		/// </summary>
		/// <param name="gamerTag">gamer tag</param>
		/// <param name="score">score</param>
		public ZeroSumScore(string gamerTag, int score) : base(gamerTag, score) {
			MyType = ZEROSUMSCORE_TYPE;
		}

		/// <summary>
		/// The full constructor for our native storage requirements.
		/// </summary>
		/// <param name="date">the date this was recorded</param>
		/// <param name="score">score</param>
		/// <param name="statistic">statistic</param>
		/// <param name="gameType">type of game</param>
		/// <param name="gamerTag">gamertag</param>
		/// <param name="note">an associated note, or null</param> 
		public ZeroSumScore(DateTime date, string gamerTag, string gameType, int score,
						int statistic, string note) 
			: base(date, gamerTag, gameType, score, statistic, note)
		{
			MyType = ZEROSUMSCORE_TYPE;
		}

		/// <summary>
		/// The full constructor for our native storage requirements. Statistics are zero, you'll need
		/// to record some.
		/// </summary>
		/// <param name="date">the date this was recorded</param>
		/// <param name="gameType">type of game</param>
		/// <param name="gamerTag">gamertag</param>
		/// <param name="note">an associated note, or null</param> 
		public ZeroSumScore(DateTime date, string gamerTag, 
		                string gameType, string note)
			: base(date, gamerTag, gameType, 0, 0, note)
		{
			MyType = ZEROSUMSCORE_TYPE;
			// Statistic is already 0 from the base call. This keeps Wins, Draws and Losses at zero
			// before RecordOutcome adds to them.
			Statistic = 0;
		}
		
		/// <summary>
		/// Create a new ZeroSumScore with an explicit serialized statistic
		/// </summary>
		/// <param name="date">the date this was recorded</param>
		/// <param name="gamerTag">gamertag</param>
		/// <param name="gameType">gametype</param>
		/// <param name="statistic">the statistic</param>
		/// <param name="note">an associated note, or null</param> 
		public ZeroSumScore(DateTime date, string gamerTag,
		                 string gameType, double statistic, string note)
			: base(date, gamerTag, gameType, 0, statistic, note)
		{
			MyType = ZEROSUMSCORE_TYPE;
		}

		/// <summary>
		/// Create a new ZeroSumScore base on some other high score
		/// </summary>
		/// <param name="copyMe">existing high score to copy score from</param>
		public ZeroSumScore(Highscore copyMe) : this(copyMe.Date, copyMe.Gamertag, copyMe.Gametype, copyMe.Statistic, copyMe.Note) {
		}



		/// <summary>
		/// Create one with the statistics copied into us. If outcome type is none, use empty statistic.
		/// </summary>
		/// <param name="date">date the outcome occurred.</param>
		/// <param name="gamerTag">gamer tag</param>
		/// <param name="gameType">type of game</param>
		/// <param name="outcomeType">outcome type.</param>
		/// <param name="note">a note or null</param> 
		public ZeroSumScore(DateTime date, string gamerTag, 
			string gameType, ZeroSumOutcome outcomeType,
			string note) 
			: this(date, gamerTag,gameType, note)
		{
				// Adds the one outcome to the zeroed statistic, e.g. Win gives Statistic
				// 1,000,000,000,000.
				RecordOutcome(date, outcomeType);
		}
				
		/// <summary>
		/// Enum for types of results
		/// </summary>



		public enum ZeroSumOutcome { 
  
			/// <summary>
			/// You won the game
			/// </summary>
			Win,
			
			/// <summary>
			/// You and your opponents all tied
			/// </summary>
			Draw,
			
			/// <summary>
			/// You lost the game
			/// </summary>
			Loss
		};


		/// masks
		private const double WIN_MASK = 1000000000000;
		/// <summary>
		/// Statistic packs three counts into one double as wins×10^12 + draws×10^6 + losses. E.g. 3
		/// wins, 2 draws and 1 loss is 3,000,002,000,001. Draws and losses must stay below
		/// 1,000,000 or they spill into the next count. A double holds whole numbers exactly only
		/// up to 2^53 (about 9.0×10^15), so wins stay exact only up to about 9007.
		/// </summary>
		private const double DRAW_MASK = 1000000;
		private const double LOSS_MASK = 1;
		/// <summary>
		/// Every ladder starts from 1500.
		/// </summary>
		private const int LADDER_BASE_SCORE = 1500;



		/// <summary>
		/// The ordering "score" for our ladders - not a perfect chess ladder
		/// </summary>
		/// <value>The ladder score</value>
		public override int Score {
			get
			{
				// A win counts +2, a draw +1 and a loss −1. E.g. 3 wins, 2 draws and 1 loss give
				// 1500 + 6 + 2 − 1 = 1507.
				return LADDER_BASE_SCORE + 2 * Wins + Draws -  Losses;
			}

			// Assigned values are dropped; Score always comes from the counts.
			set {} // <- MUST have this for the ScoreTable to Xml serialize, BUT we can't set it, no
			  // having not have this setter means the score property is undefined by the serializer.
		}


		/// <summary>
		/// The number of wins.
		/// </summary>
		/// <value>The wins.</value>
		public int Wins {
			get {
				// The truncating cast drops the draws and losses, which sit below WIN_MASK.
				return (int)(Statistic / WIN_MASK);
			}
			set{ 
				// Replaces only the wins part: subtract the old count and add the new one, so
				// draws and losses are untouched.
				Statistic = Statistic - Wins * WIN_MASK + value * WIN_MASK;
			}
		}

		/// <summary>
		/// Gets or sets the draws.
		/// </summary>
		/// <value>The draws.</value>
		public int Draws {
			get {
				double wins = Wins * WIN_MASK;
				// Removes the wins part before dividing, so only draws remain above LOSS_MASK.
				return (int)((Statistic - wins) / DRAW_MASK);
			}
			set { 
				Statistic = Statistic - Draws * DRAW_MASK + value * DRAW_MASK;
			}
		}

		/// <summary>
		/// The number of losses.
		/// </summary>
		/// <value>The losses.</value>
		public int Losses {
			get {
				double wins = Wins * WIN_MASK;
				double draws = Draws * DRAW_MASK;
				return (int)((Statistic - wins - draws) / LOSS_MASK);
			}
			set{ 
				Statistic = Statistic - Losses * LOSS_MASK + value * LOSS_MASK;
			}
		}

		/// <summary>
		/// update the statistics with a packed outcome.
		/// </summary>
		/// <param name="date">date the outcome occurred.</param>
		/// <param name="outcomeType">outcome type.</param>
		public void RecordOutcome(DateTime date, ZeroSumOutcome outcomeType) {
			RecordOutcome(date, outcomeType, null);
		}

                /// <summary>
                /// update the statistics with a packed outcome and a note.
                /// </summary>
                /// <param name="date">date the outcome occurred.</param>
                /// <param name="outcomeType">outcome type.</param>
                /// <param name="note">note to add to the stat (or null for none)</param>
                public void RecordOutcome(DateTime date, ZeroSumOutcome outcomeType, string note) {
			// The outcome's date overwrites the row's date.
			Date = date;
			switch ( outcomeType) {
			case ZeroSumOutcome.Win:
				Wins ++;
				break;
			case ZeroSumOutcome.Draw:
				Draws++;
				break;
			case ZeroSumOutcome.Loss:
				Losses ++;
				break;
			}
                        // A null note keeps the existing note.
                        if (note != null) {
				Note = note;
			}
		}

		
		/// <summary>
		/// Simple helper to record a streamlined high score. 
		/// </summary>
		/// <param name="date">date</param>
		/// <param name="gamerTag">gamer tag</param>
		/// <param name="gameType">type of game</param>
		/// <param name="outcomeType">outcome type</param>
		/// <param name="note">a note</param> 
		/// <param name="isFromNetwork">whether this is from the net or something we generated.</param>
		public static void RecordScore(DateTime date, string gamerTag,
			string gameType, ZeroSumOutcome outcomeType, string note, bool isFromNetwork){

			ZeroSumScore score ;
			// Takes the best-scoring row for this gamertag and game type. A null gamertag is sent
			// as the MATCH_NULL_GAMERTAG text, so it finds rows with no gamertag.
			Highscore[] stored = Storage.Instance.QueryHighscores(gamerTag == null ? "ACTUALLY_MATCH_ON_NULL" : gamerTag,
			                                                      gameType, null, null, 1);
			if (stored.Length > 0) {
				try {
					// A stored row of another Highscore type cannot be cast. It is copied into a
					// new ZeroSumScore and added as a separate row, and the old row stays in the
					// table.
					score = (ZeroSumScore)stored[0];
				}
				catch (InvalidCastException) {
					score = new ZeroSumScore(stored[0]);
					// Existing rows are stamped with DateTime.Now; the date argument is used only
					// for a brand-new row.
					score.RecordOutcome(DateTime.Now, outcomeType);
					// Here the note is set even when null, unlike RecordOutcome, which keeps the
					// old note.
					score.Note = note;
					Storage.Instance.AddHighscore(score, isFromNetwork);
					return;
				}
				score.RecordOutcome(DateTime.Now, outcomeType);
				score.Note = note;
				// The row changed in place, so only HighscoresChanged fires. NewHighscoreFound
				// does not fire, whatever isFromNetwork is.
				Storage.Instance.SendHighscoresChanged();
			}
			else {
				score = new ZeroSumScore(date, gamerTag, gameType, outcomeType, note);
				Storage.Instance.AddHighscore(score, isFromNetwork);
			}
		}
	}
}
