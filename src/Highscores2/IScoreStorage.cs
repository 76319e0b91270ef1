using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Steam.Net;

namespace Highscores2
{
	/// <summary>
	/// Simple interface for working with bright-er values.
	/// Eventually valued used to dimension ourselves will be persisted through
	/// this too.
	/// </summary>
	public interface Marshal {
		/// <summary>
		/// Marshal the specified tagged date directly into a DateTime.
		/// </summary>
		/// <param name="name">a tag for this date</param>
		/// <param name="date">a date we're passing in and out</param>
		void Marshal(string name, ref DateTime date);

		/// <summary>
		/// Marshal a string. Note that "" and null are equivalent.
		/// </summary>
		/// <param name="name">a tag for this text</param>
		/// <param name="txt">a string </param>
		void Marshal(string name, ref string txt);

		/// <summary>
		/// Marshal the specified named integer value
		/// </summary>
		/// <param name="name">a tag for this value</param>
		/// <param name="val">the value in this slot</param>
		void Marshal(string name, ref int val);

		/// <summary>
		/// Marshal the specified named double value. Like the other overloads, the value is passed
		/// by ref so one call can carry it in or out.
		/// </summary>
		void Marshal(string name, ref double val);

	}

	/// <summary>
	/// This is the interface to the higher level high score management facilities.
	/// </summary>
	public interface IScoreStorage	: IDisposable {

		/// <summary>
		/// Add one type of game. This will invalidate current storage file and
		/// you should always add
		/// games before doing much of anything in terms of loading or persisting.
		/// </summary>
		/// <param name="type">game match type.</param>
		void AddGameType(string type);


		/// <summary>
		/// Set the IsolatedStorageFile device. (Not much of an abstraction by this stage.)
		/// </summary>
		/// <param name="dev">storage device (could also be semi-mythical or out in the net someplace.)</param>
		void SetDevice(IsolatedStorageFile dev);

		/// <summary>
		/// Check whether we're correctly set up with our device yet, and return true if so.
		/// </summary>
		/// <returns>whether we've got a device</returns>
		bool PollDeviceContainer();

		/// <summary>
		/// Fetch the IsolatedStorageFile device. 
		/// </summary>
		/// <returns>the current IsolatedStorageFile or potentially an in-memory fake</returns>
		IsolatedStorageFile GetStorageDevice();

		/// <summary>
		/// The game types we know about.
		/// </summary>
		/// <value>The game types.</value>
		string[] Gametypes { get; }

		/// <summary>
		/// Attach to the Gamerservices component of our game, if we care
		/// </summary>
		/// <value>The gamer services.</value>
		GamerServicesComponent GamerServices { get; set; }

		/// <summary>
		/// Whether asynchronous stuff is in process currently.
		/// </summary>
		/// <value><c>true</c> if this instance is working; otherwise, <c>false</c>.</value>
		bool IsWorking { get; }

		/// <summary>
		/// Launch an asynchronous load operation. 
		/// </summary>
		void StartLoading();

		/// <summary>
		/// Launch an asynchronous save operation
		/// </summary>
		void StartSaving();

		/// <summary>
		/// Whether we currently have loaded data
		/// </summary>
		/// <value><c>true</c> if this instance has loaded; otherwise, <c>false</c>.</value>
		bool HasLoaded { get; }

		/// <summary>
		/// Add a new highscore 
		/// </summary>
		/// <param name="data">the new highscore</param>
		/// <param name="fromNet">whether this came in from the net</param>
		void AddHighscore(Highscore data, bool fromNet);

		/// <summary>
		/// Weed out old highscores to save space on disk
		/// </summary>
		/// <param name="toKeep">highscore filter that identifies highscores to keep</param>
		void KeepSomeHighscores(Storage.HighscoreFilter toKeep);

		/// <summary>
		/// Clear data currently loaded from disk
		/// </summary>
		void ClearLoaded();

		/// <summary>
		/// Invoke the HighscoresChanged() event
		/// </summary>
		void SendHighscoresChanged();

		/// <summary>
		/// Autosave if it's been a while since we last did so
		/// </summary>
		void MaybeAutosave();

		/// <summary>
		/// Query the highscore table by multiple criteria
		/// </summary>
		/// <returns>array of matching highscores </returns>
		/// <param name="gamertag">gamertag or null for any</param>
		/// <param name="gametype">gametype or null for any</param>
		/// <param name="statistic">statistic or null for any</param>
		/// <param name="score">score or null for any</param>
		/// <param name="nMax">maximum number of highscores to return</param>
		Highscore[] QueryHighscores(string gamertag, string gametype, 
		                            int? statistic, int? score, int nMax);

		/// <summary>
		/// Query the highscore table based on a highscore filter
		/// </summary>
		/// <param name="filter">highscore filter the highscore must match</param>
		IEnumerable<Highscore> QueryHighscores(Storage.HighscoreFilter filter);

		/// <summary>
		/// Event triggered when our high score table changes (due to addition or load)
		/// </summary>
		event EventHandler HighscoresChanged;

		/// <summary>
		/// Event triggered when there's a new high score inside the table
		/// </summary>
		event HighscoreEventHandler NewHighscoreFound;

		/// <summary>
		/// Event triggered when load is complete
		/// </summary>
		event EventHandler LoadComplete;

		/// <summary>
		/// Event triggered when a save is complete
		/// </summary>
		event EventHandler SaveComplete;

	}
}
