/*
 * Opens a hotseat game, pauses it with Escape and walks the pause overlay's options by key. After
 * each press it reads the topmost dialog to see which view is showing. Escape from the rules or
 * settings view falls back to the overlay, and Escape from the overlay resumes. Escape then Q
 * quits to the main menu with the pause cleared and no players left.
 */
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    public class PlayPauseTests
    {
        readonly GameHarness h;
        public PlayPauseTests(GameHarness h) { this.h = h; }

        /// <summary>
        /// The last entry of the dialog list is the one on top; null when none is open.
        /// </summary>
        IDialogView TopDialog()
        {
            var dialogs = PlayDriver.Dialogs(h);
            return dialogs.Count == 0 ? null : dialogs[dialogs.Count - 1];
        }

        /// <summary>Esc pauses; from the pause overlay: rules (Enter), settings (S), resume (Esc), quit (Q).</summary>
        [Fact]
        public void PauseOverlayShowsRulesAndSettingsResumesAndQuits()
        {
            PlayDriver.StartGame(h, m => m.Hotseat(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen, s => { });
            PlayDriver.Press(h, Keys.Escape);
            Assert.True(h.OnGameThread(() => h.Game.Data.IsPaused));
            Assert.IsType<PauseOverlayView<HiveGameData>>(TopDialog());

            PlayDriver.Press(h, Keys.Enter);
            Assert.IsType<HiveRulesView>(TopDialog());
            PlayDriver.Press(h, Keys.Escape);
            Assert.IsType<PauseOverlayView<HiveGameData>>(TopDialog());
            PlayDriver.Press(h, Keys.S);
            Assert.IsType<AppSettingsDialog>(TopDialog());
            PlayDriver.Press(h, Keys.Escape);
            Assert.IsType<PauseOverlayView<HiveGameData>>(TopDialog());

            PlayDriver.Press(h, Keys.Escape);
            Assert.False(h.OnGameThread(() => h.Game.Data.IsPaused));
            // The pause flag is checked at once, but the dialog list is only checked for emptiness
            // after two more steps.
            h.Step(2);
            Assert.Empty(PlayDriver.Dialogs(h));

            PlayDriver.Press(h, Keys.Escape);
            PlayDriver.Press(h, Keys.Q);
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.MainMenu, 300));
            Assert.False(h.OnGameThread(() => h.Game.Data.IsPaused));
            Assert.Equal(0, h.OnGameThread(() => h.Game.Data.Players.Count));
        }
    }
}
