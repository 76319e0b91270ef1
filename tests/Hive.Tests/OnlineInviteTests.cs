using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam.Net;
using Steamworks;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    [Trait("Steam", "SignedIn")]
    public class OnlineInviteTests
    {
        readonly GameHarness h;
        public OnlineInviteTests(GameHarness h) { this.h = h; }

        [SignedInFact]
        public void AnInviteToALobbyThatIsGoneEndsOnTheGamesListWithNoSessionLeft()
        {
            h.MainMenu();
            // Accepting an invite (here: +connect_lobby naming a lobby nobody holds) raises InviteAccepted: the game
            // joins the session and goes to its lobby; Steam answers that the lobby does not exist, which the lobby
            // screen says before it goes back to the games list.
            NetworkSession session = null;
            h.Notifies("Sorry, that lobby no longer exists.", () => h.OnGameThread(() =>
            {
                // This argument is cleared again at the end, so later tests and invite checks do
                // not see it.
                Steam.ParseCommandLine(new[] { "+connect_lobby", "109775240917155841" });
                NetworkSession.ProcessInvites();
                // The session is captured here, before the lobby screen gives up on it, so it can
                // be checked for disposal afterwards.
                session = h.Game.Data.NetworkSession;
            }));
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.OnlineMultiplayerMainMenu && session.IsDisposed, 200));
            h.OnGameThread(() => Steam.ParseCommandLine(new string[0]));
        }
    }
}
