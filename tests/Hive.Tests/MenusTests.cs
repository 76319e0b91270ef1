/*
 * Drives the shared game's main menu with key presses and checks what each choice does. Each test
 * starts past the booting screens at the main menu, walks a menu path, and asserts on state read
 * on the game thread. Tests that change a setting, such as the volumes or tournament rules, put
 * the saved value back so later tests sharing the one game start the same way. The helpers at the
 * end hold the navigation: AtRest waits for a screen with input enabled, ChooseOnMainMenu counts
 * rows from the top, and reflection reaches private menu fields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// The main menu's jobs besides playing (settings, rules, stats, credits, extras, online, modifiers, exit),
    /// driven with the keyboard as a player drives them, in the DRM-free mode the game falls back to without Steam.
    /// Keys are held in MonoGame's own keyboard state, which the harness never refreshes from SDL.
    /// </summary>
    [Collection("Game")]
    public class MenusTests
    {
        /// <summary>
        /// One harness, and so one running game, is shared by the whole "Game" collection, so state
        /// left by an earlier test carries over here.
        /// </summary>
        readonly GameHarness h;
        public MenusTests(GameHarness h)
        {
            this.h = h;
            // Past the loading screen and the splashes, then at the main menu wherever an earlier test left the game.
            Assert.True(h.StepUntil(() => !Booting.Contains(h.Game.CurrentScreenIdentifier), 1500));
            // GoTo waits until both the current and the next screen are the main menu, so a screen
            // change left pending by an earlier test does not win.
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        /// <summary>
        /// The screens shown before the main menu can be reached; the constructor allows up to 1500
        /// frames for the game to leave all of them.
        /// </summary>
        static readonly ScreenIdentifier[] Booting =
            { ScreenIdentifier.PreAllocationLoadingScreen, HiveScreenIdentifier.AlreVanSplashScreen, HiveScreenIdentifier.Gen42SplashScreen };

        /// <summary>
        /// Main menu rows counted down from the top row; CREDITS, the largest index, is also the
        /// number of Up presses ChooseOnMainMenu uses to reach the top.
        /// </summary>
        const int PLAY = 0, SETTINGS = 1, RULES = 2, EXTRAS = 3, STATS = 4, CREDITS = 5;

        [Fact]
        public void SettingsChangeVolumesDisplayModeAndFullScreenAndKeepThemInTheStore()
        {
            float music = G(() => Sound.MusicVolume), effects = G(() => Sound.EffectsVolume);
            // Both volumes start at 1 so one Left press has a known result, 0.8; the values read
            // just before are restored at the end.
            h.OnGameThread(() => { Sound.MusicVolume = 1; Sound.EffectsVolume = 1; });
            ChooseOnMainMenu(SETTINGS);
            Assert.IsType<AppSettingsDialog>(TopDialog());

            Press(Keys.Left);                       // Music Volume is hovered first
            Assert.Equal(0.8f, G(() => Sound.MusicVolume));
            // The music now playing follows the new volume at once, not only the stored setting.
            Assert.Equal(0.8f, G(() => h.Game.CurrentScreen.GetBackgroundMusic().Volume));
            Press(Keys.Down);
            Press(Keys.Left);
            Assert.Equal(0.8f, G(() => Sound.EffectsVolume));
            // A new store, separate from the singleton, shows what a later run would read back.
            PersistentKeyValueStore nextRun = G(() => new PersistentKeyValueStore(null));
            Assert.Equal("0.8", G(() => nextRun.Get("MusicVolume")));
            Assert.Equal("0.8", G(() => nextRun.Get("EffectsVolume")));

            Press(Keys.Down);
            HiveDisplayMode first = G(() => h.Game.Data.DisplayMode);
            List<HiveDisplayMode> seen = new List<HiveDisplayMode>();
            // Three Enter presses should cycle the display mode through all three values and back;
            // starting at Classic (index 1) the expected list is order[2] Carbon, order[0]
            // Standard, then Classic.
            for (int i = 0; i < 3; i++)
            {
                Press(Keys.Enter);
                seen.Add(G(() => h.Game.Data.DisplayMode));
            }
            HiveDisplayMode[] order = { HiveDisplayMode.Standard, HiveDisplayMode.Classic, HiveDisplayMode.Carbon };
            int at = System.Array.IndexOf(order, first);
            Assert.Equal(new[] { order[(at + 1) % 3], order[(at + 2) % 3], first }, seen);
            // After the full cycle the stored mode equals the starting one.
            Assert.Equal(first.ToString(), G(() => nextRun.Get("HiveDisplayMode")));

            Press(Keys.Down);
            // The first Enter turns full screen on and the second turns it off, leaving the window
            // as it was found.
            Press(Keys.Enter);
            Assert.True(G(() => h.Game.IsFullscreen));
            Press(Keys.Enter);
            Assert.False(G(() => h.Game.IsFullscreen));

            Press(Keys.Escape);
            Assert.Null(TopDialog());
            h.OnGameThread(() => { Sound.MusicVolume = music; Sound.EffectsVolume = effects; });
        }

        [Fact]
        public void RulesShowTheTabsWithThePillbugLockedBehindTheDrmFreeMessage()
        {
            ChooseOnMainMenu(RULES);
            HiveRulesView rules = Assert.IsType<HiveRulesView>(TopDialog());
            // The rules view has 13 tabs and opens on the first.
            Assert.Equal(13, G(() => rules.ItemCount));
            Assert.Equal(0, G(() => rules.SelectedIndex));
            Assert.False(G(() => Pillbug.IsUnlocked));

            for (int i = 0; i < 8; i++)
                Press(Keys.Down);
            Assert.Equal(8, G(() => rules.SelectedIndex));   // "Pillbug Expansion"
            Press(Keys.Enter);                      // its "Unlock" legend
            // Without Steam, the unlock only raises the DRM-free notice and the Pillbug stays
            // locked.
            Assert.Contains("Running in DRM-Free mode. To see the expansions, please run Steam or visit publisher.example", PlayDriver.Notifications(h));
            Assert.False(G(() => Pillbug.IsUnlocked));

            Press(Keys.Escape);
            Assert.Null(TopDialog());
        }

        [Fact]
        public void StatsShowWhatAGameWroteAfterTheGameAndInTheNextRunWithoutAchievements()
        {
            // Stats are read before the game so the test checks increments, not absolute numbers
            // that earlier runs or tests may have raised.
            long played = G(() => HiveStats.GetStat(HiveStats.STAT_GAMES_PLAYED)), wins = G(() => HiveStats.GetStat(HiveStats.STAT_WINS));
            long draws = G(() => HiveStats.GetStat(HiveStats.STAT_DRAWS)), losses = G(() => HiveStats.GetStat(HiveStats.STAT_LOSSES));
            StartGame(Keys.Left);                   // VS Computer

            h.OnGameThread(() =>
            {
                // Builds an outcome in which every human player won and every other player lost,
                // so no game has to be played out.
                ZeroSumGameOutcome outcome = new ZeroSumGameOutcome();
                for (int i = 0; i < h.Game.Data.Players.Count; i++)
                {
                    IPlayer<HivePlayerData> player = h.Game.Data.Players[i];
                    outcome.RecordResult(player.Data.PlayerArmyType, player.IsHuman ? ZeroSumGameOutcome.Result.Won : ZeroSumGameOutcome.Result.Lost);
                }
                h.Game.Data.GameOutcome = outcome;  // the controller writes the stats at game over
                h.Game.Data.FirePlyAnimationFinished();
            });
            // Five frames let the game-over prompts appear before Y is pressed.
            h.Step(5);
            Press(Keys.Y);                          // game over: View Stats
            // The expected record after one extra win: from 3 wins, 1 draw and 2 losses it reads
            // "4-1-2".
            string record = (wins + 1) + "-" + draws + "-" + losses;
            AssertStatsDialog(record, played + 1);
            Press(Keys.Escape);

            // With the cached stats cleared, the main menu must read them back from where they
            // were written, as a fresh run would.
            h.OnGameThread(() => HiveStats.GetSingleton().StatsByName = null);  // as in a new run
            Press(Keys.Escape);                     // game over: Main Menu, which reloads the stats
            Assert.True(AtRest(ScreenIdentifier.MainMenu));
            ChooseOnMainMenu(STATS);
            // The same record and count after the reload show the stats were kept, not only held
            // in memory.
            AssertStatsDialog(record, played + 1);
            Press(Keys.Escape);
            Assert.Null(TopDialog());
        }

        [Fact]
        public void CreditsShowEveryPageThenReturnToTheMainMenu()
        {
            ChooseOnMainMenu(CREDITS);
            Assert.True(AtRest(HiveScreenIdentifier.Credits));
            HiveCreditsScreen credits = G(() => (HiveCreditsScreen)h.Game.CurrentScreen);
            // There are six pages; each Enter advances SequenceIndex by one, and the Enter on the
            // last page leaves for the main menu.
            for (int page = 0; page < 6; page++)
            {
                Assert.Equal(page, G(() => credits.SequenceIndex));
                Press(Keys.Enter);
            }
            Assert.True(AtRest(ScreenIdentifier.MainMenu));
        }

        [Fact]
        public void ExtrasAndOnlineGiveTheDrmFreeMessage()
        {
            // The expected messages hold only in DRM-free mode, so that mode is checked first.
            Assert.True(G(() => Steamworks.Steam.IsDrmFreeMode));
            ChooseOnMainMenu(EXTRAS);
            Assert.Contains("Running in DRM-Free mode. To see the expansions, please run Steam or visit hexhouse.example", PlayDriver.Notifications(h));

            ChooseOnMainMenu(PLAY);
            // ChooseOnMainMenu(PLAY) leaves Online hovered, so Enter picks it.
            Press(Keys.Enter);                      // Online
            Assert.Contains("Online play runs through Steam and is not available in the DRM-Free version.\n\nPlease run the game with Steam open to play online.", PlayDriver.Notifications(h));
            // Choosing Online shows only the notice; no screen change is requested.
            Assert.Equal(ScreenIdentifier.MainMenu, G(() => h.Game.Data.NextScreenIdentifier));
            Press(Keys.Escape);                     // out of the Play options
            // The test ends only once the main options accept navigation again, so the next test
            // starts on a usable menu.
            Assert.True(h.StepUntil(() => MainOptions().AllowNavigationTo));
        }

        [Fact]
        public void ModifiersKeepTournamentRulesForTheNextGameAndOfferThePillbugUnlock()
        {
            // The stored flag is flipped during the test and written back at the end.
            bool tournament = G(() => PersistentKeyValueStore.GetSingleton().GetBool(HiveGameSettings.SETTING_TOURNAMENTRULES_KEY, false));
            // From Online, two Right presses reach Pass and Play.
            ToGameSettings(Keys.Right, Keys.Right);  // Pass and Play
            // The settings screen starts from the stored value.
            Assert.Equal(tournament, G(() => h.Game.Data.GameSettings.TournamentRules));
            Press(Keys.Down);
            Press(Keys.Down);                       // "Game Modifiers: Active"
            Press(Keys.Enter);
            Assert.True(AtRest(HiveScreenIdentifier.GameModifiersScreen));

            Press(Keys.Enter);                      // Tournament Rules
            Assert.Equal(!tournament, G(() => h.Game.Data.GameSettings.TournamentRules));
            Press(Keys.Down);                       // Pillbug Expansion: not owned, so its unlock option
            Press(Keys.Enter);
            Assert.Contains("Running in DRM-Free mode. To see the expansions, please run Steam or visit vendor.example", PlayDriver.Notifications(h));
            // The unlock only raised the notice, so the Pillbug stays off for this game.
            Assert.False(G(() => h.Game.Data.GameSettings.PillbugEnabled));

            Press(Keys.Escape);
            Assert.True(AtRest(HiveScreenIdentifier.GameSettingsScreen));
            // The flip outlives leaving the modifiers screen.
            Assert.Equal(!tournament, G(() => h.Game.Data.GameSettings.TournamentRules));
            Press(Keys.Space);                      // Start Game
            Assert.True(AtRest(ScreenIdentifier.PlayingMainGame));
            QuitToMainMenu();

            // A second trip to the settings after a started game shows the flip was kept between
            // games.
            ToGameSettings(Keys.Right, Keys.Right);  // the next game
            Assert.Equal(!tournament, G(() => h.Game.Data.GameSettings.TournamentRules));
            // The store holds the flag as "1" for true and "0" for false.
            Assert.Equal(!tournament ? "1" : "0", G(() => new PersistentKeyValueStore(null).Get(HiveGameSettings.SETTING_TOURNAMENTRULES_KEY)));
            Press(Keys.Escape);
            Assert.True(AtRest(ScreenIdentifier.MainMenu));
            // Puts the flag read at the start back into the store.
            h.OnGameThread(() => PersistentKeyValueStore.GetSingleton().Set(HiveGameSettings.SETTING_TOURNAMENTRULES_KEY, tournament));
        }

        [Fact]
        public void InGameThePauseOverlayAndF1OpenTheSettingsAndRulesDialogs()
        {
            StartGame(Keys.Right, Keys.Right);      // Pass and Play
            Press(Keys.Escape);
            Assert.True(G(() => h.Game.Data.IsPaused));
            // S on the pause overlay opens the settings dialog.
            Press(Keys.S);
            Assert.IsType<AppSettingsDialog>(TopDialog());
            Press(Keys.Escape);
            // With the settings closed, Enter on the pause overlay opens the rules.
            Press(Keys.Enter);
            Assert.IsType<HiveRulesView>(TopDialog());
            Press(Keys.Escape);
            Press(Keys.Escape);                     // Resume
            Assert.False(G(() => h.Game.Data.IsPaused));
            Assert.Null(TopDialog());

            // F1 during play both pauses the game and opens the rules.
            Press(Keys.F1);
            Assert.True(G(() => h.Game.Data.IsPaused));
            Assert.IsType<HiveRulesView>(TopDialog());
            Press(Keys.Escape);
            // The game is still paused, so QuitToMainMenu skips its own Escape.
            QuitToMainMenu();
        }

        [Fact]
        public void ExitLeavesAtEscapeAndAtGamepadBackThroughTheQuitConfirmation()
        {
            Assert.True(AtRest(ScreenIdentifier.MainMenu));
            Press(Keys.Back);                       // gamepad Back; its confirmation answers "Exit to Dashboard"
            Assert.Equal(ScreenIdentifier.Exit, G(() => h.Game.Data.NextScreenIdentifier));
            // The next screen is put back to the main menu so the shared game keeps running;
            // TakeExitRequest then clears MonoGame's pending exit.
            h.OnGameThread(() => h.Game.Data.NextScreenIdentifier = ScreenIdentifier.MainMenu);
            Assert.True(TakeExitRequest());

            Press(Keys.Escape);                     // the legend's Exit
            Assert.True(TakeExitRequest());
            Assert.True(AtRest(ScreenIdentifier.MainMenu));
        }

        #region Driving the game

        /// <summary>
        /// These private fields are read by reflection; if a field is renamed, GetField returns
        /// null and the first GetValue on it throws.
        /// </summary>
        static readonly FieldInfo PlayOptionsShown = typeof(HiveMainMenuScreen).GetField("showingPlayOptions", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly FieldInfo MainMenuView = typeof(MainMenuScreen<HiveGameData, HiveGameSettings, HivePlayerData>).GetField("menuView", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly FieldInfo PlayOptions = typeof(HiveMainMenuScreen).GetField("playSubMenu", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Runs one read on the game thread and returns its value; each call is a separate trip to
        /// that thread.
        /// </summary>
        T G<T>(System.Func<T> read) { return h.OnGameThread(read); }

        void Press(Keys key)
        {
            PlayDriver.Press(h, key);
        }

        bool AtRest(ScreenIdentifier id)
        {
            // The wait needs input enabled as well as the screen, so screen transitions are over;
            // three more frames follow whether or not it was reached.
            bool reached = h.StepUntil(() => h.Game.CurrentScreenIdentifier == id && InputHelper.InputEnabled, 1500);
            h.Step(3);
            return reached;
        }

        void ChooseOnMainMenu(int option)
        {
            Assert.True(AtRest(ScreenIdentifier.MainMenu));
            // A game quit back to the main menu can return with the Play options open; Escape
            // closes them first.
            if (G(() => (bool)PlayOptionsShown.GetValue(h.Game.CurrentScreen)))
                Press(Keys.Escape);                 // out of the Play options a game returned to
            Assert.True(h.StepUntil(() => MainOptions().AllowNavigationTo));
            // The cursor is first moved to the top row, then moved down `option` rows from there;
            // for STATS that is four Down presses.
            for (int i = 0; i < CREDITS; i++)
                Press(Keys.Up);
            for (int i = 0; i < option; i++)
                Press(Keys.Down);
            Press(Keys.Enter);
            if (option == PLAY)                     // the Play options slide in with Online hovered
                Assert.True(h.StepUntil(() => ((TextMenuView)PlayOptions.GetValue(h.Game.CurrentScreen)).HoveredIndex == 1));
        }

        /// <summary>From the main menu, the Play option reached with the given keys from Online, to its settings screen.</summary>
        void ToGameSettings(params Keys[] fromOnline)
        {
            ChooseOnMainMenu(PLAY);
            foreach (Keys key in fromOnline)
                Press(key);
            Press(Keys.Enter);
            // The settings screen reached depends on the choice, so this waits for any screen
            // other than the main menu with input back on.
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier != ScreenIdentifier.MainMenu && InputHelper.InputEnabled, 1500));
            h.Step(3);
        }

        void StartGame(params Keys[] fromOnline)
        {
            ToGameSettings(fromOnline);
            Press(Keys.Space);                      // Start Game
            Assert.True(AtRest(ScreenIdentifier.PlayingMainGame));
        }

        void QuitToMainMenu()
        {
            // Escape only when play is running, since Escape on the pause overlay resumes the
            // game.
            if (!G(() => h.Game.Data.IsPaused))
                Press(Keys.Escape);                 // Pause
            Assert.True(G(() => h.Game.Data.IsPaused));
            Press(Keys.Q);                          // the pause overlay's Quit
            Assert.True(AtRest(ScreenIdentifier.MainMenu));
        }

        TextMenuView MainOptions()
        {
            return (TextMenuView)MainMenuView.GetValue(h.Game.CurrentScreen);
        }

        IDialogView TopDialog()
        {
            List<IDialogView> dialogs = PlayDriver.Dialogs(h);
            // The last dialog in the list is taken as the topmost one; the result is null when
            // none is open.
            return dialogs.Count == 0 ? null : dialogs[dialogs.Count - 1];
        }

        void AssertStatsDialog(string record, long gamesPlayed)
        {
            HiveStatsView stats = Assert.IsType<HiveStatsView>(TopDialog());
            // Two frames run before the view's children are read.
            h.Step(2);
            // Maps each StatView's label to its shown value; ToDictionary throws if two views
            // share a label.
            Dictionary<string, string> shown = h.OnGameThread(() => Children(stats).OfType<StatView>().ToDictionary(v => v.Label, v => v.Value));
            Assert.Equal(record, shown["Record (wins-draws-losses)"]);
            Assert.Equal(gamesPlayed.ToString(), shown["Games Played"]);
            // Collects the text of every legend item under all legend views; only Close is
            // expected on this dialog.
            List<string> legend = h.OnGameThread(() => Children(stats).OfType<LegendView>().SelectMany(l => Children(l).OfType<LegendItemView>()).Select(i => i.Entry.Text).ToList());
            Assert.Equal(new[] { "Close" }, legend);
        }

        /// <summary>
        /// Yields the children by index so LINQ can filter them by type.
        /// </summary>
        static IEnumerable<IView> Children(View view)
        {
            for (int i = 0; i < view.Views.Count; i++)
                yield return view.Views[i];
        }

        /// <summary>True when the game asked MonoGame to exit since the last call; the request is then dropped,
        /// so the shared game keeps running.</summary>
        bool TakeExitRequest()
        {
            return h.OnGameThread(() =>
            {
                // Reaches MonoGame's private platform object. A value above zero in its _isExiting
                // counter means an exit was requested; setting it back to 0 cancels that.
                object platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(h.Game);
                FieldInfo exiting = platform.GetType().GetField("_isExiting", BindingFlags.Instance | BindingFlags.NonPublic);
                bool requested = (int)exiting.GetValue(platform) > 0;
                exiting.SetValue(platform, 0);
                return requested;
            });
        }

        #endregion
    }
}
