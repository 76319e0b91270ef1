/*
 * Plays a hotseat game in which both seats share one gamer index and one keyboard. Over four plies
 * it checks that the turn flag swaps every ply and that the mover gains exactly one piece.
 */
using AlreVan.BoardGames.Hive;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    public class PlayPassAndPlayTests
    {
        readonly GameHarness h;
        public PlayPassAndPlayTests(GameHarness h) { this.h = h; }

        /// <summary>Pass and Play: two humans on the one keyboard; the same keys play for whoever's turn it is.</summary>
        [Fact]
        public void TurnsAlternateBetweenTwoPlayersOnOneKeyboard()
        {
            PlayDriver.StartGame(h, m => m.Hotseat(LogicalGamerIndex.One), HiveScreenIdentifier.GameSettingsScreen, s =>
            {
                s.Colors = HiveSetting_Colors.P1_IsWhite;
                s.WhoGoesFirst = HiveSetting_WhoGoesFirst.P1;
            });
            IPlayer<HivePlayerData> white = PlayDriver.Player(h, 0);
            IPlayer<HivePlayerData> black = PlayDriver.Player(h, 1);
            Assert.IsType<HiveLocalPlayerController>(white.Controller);
            Assert.IsType<HiveLocalPlayerController>(black.Controller);
            // One gamer index for both seats: the same keys act for whoever's turn it is.
            Assert.Equal(white.Data.LogicalGamerIndex, black.Data.LogicalGamerIndex);

            for (int ply = 0; ply < 4; ply++)
            {
                // Even plies are White's and odd plies Black's, since White was set to go first.
                IPlayer<HivePlayerData> mover = ply % 2 == 0 ? white : black;
                IPlayer<HivePlayerData> other = ply % 2 == 0 ? black : white;
                Assert.True(mover.Data.IsMyTurn);
                Assert.False(other.Data.IsMyTurn);
                int pieces = PlayDriver.PiecesOf(h, mover.Data.PlayerArmyType);
                PlayDriver.Press(h, Keys.Enter);
                // A first Enter may leave the mover still placing; a second Enter then commits, so
                // the count check holds whichever way the first press went.
                if (h.OnGameThread(() => mover.Data.TurnMode == HiveTurnMode.PlacingPiece))
                    PlayDriver.Press(h, Keys.Enter);
                Assert.Equal(pieces + 1, PlayDriver.PiecesOf(h, mover.Data.PlayerArmyType));
            }
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }
    }
}
