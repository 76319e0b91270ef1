/*
 * Signed-in test that the game's stats are read from Steam and that a win against the computer
 * writes them back. It sets the wins stat in Steam to 4, has the game ask again, and waits for
 * HiveStats to show it. It then records the games-played counts and plays a short game that White
 * wins. Wins, games played and global games played must each grow by one. Finally View Stats on
 * the game-over view must show the record, and its achievements option must give the overlay-off
 * notification.
 */
using System.Collections.Generic;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Xunit;
using static AlreVan.BoardGames.BoardGameCommon.HexDirection;

namespace Hive.Tests
{
    [Collection("Game")]
    [Trait("Steam", "SignedIn")]
    public class OnlineStatsTests
    {
        readonly GameHarness h;
        public OnlineStatsTests(GameHarness h) { this.h = h; }

        [SignedInFact]
        public void StatsComeFromSteamAndAGameWonAgainstTheComputerWritesThemThere()
        {
            h.MainMenu();
            // The game asked Steam for the user's and the global stats when it started; their answers filled HiveStats.
            Assert.NotNull(h.OnGameThread(() => HiveStats.GetSingleton().StatsByName));
            // What Steam holds is what the game reads when it asks.
            h.OnGameThread(() =>
            {
                Steam.Stats.SetProgressStat(HiveStats.STAT_WINS, 4);
                Steam.Stats.GetCurrentStats();
                Steam.Stats.RequestGlobalStats();
            });
            // The later check for 5 wins rests on this 4 having reached the game.
            Assert.True(h.StepUntil(() => HiveStats.GetStat(HiveStats.STAT_WINS) == 4, 10));
            // These counts are not set by the test, so they are kept as baselines for the checks
            // after the game.
            int played = h.OnGameThread(() => Steam.Stats.GetProgressStat(HiveStats.STAT_GAMES_PLAYED));
            long allPlayed = h.OnGameThread(() => Steam.Stats.GetGlobalStat(HiveStats.STAT_GLOBAL_GAMES_PLAYED));

            // White surrounds Black's queen: Black fills three sides and moves an ant to a fourth, White's ant closes it.
            IPlayer<HivePlayerData>[] players = h.StartVsComputer();
            IPlayer<HivePlayerData> human = players[0], computer = players[1];
            // Black's queen goes just below White's, so White's queen already covers one of its
            // six sides.
            BoardCoord2D white = HiveController.DEFAULT_STARTING_COORDS, black = OnlineSteps.Go(white, BelowCenter);
            h.Ply(human, HiveGamePieceType.Queen, white);
            h.Ply(computer, HiveGamePieceType.Queen, black);
            h.Ply(human, HiveGamePieceType.Ant, OnlineSteps.Go(white, AboveCenter));
            h.Ply(computer, HiveGamePieceType.Grasshopper, OnlineSteps.Go(black, BelowCenter));
            // White's later pieces go above its queen, on the side away from Black's pieces.
            h.Ply(human, HiveGamePieceType.Grasshopper, OnlineSteps.Go(white, AboveLeft));
            h.Ply(computer, HiveGamePieceType.Spider, OnlineSteps.Go(black, BelowRight));
            h.Ply(human, HiveGamePieceType.Grasshopper, OnlineSteps.Go(white, AboveRight));
            h.Ply(computer, HiveGamePieceType.Spider, OnlineSteps.Go(black, BelowLeft));
            h.Ply(human, HiveGamePieceType.Spider, OnlineSteps.Go(white, AboveLeft, AboveLeft));
            h.Ply(computer, HiveGamePieceType.Ant, OnlineSteps.Go(black, BelowCenter, BelowCenter));
            h.Ply(human, HiveGamePieceType.Spider, OnlineSteps.Go(white, AboveRight, AboveRight));
            // The ant placed two below Black's queen moves up to its upper right, one of the two
            // sides still open.
            h.Ply(computer, HiveGamePieceType.Ant, OnlineSteps.Go(black, AboveRight), OnlineSteps.Go(black, BelowCenter, BelowCenter));
            // White's ant moves from above its own queen to the upper left of Black's queen, the
            // last open side, which ends the game.
            h.Ply(human, HiveGamePieceType.Ant, OnlineSteps.Go(black, AboveLeft), OnlineSteps.Go(white, AboveCenter));
            Assert.True(h.StepUntil(() => h.Game.Data.IsGameOver, 300));

            // The 4 set in Steam plus this win gives 5.
            Assert.Equal(5, h.OnGameThread(() => Steam.Stats.GetProgressStat(HiveStats.STAT_WINS)));
            Assert.Equal(played + 1, h.OnGameThread(() => Steam.Stats.GetProgressStat(HiveStats.STAT_GAMES_PLAYED)));
            Assert.Equal(allPlayed + 1, h.OnGameThread(() => Steam.Stats.GetGlobalStat(HiveStats.STAT_GLOBAL_GAMES_PLAYED)));

            // Game over: View Stats shows them; its View Achievements needs the Steam overlay, which is off.
            h.GameOverShows();
            PlayDriver.Press(h, Keys.Y);
            // Y opens View Stats, and the top dialog is the last in the list.
            HiveStatsView stats = Assert.IsType<HiveStatsView>(PlayDriver.Dialogs(h)[PlayDriver.Dialogs(h).Count - 1]);
            // The record line shows the 5 wins, with 0 draws and 0 losses.
            Assert.Equal("5-0-0", h.OnGameThread(() => ((Dictionary<string, string>)OnlineSteps.Field(stats, "playerStats"))["Record (wins-draws-losses)"]));
            h.Notifies("You have disabled Steam community features (like the overlay which shows the Stats & Achievements).\n\nTo see your stats & achievements, please look on your Steam profile.",
                () => PlayDriver.Press(h, Keys.Enter));
            PlayDriver.Press(h, Keys.Escape);
            // Escape closes the stats view, so no dialog is left over the screen.
            Assert.Empty(PlayDriver.Dialogs(h));
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }
    }
}
