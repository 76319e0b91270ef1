using System;
using System.Collections.Generic;
using System.Threading;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam.Net;


namespace Highscores2
{
	/// <summary>
	/// Work run on the worker thread, given the network that runs it.
	/// </summary>
	internal delegate void WebActionFunc(WebNetwork network);

	public delegate void GamerEventHandler (object sender, GamerEventArgs e);

	public delegate void MessageEventHandler(object sender, MessageEventArgs e);

	public delegate void HighscoreEventHandler(object sender, HighscoreEventArgs e);

	public delegate void SessionEstablishedHandler(object sender, SessionEstablishedEventArgs e);

	public enum SessionType {
		None,
		HighscoresOnly,
		GameOnly,
		HighscoresAndGame
	};

	/// <summary>
	/// Our wrapper around the network system.
	/// </summary>
	public class WebNetwork : GameComponent {


		/// <summary>
		/// Static instance of yourself
		/// </summary>
		public static WebNetwork Instance;

		/// <summary>
		/// Your gamertag, if you want non-guest stuff
		/// </summary>
		public string UserName;

		/// <summary>
		/// Backing field for ErrorMessage, changed only through compare-exchange in its accessors.
		/// </summary>
		MessageEventHandler errorMessage;

		/// <summary>
		/// The base HighScore server URL, not language specific and everything.
		/// At the moment, communication with this server will be PLAINTEXT, you
		/// should detach us if you don't like this. NOTE - Does not currently end
		/// with a slash.
		/// </summary>
		public string ServerUrl = "http://scores.example/hs/v1";

		/// <summary>
		/// Attach ourselves to the network.
		/// </summary>
		public static WebNetwork Attach(Game game, string gameId, string gameKey) {
			if (game == null) {
				throw new ArgumentNullException("You must pass a valid game to Network.Attach()");
			}

			// Storage must exist first because SetupEventListeners subscribes to Storage.Instance.
			if (Storage.Instance == null) {
				throw new InvalidOperationException("You must attach Storage before you attach Network!");
			}

			// Every call makes a new WebNetwork and makes it the Instance.
			Instance = new WebNetwork(game);
			return Instance;
		}

		/// <summary>
		/// Whenever something we want to tell people about happens
		/// </summary>
		public event MessageEventHandler ErrorMessage {
			add {
				MessageEventHandler m, n;
				// Retries until no other thread changed the delegate between the read and the
				// exchange, so a concurrent add or remove is never lost.
				do {
					n = errorMessage;
					m = (MessageEventHandler)Delegate.Combine(n, value);
				} while (Interlocked.CompareExchange(ref errorMessage, m, n) != n);
			}
			// Same retry loop as add.
			remove {
				MessageEventHandler m, n;
				do {
					n = errorMessage;
					m = (MessageEventHandler)Delegate.Remove(n, value);
				} while (Interlocked.CompareExchange(ref errorMessage, m, n) != n);
			}
		}

		/// <summary>
		/// How regularly we poll for new highscores, in seconds.
		/// </summary>
		public int PollInterval = 600;

		/// <summary>
		/// Our things to store and poll events,
		/// Plus an event to wake up our worker process.
		/// </summary>
		List<Highscore> toStore = new List<Highscore>();

                /// <summary>
                /// Items are added and removed under lock(queue), because the game thread adds and
                /// the worker removes.
                /// </summary>
                List<WorkItem> queue = new List<WorkItem>();

                protected internal class WorkItem {
			internal WebActionFunc Func;
		}

		/// <summary>
		/// The same instance is queued for every poll request, so the queue can hold it more than
		/// once.
		/// </summary>
		WorkItem toPoll;

		Thread worker;

		AutoResetEvent gate;
		/// <summary>
		/// volatile so the worker sees StopThread's false without taking a lock.
		/// </summary>
		volatile bool running;

		/// <summary>
		/// In Timing ticks, 10,000,000 per second.
		/// </summary>
		long lastPollTicks = 0;
	
		protected WebNetwork(Game game) : base(game) {
			gate = new AutoResetEvent(false);
			toPoll = new WorkItem();
			toPoll.Func = DoPoll;
			// Init restarts the shared Timing clock and drops any earlier AdjustRate or JumpTime.
			Timing.Init();
			lastPollTicks = Timing.NowTicks;
		}



		/// <summary>
		/// Return the session so we can do shit with it. This should absolutely be
		/// avoided, and we should, instead, manual changes down into the raw network
		/// layer. It won't compromise the isolation level much to handle multiple synced
		/// games, because this system only handles one at a time.
		/// </summary>
		/// <returns>our current session</returns>
		public NetworkSession CurrentSession() {
			return null;
		}

