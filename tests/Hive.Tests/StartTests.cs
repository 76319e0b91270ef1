using AlreVan.BoardGames.Hive;
using AlreVan.GameCommon;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        readonly GameHarness h;
        public StartTests(GameHarness h) { this.h = h; }

        [Fact]
        public void BootsThroughLoadingScreenAndSplashesToMainMenu()
        {
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.MainMenu, 1500));
        }
    }
}
