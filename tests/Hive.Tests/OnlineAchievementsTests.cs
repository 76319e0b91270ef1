/*
 * Plays a scripted game against the computer while signed in to Steam. It checks that three
 * achievements the account lacked beforehand are reported as held once White's winning move ends
 * the game. Every move is given by coordinate, stepping hex directions from White's starting cell,
 * so the board is the same on every run. The test then returns to the main menu for the tests that
 * follow on the shared game.
 */
using System;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using Steamworks;
using Xunit;
using static AlreVan.BoardGames.BoardGameCommon.HexDirection;

namespace Hive.Tests
{
    [Collection("Game")]
    [Trait("Steam", "SignedIn")]
    public class OnlineAchievementsTests
    {
        readonly GameHarness h;
        public OnlineAchievementsTests(GameHarness h) { this.h = h; }

        [SignedInFact]
        public void AWinningBeetleHopWithFivePiecesAndNoAntEarnsAchievementsThatSteamKeeps()
        {
            // The test needs an account that holds none of these yet, as the first check asserts.
            string[] earned = { HiveAchievements.ACH_KILLMOVE_BEETLEHOP, HiveAchievements.ACH_NOANTS, HiveAchievements.ACH_EFFICIENTKILLER };
            uint me = h.OnGameThread(() => Steam.GetUserAccountID());
            IPlayer<HivePlayerData>[] players = h.StartVsComputer();
            // The first player is taken as the human side (White) and the second as the computer
            // (Black).
            IPlayer<HivePlayerData> human = players[0], computer = players[1];
            Assert.DoesNotContain(true, h.OnGameThread(() => Array.ConvertAll(earned, a => Steam.Stats.UserHasAchievement(me, a))));

            // Black fills three sides of its queen and moves an ant to a fourth; White's beetle hops down into the last.
            BoardCoord2D white = HiveController.DEFAULT_STARTING_COORDS, black = OnlineSteps.Go(white, BelowCenter);
            // The beetle's first cell, two steps from White's queen.
            BoardCoord2D beetle = OnlineSteps.Go(white, AboveLeft, BelowLeft);
            h.Ply(human, HiveGamePieceType.Queen, white);
            h.Ply(computer, HiveGamePieceType.Queen, black);
            h.Ply(human, HiveGamePieceType.Grasshopper, OnlineSteps.Go(white, AboveLeft));
            h.Ply(computer, HiveGamePieceType.Grasshopper, OnlineSteps.Go(black, BelowCenter));
            h.Ply(human, HiveGamePieceType.Grasshopper, OnlineSteps.Go(white, AboveRight));
            h.Ply(computer, HiveGamePieceType.Spider, OnlineSteps.Go(black, BelowRight));
            h.Ply(human, HiveGamePieceType.Spider, OnlineSteps.Go(white, AboveRight, AboveRight));
            h.Ply(computer, HiveGamePieceType.Spider, OnlineSteps.Go(black, BelowLeft));
            h.Ply(human, HiveGamePieceType.Beetle, beetle);
            h.Ply(computer, HiveGamePieceType.Ant, OnlineSteps.Go(black, BelowCenter, BelowCenter));
            // For a move, the third argument is the destination and the last is the piece's
            // current cell; here the beetle climbs onto the grasshopper beside White's queen.
            h.Ply(human, HiveGamePieceType.Beetle, OnlineSteps.Go(white, AboveLeft), beetle);
            h.Ply(computer, HiveGamePieceType.Ant, OnlineSteps.Go(black, AboveRight), OnlineSteps.Go(black, BelowCenter, BelowCenter));
            h.Ply(human, HiveGamePieceType.Beetle, OnlineSteps.Go(black, AboveLeft), OnlineSteps.Go(white, AboveLeft));
            // Allows up to 300 frames for the win to register.
            Assert.True(h.StepUntil(() => h.Game.Data.IsGameOver, 300));

            // Granted at the end of the winning turn, kept by Steam and read back from it.
            Assert.DoesNotContain(false, h.OnGameThread(() => Array.ConvertAll(earned, a => Steam.Stats.UserHasAchievement(me, a))));
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }
    }
}
