/*
 * Opens the online games list while signed in to Steam and checks how the screen works with Steam.
 * It finds or makes a master lobby and counts the players waiting in it. It asks Steam for lobbies
 * and servers on a timer and again on Refresh, and it leaves the lobby on Back. Two counters are
 * raised by Steam's own events, so the test sees queries rather than screen text. The handlers are
 * added on the game thread and removed in finally, so they do not outlive the test.
 */
using System;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    [Trait("Steam", "SignedIn")]
    public class OnlineGamesListTests
    {
        readonly GameHarness h;
        public OnlineGamesListTests(GameHarness h) { this.h = h; }

        [SignedInFact]
        public void ListsWhatSteamHoldsEveryFewSecondsAndOnRefreshAndCountsThePlayersWaiting()
        {
            int lobbyLists = 0, serverLists = 0;
            EventHandler<LobbyMatchListEventArgs> countLobbyLists = delegate { lobbyLists++; };
            EventHandler<RefreshCompletedEventArgs> countServerLists = delegate { serverLists++; };
            h.OnGameThread(() => { Steam.SteamLobbyMatchListFoundEvent += countLobbyLists; Steam.SteamRefreshCompleted += countServerLists; });
            try
            {
                HiveOnlineGamesMenuScreen screen = h.OnlineGamesList();

                // The first list has no master lobby: the screen makes one and counts the players waiting in it.
                Assert.True(h.StepUntil(() => OnlineSteps.Field(screen, "MasterLobbyID") != null, 100));
                // The raw id is kept so the lobby can still be queried after the screen has left
                // it.
                ulong master = ((CSteamID)OnlineSteps.Field(screen, "MasterLobbyID")).allBits;
                Assert.Equal("MASTER LOBBY", h.OnGameThread(() => Steam.Matchmaking.GetLobbyData(master, "name")));
                Assert.True(h.StepUntil(() => ((TextSprite)OnlineSteps.Field(screen, "_lurkersText")).Text == "No other players waiting for a game.", 100));
                ListView games = (ListView)OnlineSteps.Field(screen, "_gameListView");
                Assert.Equal("No games found. Please\ncreate a game or try\nagain later.", h.OnGameThread(() => games.EmptyMessage));
                Assert.Equal(0, h.OnGameThread(() => games.ItemCount));

                // Asks Steam again every few seconds (lobbies, LAN and internet servers), and at once on Refresh.
                int lists = lobbyLists;
                // Each lobby query should come with at least two server refreshes, LAN and
                // internet; after 3 lobby lists that is 6 or more refreshes.
                Assert.True(h.StepUntil(() => lobbyLists > lists && serverLists >= 2 * lobbyLists, 600));
                lists = lobbyLists;
                PlayDriver.Press(h, Keys.R);
                // Refresh must start a new lobby query within 3 frames rather than waiting for the
                // timer.
                Assert.True(h.StepUntil(() => lobbyLists > lists, 3));

                // Back leaves the master lobby.
                PlayDriver.Press(h, Keys.Escape);
                Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.MainMenu, 200));
                // Zero members shows the game left the master lobby when it went back.
                Assert.Equal(0, h.OnGameThread(() => Steam.Matchmaking.GetNumLobbyMembers(master)));
            }
            finally
            {
                h.OnGameThread(() => { Steam.SteamLobbyMatchListFoundEvent -= countLobbyLists; Steam.SteamRefreshCompleted -= countServerLists; });
            }
        }
    }
}
