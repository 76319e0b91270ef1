/*
 * Tests the in-game hot keys one after another in a single pass-and-play game: display mode,
 * rules, full screen, FXAA and the Konami code. Each setting that is toggled is toggled back, so
 * the shared game keeps its state. InsectPlacings reads the board view's private piece map through
 * reflection, so that the barrel roll can be seen as a change in an insect's world transform.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    public class PlayHotKeysTests
    {
        readonly GameHarness h;
        public PlayHotKeysTests(GameHarness h) { this.h = h; }

        /// <summary>Where the insects on the board view are and how they are turned. Call on the game thread.</summary>
        List<Matrix> InsectPlacings()
        {
            List<Matrix> placings = new List<Matrix>();
            var views = ((HiveGameScreen)h.Game.CurrentScreen).ContentLayer.Views;
            for (int i = 0; i < views.Count; i++)
            {
                if (!(views[i] is HiveBoardView))
                    continue;
                // Reflection on the private field _pieceMap: if that field is renamed, GetField
                // returns null and this line throws.
                IDictionary pieces = (IDictionary)typeof(HiveBoardView).GetField("_pieceMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(views[i]);
                foreach (object parts in pieces.Values)
                {
                    Visual3D insect = (Visual3D)parts.GetType().GetProperty("Insect").GetValue(parts);
                    // In XNA's row-vector order this turns the insect first and then moves it to
                    // its position.
                    placings.Add(Matrix.CreateFromQuaternion(insect.Rotation) * Matrix.CreateTranslation(insect.Position));
                }
            }
            return placings;
        }

        [Fact]
        public void HotKeysInAGame()
        {
            PlayDriver.StartGame(h, m => m.Hotseat(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen, s => { });
            PlayDriver.Press(h, Keys.Enter);

            // F2: the next display mode (Standard, Classic, Carbon, round again)
            HiveDisplayMode mode = h.OnGameThread(() => h.Game.Data.DisplayMode);
            PlayDriver.Press(h, Keys.F2);
            // F2 steps through three modes and wraps, so mode 2 goes to (2+1)%3 = 0.
            Assert.Equal((HiveDisplayMode)(((int)mode + 1) % 3), h.OnGameThread(() => h.Game.Data.DisplayMode));

            // F1: the rules, over the pause overlay
            PlayDriver.Press(h, Keys.F1);
            Assert.True(h.OnGameThread(() => h.Game.Data.IsPaused));
            // The rules view must be the last, topmost dialog. The first Escape below closes it
            // and the second closes the pause overlay.
            Assert.IsType<HiveRulesView>(PlayDriver.Dialogs(h)[PlayDriver.Dialogs(h).Count - 1]);
            PlayDriver.Press(h, Keys.Escape);
            PlayDriver.Press(h, Keys.Escape);
            Assert.False(h.OnGameThread(() => h.Game.Data.IsPaused));

            // F11: full screen and back; F: FXAA off and on
            bool fullScreen = h.OnGameThread(() => h.Game.IsFullscreen);
            PlayDriver.Press(h, Keys.F11);
            Assert.NotEqual(fullScreen, h.OnGameThread(() => h.Game.IsFullscreen));
            PlayDriver.Press(h, Keys.F11);
            Assert.Equal(fullScreen, h.OnGameThread(() => h.Game.IsFullscreen));
            bool fxaa = h.OnGameThread(() => GameBase.UseFXAA);
            PlayDriver.Press(h, Keys.F);
            Assert.NotEqual(fxaa, h.OnGameThread(() => GameBase.UseFXAA));
            // Pressed a second time so that FXAA is back as it was for the next tests.
            PlayDriver.Press(h, Keys.F);

            // the Konami code: a barrel roll of the insects
            List<Matrix> before = h.OnGameThread(() => InsectPlacings());
            Assert.NotEmpty(before);
            foreach (Keys key in new[] { Keys.Up, Keys.Up, Keys.Down, Keys.Down, Keys.Left, Keys.Right, Keys.Left, Keys.Right, Keys.B })
                PlayDriver.Press(h, key);
            // A is held down while stepping, and only the first insect's placing is compared,
            // within 10 steps.
            PlayDriver.Down(h, Keys.A);
            Assert.True(h.StepUntil(() => !InsectPlacings()[0].Equals(before[0]), 10), "no insect rolled");
            PlayDriver.Up(h, Keys.A);
            Assert.Contains("DO A BARREL ROLL!", PlayDriver.Notifications(h));

            // Back to the main menu for the next test on the shared harness.
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }
    }
}
