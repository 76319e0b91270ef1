/*
 * End-to-end tests of how a Hive game ends, run on the one game driven by the shared GameHarness.
 * Each test lays out a board through PlayDriver.PlayOnSetBoard and plays the single move given
 * after the layout. It then checks the outcome and the game-over view, and what that view's keys
 * lead to. Game state is only read inside h.OnGameThread. The first test also reads a persisted
 * stat before and after, so that it can tell a finished game was counted.
 */
using System;
using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so the game inside the injected
    /// GameHarness is never driven by two tests at once.
    /// </summary>
    [Collection("Game")]
    public class PlayGameEndTests
    {
        readonly GameHarness h;
        public PlayGameEndTests(GameHarness h) { this.h = h; }

        static BoardCoord2D C(int x, int y) { return BoardCoord2D.Get(x, y); }

        /// <summary>
        /// Returns the first GameOverView in the foreground layer, or null if there is none. The
        /// cast assumes the current screen is a HiveGameScreen.
        /// </summary>
        GameOverView<HiveGameData> GameOverView()
        {
            return h.OnGameThread(() =>
            {
                var views = ((HiveGameScreen)h.Game.CurrentScreen).ForegroundLayer.Views;
                for (int i = 0; i < views.Count; i++)
                    if (views[i] is GameOverView<HiveGameData>)
                        return (GameOverView<HiveGameData>)views[i];
                return null;
            });
        }

        long StoredStat(string name)
        {
            string value = h.OnGameThread(() => PersistentKeyValueStore.GetSingleton().Get(name));
            // A missing or empty value counts as 0. Otherwise the text is parsed as a float in the
            // invariant culture and truncated, so "12.5" gives 12.
            return string.IsNullOrEmpty(value) ? 0 : (long)float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void SurroundingTheQueenWinsShowsTheGameOverViewWritesStatsAndPlayAgainStartsAfresh()
        {
            // Read before the game is played, so that the check after the game shows this finished
            // game added to the count.
            long gamesPlayed = StoredStat(HiveStats.STAT_GAMES_PLAYED);
            // The grasshopper's square and the square it goes to follow the layout. The checks
            // below require that this move ends the game with White winning.
            PlayDriver.PlayOnSetBoard(h, b =>
            {
                var W = HivePlayerArmyType.White; var B = HivePlayerArmyType.Black;
                b[C(0, 0)] = Tuple.Create(B, HiveGamePieceType.Queen);
                b[C(-1, -1)] = Tuple.Create(W, HiveGamePieceType.Ant);
                b[C(0, -2)] = Tuple.Create(W, HiveGamePieceType.Spider);
                b[C(0, -1)] = Tuple.Create(B, HiveGamePieceType.Ant);
                b[C(0, 1)] = Tuple.Create(B, HiveGamePieceType.Spider);
                b[C(-1, 1)] = Tuple.Create(W, HiveGamePieceType.Beetle);
                b[C(-1, -3)] = Tuple.Create(W, HiveGamePieceType.Queen);
                b[C(0, -4)] = Tuple.Create(W, HiveGamePieceType.Grasshopper);
            }, C(0, -4), C(0, 2));

            Assert.True(h.OnGameThread(() => h.Game.Data.IsGameOver));
            var outcome = (ZeroSumGameOutcome)h.OnGameThread(() => h.Game.Data.GameOutcome);
            // Results are kept per army, so both sides are checked: White Won, Black Lost.
            Assert.Equal(ZeroSumGameOutcome.Result.Won, outcome.ResultsByArmy[HivePlayerArmyType.White]);
            Assert.Equal(ZeroSumGameOutcome.Result.Lost, outcome.ResultsByArmy[HivePlayerArmyType.Black]);
            Assert.True(StoredStat(HiveStats.STAT_GAMES_PLAYED) > gamesPlayed);

            GameOverView<HiveGameData> view = GameOverView();
            // The view may take some frames to show, so the harness steps until it is visible,
            // giving up after a limit of 300.
            Assert.True(h.StepUntil(() => view.IsVisible, 300));
            PlayDriver.Press(h, Keys.Y);
            // Y opens the stats dialog over the game-over view, and Escape closes it again without
            // leaving that view.
            Assert.Contains(PlayDriver.Dialogs(h), d => d is HiveStatsView);
            PlayDriver.Press(h, Keys.Escape);
            Assert.Empty(PlayDriver.Dialogs(h));

            // Play Again: a new game with the same settings, White (player 1) first again
            PlayDriver.Press(h, Keys.Enter);
            // After Enter (Play Again), the board is empty, the view is hidden and the game screen
            // is current.
            Assert.False(h.OnGameThread(() => h.Game.Data.IsGameOver));
            Assert.Equal(0, h.OnGameThread(() => h.Game.Data.Board.NumPieces));
            Assert.False(h.OnGameThread(() => view.IsVisible));
            Assert.Equal(ScreenIdentifier.PlayingMainGame, h.OnGameThread(() => h.Game.CurrentScreenIdentifier));
            IPlayer<HivePlayerData> white = PlayDriver.Player(h, 0);
            Assert.Equal(HiveTurnMode.ChoosingPieceToPlace, white.Data.TurnMode);
            // White chose a piece at the start, so Enter places it; on the empty board one White
            // piece results.
            PlayDriver.Press(h, Keys.Enter);
            Assert.Equal(1, PlayDriver.PiecesOf(h, HivePlayerArmyType.White));

            // Back to the main menu, so that the next test on the shared harness starts from
            // there.
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        [Fact]
        public void SurroundingBothQueensIsADrawAndMainMenuLeavesTheGame()
        {
            // The move from (-1,-5) to (-1,-1) must close in both queens at once, which the checks
            // below expect to be a draw for each army.
            PlayDriver.PlayOnSetBoard(h, b =>
            {
                var W = HivePlayerArmyType.White; var B = HivePlayerArmyType.Black;
                b[C(0, 0)] = Tuple.Create(B, HiveGamePieceType.Queen);
                b[C(0, -2)] = Tuple.Create(W, HiveGamePieceType.Queen);
                b[C(0, -4)] = Tuple.Create(W, HiveGamePieceType.Ant);
                b[C(0, -3)] = Tuple.Create(W, HiveGamePieceType.Ant);
                b[C(-1, -3)] = Tuple.Create(W, HiveGamePieceType.Spider);
                b[C(0, -1)] = Tuple.Create(B, HiveGamePieceType.Ant);
                b[C(0, 1)] = Tuple.Create(B, HiveGamePieceType.Ant);
                b[C(0, 2)] = Tuple.Create(B, HiveGamePieceType.Spider);
                b[C(-1, 1)] = Tuple.Create(B, HiveGamePieceType.Beetle);
                b[C(-1, -5)] = Tuple.Create(W, HiveGamePieceType.Grasshopper);
            }, C(-1, -5), C(-1, -1));

            var outcome = (ZeroSumGameOutcome)h.OnGameThread(() => h.Game.Data.GameOutcome);
            Assert.NotNull(outcome);
            Assert.Equal(ZeroSumGameOutcome.Result.Draw, outcome.ResultsByArmy[HivePlayerArmyType.White]);
            Assert.Equal(ZeroSumGameOutcome.Result.Draw, outcome.ResultsByArmy[HivePlayerArmyType.Black]);

            GameOverView<HiveGameData> view = GameOverView();
            Assert.True(h.StepUntil(() => view.IsVisible, 300));
            PlayDriver.Press(h, Keys.Escape);
            // Escape on the game-over view goes to the main menu and clears the players. It must
            // not also pause the game.
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.MainMenu, 300));
            Assert.Equal(0, h.OnGameThread(() => h.Game.Data.Players.Count));
            Assert.False(h.OnGameThread(() => h.Game.Data.IsPaused)); // Escape is not also the game screen's Pause
        }
    }
}