		public void RemoveFromGame(Game game) {
			StopEventListeners();
		}

		/// <summary>
		/// Runs on the worker thread each time toPoll is processed.
		/// </summary>
		protected virtual void DoPoll(WebNetwork wn) {
		}

		// Call this method when you start doing something that you want others to
		// know about. Just calling it initiates stuff, returning void and all.
		// We start a "share highscores" process which will run in the background
		// ad naseum until we ask it to die, due to signout or a host switch or 
		// something

		/// <summary>
		/// Start sharing high scores over the net.
		/// </summary>
		public void ShareSomeHighscores() {
			if (UserName == null) {
				throw new InvalidOperationException("You must specify a UserName before sharing highscores!");
			}

			// Only one worker at a time. StopSharing clears worker, so sharing can be started
			// again.
			if (worker != null) {
				throw new InvalidOperationException("Can't ShareSomeHighscores() when already sharing!");
			}

			// So far, I don't change hosts ever. So I'll just set up the listeners once.
			SetupEventListeners();

			// running is set before Start; otherwise the worker's loop would see false and exit at
			// once.
			worker = new Thread(WorkerFunc);
			running = true;
			worker.Start();

			// Polls right away instead of waiting a full PollInterval.
			AddWorkItem(toPoll);
		}

		void SetupEventListeners() {
			if (Storage.Instance == null) 
				throw new InvalidOperationException("Must have a Storage.Instance to share highscores.");

			// So far, I don't change hosts ever. So I'll just set up 
			// the listeners once.
			Storage.Instance.NewHighscoreFound += Instance_NewHighscoreFound;

		}

		void Instance_NewHighscoreFound (object Sender, HighscoreEventArgs e)
		{
			// Queue the score for storing, then wake the worker with a poll.
			lock (toStore) {
				toStore.Add(e.Score);
			}
			AddWorkItem(toPoll);
		}

		void StopEventListeners () {
			// Throws NullReferenceException if Storage.Instance is null by now.
			Storage.Instance.NewHighscoreFound -= Instance_NewHighscoreFound;
                }

		/// <summary>
		/// Stop sharing high scores.
		/// </summary>
		public void StopSharing() {
			// Listeners go first, so no new score queues work after StopThread has cleared the
			// queue.
			StopEventListeners();
			StopThread();
		}

		/// <summary>
		/// Update this network game.
		/// </summary>
		/// <param name="gameTime">current frame data.</param>
		public override void Update(GameTime gameTime) {

			long now = Timing.NowTicks;

			// PollInterval is in seconds, so 600 means 6,000,000,000 ticks. This also runs when
			// not sharing; those polls wait in the queue until a worker starts.
			if (now >= lastPollTicks + 10000000L * PollInterval)
		{
				lastPollTicks = now;
				AddWorkItem(toPoll);
			}

			base.Update(gameTime);
		}

		/// <summary>
		/// Dispose the network object.
		/// </summary>
		/// <param name="disposing"> whether you are disposing, or finalizing (?)</param>
		protected override void Dispose(bool disposing) {
			// Stops and joins the worker before the base dispose.
			StopThread();
			base.Dispose(disposing);
		}

		protected void StopThread () {
			// Nothing to do when sharing never started or already stopped.
			if (worker == null) return;

                        // running is cleared before Set, so the woken worker leaves its loop. Join
                        // then waits for any item in progress to finish.
                        running = false;
                        gate.Set();
                        worker.Join();
			worker = null;
			// Unprocessed items are dropped. A later ShareSomeHighscores queues a fresh poll.
			queue.Clear();
		}


		/// <summary>
		/// Add a work item to the Queue, and let the worker
		/// thread know something new is happening
		/// </summary>
		protected void AddWorkItem(WorkItem wi) {
			// AutoResetEvent keeps one signal, so several adds before the worker wakes still wake
			// it once. The inner loop then drains them all.
			lock (queue) {
				queue.Add(wi);
			}
                        gate.Set();
		}

		/// <summary>
		/// This is the code that actually does the work
		/// </summary>
		protected void WorkerFunc() {
                        while (running) {
                                // Woken by AddWorkItem or StopThread.
                                gate.WaitOne();
				// Drains everything queued before waiting again, and stops early once running is
				// cleared.
				while (running && queue.Count > 0) {
					WorkItem first = null;
					lock (queue) {
					    first = queue[0];
						queue.RemoveAt(0);
					}

					if (first != null) {
						Process(first);
					}
				}
                        }
		}

		/// <summary>
		/// Do some basic operation as requested by the UI engine
		/// </summary>
		protected virtual void Process(WorkItem item) {
			// Runs on the worker thread, not the game thread.
			item.Func(this);
		}

	}

}
