/*
 * Runs a game against the computer once for each AI difficulty and writes the start time and each
 * reply time to the test output. In each of three rounds the human places with Enter, and the test
 * then waits for the computer to answer. A handler on the computer's TurnModeChanged event records
 * every position one ply could reach at the start of each computer turn. The position after the
 * reply must be among them, and the handler is removed before the next level.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.AI;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace Hive.Tests
{
    [Collection("Game")]
    public class PlayVsComputerTests
    {
        readonly GameHarness h;
        readonly ITestOutputHelper output;
        public PlayVsComputerTests(GameHarness h, ITestOutputHelper output) { this.h = h; this.output = output; }

        /// <summary>
        /// VS Computer at each level: the human places with Enter, Enter; the computer answers each time, on its own,
        /// with a ply the rules allow (its opening plies first, then a searched one).
        /// </summary>
        [Fact]
        public void EachLevelAnswersEveryPlyLegally()
        {
            foreach (HiveSetting_AiDifficulty level in Enum.GetValues(typeof(HiveSetting_AiDifficulty)))
            {
                Stopwatch start = Stopwatch.StartNew();
                PlayDriver.StartGame(h, m => m.SinglePlayer(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen_WithAi, s =>
                {
                    s.AiDifficulty = level;
                    s.Colors = HiveSetting_Colors.P1_IsWhite;
                    s.WhoGoesFirst = HiveSetting_WhoGoesFirst.P1;
                });
                output.WriteLine(level + " start: " + start.ElapsedMilliseconds + " ms");
                IPlayer<HivePlayerData> human = PlayDriver.Player(h, 0);
                IPlayer<HivePlayerData> computer = PlayDriver.Player(h, 1);
                Assert.IsType<HiveComputerPlayerController>(computer.Controller);

                // what the rules allow the computer, seen at the start of each of its turns
                List<HashSet<string>> legal = new List<HashSet<string>>();
                // Only the switch to Active takes a snapshot, so legal gains one set per computer
                // turn, in turn order.
                EventHandler<TurnModeChangedEventArgs> turnStarts = (sender, e) =>
                {
                    if (e.NewTurnMode == TurnMode.Active)
                        legal.Add(PlayDriver.PositionsAfterOnePly(h.Game.Data, computer.Data));
                };
                h.OnGameThread(() => computer.Data.TurnModeChanged += turnStarts);
                for (int round = 0; round < 3; round++)
                {
                    // Waits up to 60 steps for the turn to come back to the human before pressing.
                    Assert.True(h.StepUntil(() => human.Data.IsMyTurn, 60));
                    PlayDriver.Press(h, Keys.Enter);
                    if (h.OnGameThread(() => human.Data.TurnMode == HiveTurnMode.PlacingPiece))
                        PlayDriver.Press(h, Keys.Enter);

                    Stopwatch watch = Stopwatch.StartNew();
                    // Needs both the human's turn and this round's snapshot: legal.Count 1 in
                    // round 0, 2 in round 1, 3 in round 2, within 60 * 90 = 5400 steps.
                    Assert.True(h.StepUntil(() => human.Data.IsMyTurn && legal.Count == round + 1, 60 * 90), level + ": the computer never answered");
                    output.WriteLine(level + " round " + round + ": " + watch.ElapsedMilliseconds + " ms");
                    // The board after the reply must be one of the positions recorded at the start
                    // of that same computer turn.
                    Assert.Contains(PlayDriver.Position(h), legal[round]);
                }
                h.OnGameThread(() => computer.Data.TurnModeChanged -= turnStarts);
            }
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }
    }
}
