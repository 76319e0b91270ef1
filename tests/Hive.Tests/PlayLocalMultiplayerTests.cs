/*
 * Drives local multiplayer end to end on the shared game harness. It opens the lobby from the main
 * menu, seats a second keyboard player, readies both and starts from the settings screen. Each
 * player then makes one placement, and the test ends back at the main menu. Game state is read
 * through h.OnGameThread, and screen changes are awaited with h.StepUntil under a step limit.
 */
using AlreVan.BoardGames.Hive;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    public class PlayLocalMultiplayerTests
    {
        /// <summary>
        /// Game harness shared by the tests of the "Game" collection, handed in by xUnit through
        /// the constructor.
        /// </summary>
        readonly GameHarness h;
        public PlayLocalMultiplayerTests(GameHarness h) { this.h = h; }

        /// <summary>
        /// 2 Player without a gamepad: the lobby seats player one, the second player joins on the keyboard (Space),
        /// both say they are ready (Enter), then the settings and the game, where each plays as their own gamer.
        /// </summary>
        [Fact]
        public void TheLobbySeatsTwoKeyboardPlayersWhoThenPlayInTurn()
        {
            // Player one opens the lobby, which must seat that player alone and leave slot 1 free
            // for the join below.
            PlayDriver.ChooseFromMainMenu(h, m => m.LocalMultiplayer(LogicalGamerIndex.One), HiveScreenIdentifier.LocalMultiplayerLobby);
            HiveLocalMultiplayerLobbyScreen lobby = h.OnGameThread(() => (HiveLocalMultiplayerLobbyScreen)h.Game.CurrentScreen);
            Assert.True(h.OnGameThread(() => lobby.GetSlot(0).IsOccupied && !lobby.GetSlot(1).IsOccupied));

            PlayDriver.Press(h, Keys.Space);
            Assert.True(h.OnGameThread(() => lobby.GetSlot(1).IsOccupied));
            // Two Enter presses, one ready per seated player; the settings screen only counts once
            // input is enabled again, and three more steps pass before settings are driven.
            PlayDriver.Press(h, Keys.Enter);
            PlayDriver.Press(h, Keys.Enter);
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == HiveScreenIdentifier.GameSettingsScreen_Multi && InputHelper.InputEnabled, 300));
            h.Step(3);

            PlayDriver.StartFromSettings(h, s =>
            {
                s.Colors = HiveSetting_Colors.P1_IsWhite;
                s.WhoGoesFirst = HiveSetting_WhoGoesFirst.P1;
            });
            // With P1_IsWhite, seat 0 is White and seat 1 Black; each keeps its own gamer index,
            // and the second seat is driven by a local controller.
            IPlayer<HivePlayerData> white = PlayDriver.Player(h, 0);
            IPlayer<HivePlayerData> black = PlayDriver.Player(h, 1);
            Assert.Equal(LogicalGamerIndex.One, white.Data.LogicalGamerIndex);
            Assert.Equal(LogicalGamerIndex.Two, black.Data.LogicalGamerIndex);
            Assert.IsType<HiveLocalPlayerController>(black.Controller);

            // White's placement takes one Enter and Black's takes two, as the piece counts after
            // each press show; the turn is then back with White.
            PlayDriver.Press(h, Keys.Enter);
            Assert.Equal(1, PlayDriver.PiecesOf(h, white.Data.PlayerArmyType));
            PlayDriver.Press(h, Keys.Enter);
            PlayDriver.Press(h, Keys.Enter);
            Assert.Equal(1, PlayDriver.PiecesOf(h, black.Data.PlayerArmyType));
            Assert.True(white.Data.IsMyTurn);
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }
    }
}
