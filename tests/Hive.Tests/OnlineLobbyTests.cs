/*
 * Signed-in tests that hosting an online match from the online games list opens a lobby screen
 * backed by a Steam lobby, and that leaving it disposes the session and empties that lobby. Both
 * tests reach the hosted lobby through LobbyOfTheHost, which waits for the lobby screen and a
 * session with a Steam lobby id and checks that this machine hosts it alone. Game state is read
 * through OnGameThread.
 */
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.Screens.Lobbies;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.Net;
using Steamworks;
using Xunit;

namespace Hive.Tests
{
    /// <summary>
    /// Steam=SignedIn is the trait the signed-in test process filters on. The Game collection keeps
    /// these tests from running alongside other classes in it.
    /// </summary>
    [Collection("Game")]
    [Trait("Steam", "SignedIn")]
    public class OnlineLobbyTests
    {
        readonly GameHarness h;
        public OnlineLobbyTests(GameHarness h) { this.h = h; }

        [SignedInFact]
        public void CreateMatchOpensALobbyWhereTheHostWaitsForAnOpponentAndBackLeavesIt()
        {
            h.OnlineGamesList();
            PlayDriver.Press(h, Keys.C);
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == HiveScreenIdentifier.GameSettingsScreen_Online && InputHelper.InputEnabled, 200));
            PlayDriver.Press(h, Keys.Space);
            NetworkSession session = LobbyOfTheHost();

            // Steam lists the lobby under the host's name, with the game's settings.
            CSteamID lobby = session.SteamLobbyId.Value;
            // "tester" is the user name the signed-in test process is started with.
            Assert.Equal("tester", h.OnGameThread(() => Steam.Matchmaking.GetLobbyData(lobby.allBits, "name")));
            Assert.Equal(2, h.OnGameThread(() => NetworkSessionProperties.FromSteamLobby(lobby)[0]));
            HiveOnlineMultiplayerLobbyScreen screen = (HiveOnlineMultiplayerLobbyScreen)h.OnGameThread(() => h.Game.GetScreenByIdentifier(ScreenIdentifier.OnlineMultiplayerLobby));
            Assert.Equal("tester", h.OnGameThread(() => screen.GetSlot(0).GetPlayerName()));
            // While only the host has joined, the second slot shows the waiting text in place of a
            // player name.
            Assert.Equal("Waiting for opponent...", h.OnGameThread(() => screen.GetSlot(1).GetPlayerName()));

            PlayDriver.Press(h, Keys.Escape);
            // Both conditions are awaited because the screen can change before the session is
            // disposed.
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.OnlineMultiplayerMainMenu && session.IsDisposed, 200));
            // No members left means the host has left the Steam lobby, not just the screen.
            Assert.Equal(0, h.OnGameThread(() => Steam.Matchmaking.GetNumLobbyMembers(lobby.allBits)));
        }

        [SignedInFact]
        public void JoinWithNothingListedAsksForAGameAndQuickMatchWithNoOpenGameCreatesOne()
        {
            object games = h.OnlineGamesList();

            // Nothing is listed, so the Join Game legend is hidden; its action says what to do.
            h.Notifies("Please select a game from the list on the left.",
                () => h.OnGameThread(() => ((IGameLobbyView)OnlineSteps.Field(games, "_gameLobbyView")).JoinAction(LogicalGamerIndex.One)));

            PlayDriver.Press(h, Keys.X);
            // With no open game to join, Quick Match hosts a new one, so the host is alone in the
            // lobby.
            NetworkSession session = LobbyOfTheHost();
            PlayDriver.Press(h, Keys.Escape);
            Assert.True(h.StepUntil(() => session.IsDisposed, 200));
        }

        /// <summary>The lobby screen with the session this machine hosts, once Steam has made its lobby.</summary>
        NetworkSession LobbyOfTheHost()
        {
            // The lobby id must be non-null here, because the first test reads its Value.
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.OnlineMultiplayerLobby
                && h.Game.Data.NetworkSession != null && h.Game.Data.NetworkSession.SteamLobbyId != null && InputHelper.InputEnabled, 200));
            NetworkSession session = h.Game.Data.NetworkSession;
            Assert.True(h.OnGameThread(() => session.IsHost && session.AllGamers.Count == 1));
            return session;
        }
    }
}
