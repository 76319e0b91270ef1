using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using AlreVan.BoardGames.Hive;
using AlreVan.GameCommon;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// Starts the real game once, as MotiveUtil.Run does (Steam.ParseCommandLine, then a
    /// Game&lt;HiveGameData, HiveGameSettings, HivePlayerData&gt; around a HiveController), on a thread of its own,
    /// and steps it frame by frame. Every touch of the game goes through OnGameThread.
    /// Needs a display (run the tests under xvfb-run) and ALSOFT_DRIVERS=null without a sound card.
    /// </summary>
    public sealed class GameHarness : IDisposable
    {
        /// <summary>
        /// One thread takes every queued action in turn, so all game work runs on one thread, in
        /// the order it was queued.
        /// </summary>
        readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        readonly Thread _thread;

        // MonoGame runs the work that other threads hand to the game thread (content loaded by the loading
        // screen's thread) from its run loop, which Game.Run() drives and Game.Tick() does not: do it here.
        static readonly MethodInfo RunUIThreadWork = typeof(Microsoft.Xna.Framework.Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

        public Game<HiveGameData, HiveGameSettings, HivePlayerData> Game { get; private set; }
        public HiveController Controller { get; private set; }

        public GameHarness()
        {
            _thread = new Thread(() => { foreach (Action a in _work.GetConsumingEnumerable()) a(); });
            // A background thread does not keep the test process alive if Dispose is never called.
            _thread.IsBackground = true;
            _thread.Start();
            OnGameThread(() =>
            {
                // Relative paths the game opens then resolve against the test output folder.
                Environment.CurrentDirectory = AppContext.BaseDirectory;
                Controller = new HiveController();
                // An empty command line is parsed before the Game is built, as at a real start;
                // OnlineInviteTests resets it the same way after its own arguments.
                Steamworks.Steam.ParseCommandLine(new string[0]);
                Game = new Game<HiveGameData, HiveGameSettings, HivePlayerData>(Controller);
                // MonoGame's RunOneFrame initializes the game before its first tick, so later Tick
                // calls find it set up.
                Game.RunOneFrame();
            });
        }

        /// <summary>
        /// Blocks the caller until the action has run. A call from inside a queued action never
        /// returns, since the only thread that could run it is waiting.
        /// </summary>
        public T OnGameThread<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception("On the game thread: " + error.Message, error);
            return result;
        }

        public void OnGameThread(Action a)
        {
            OnGameThread<object>(() => { a(); return null; });
        }

        void Frame()
        {
            // Queued UI-thread work runs before each tick, so content loaded on other threads is
            // in place for the update and draw.
            RunUIThreadWork.Invoke(null, null);
            Game.Tick();
        }

        /// <summary>Runs the given number of frames (update and draw).</summary>
        public void Step(int frames = 1)
        {
            OnGameThread(() => { for (int i = 0; i < frames; i++) Frame(); });
        }

        /// <summary>Runs frames until the condition holds (checked on the game thread); false when it never did.</summary>
        public bool StepUntil(Func<bool> condition, int maxFrames = 1200)
        {
            return OnGameThread(() =>
            {
                for (int i = 0; i < maxFrames; i++)
                {
                    // The condition is checked before each frame and once after the last. At most
                    // maxFrames frames run; with 0 it is only checked once.
                    if (condition()) return true;
                    Frame();
                }
                return condition();
            });
        }

        /// <summary>Asks for a screen the way screens do (NextScreenIdentifier) and runs frames until it is active.</summary>
        public bool GoTo(ScreenIdentifier id)
        {
            OnGameThread(() => { Game.Data.NextScreenIdentifier = id; });
            // Both must match, so no other screen change is still pending when this returns true.
            return StepUntil(() => Game.CurrentScreenIdentifier == id && Game.Data.NextScreenIdentifier == id);
        }

        public void Dispose()
        {
            // Errors while disposing are dropped so that CompleteAdding always runs and the
            // thread's loop ends.
            try { OnGameThread(() => Game.Dispose()); } catch (Exception) { }
            _work.CompleteAdding();
        }
    }

    /// <summary>
    /// xUnit shares one GameHarness, and so one game, among all classes in the "Game" collection
    /// and does not run them in parallel.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameHarness>
    {
    }
}
