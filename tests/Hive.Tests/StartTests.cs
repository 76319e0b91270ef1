using System.Collections.Generic;
using System.Reflection;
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
            // Booting, through the loading screen and splashes, may take up to 1500 steps.
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.MainMenu, 1500));
            Assert.True(h.OnGameThread(() => GameBase.SafeToLoadContent));
        }

        [Fact]
        public void EveryScreenOfTheMapActivatesAndDraws()
        {
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == ScreenIdentifier.MainMenu, 1500));
            List<ScreenIdentifier> ids = new List<ScreenIdentifier>();
            // Identifiers come from both the common set and the Hive set.
            foreach (FieldInfo f in typeof(ScreenIdentifier).GetFields(BindingFlags.Public | BindingFlags.Static))
                ids.Add((ScreenIdentifier)f.GetValue(null));
            foreach (FieldInfo f in typeof(HiveScreenIdentifier).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
                ids.Add((ScreenIdentifier)f.GetValue(null));

            int screens = 0;
            foreach (ScreenIdentifier id in ids)
            {
                // Identifiers with no screen in the map are skipped and not counted.
                if (h.OnGameThread(() => h.Game.GetScreenByIdentifier(id)) == null)
                    continue;
                // The lobby is counted before it is skipped, so it is one of the 17.
                screens++;
                // The online lobby shows a network session's gamers: it is only entered with a session (OnlineLobbyTests).
                if (id == ScreenIdentifier.OnlineMultiplayerLobby)
                    continue;
                h.OnGameThread(() => { h.Game.Data.NextScreenIdentifier = id; });
                Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == id, 120), "screen " + id + " never became active");
                // A few more frames so the screen draws after it becomes active.
                h.Step(3);
            }
            Assert.Equal(17, screens);
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }

        [Fact]
        public void SteamFallsBackToDrmFreeModeWithoutASteamUser()
        {
            // With no Steam user set, Steam falls back to DRM-free mode and does not initialize.
            Assert.True(h.OnGameThread(() => Steamworks.Steam.IsDrmFreeMode));
            Assert.False(h.OnGameThread(() => Steamworks.Steam.HasInitialized));
        }
    }
}
