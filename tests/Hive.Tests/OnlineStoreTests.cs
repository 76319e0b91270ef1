/*
 * Signed-in test that each store entry for extras and the Pillbug Expansion shows the overlay-off
 * notification and that the Pillbug stays locked. It tries three routes from the main menu: the
 * DLC option, the Unlock entry on the Pillbug tab of the rules, and the unlock option on the game
 * modifiers screen.
 */
using AlreVan.BoardGames.Hive;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Hive.Tests
{
    [Collection("Game")]
    [Trait("Steam", "SignedIn")]
    public class OnlineStoreTests
    {
        /// <summary>
        /// Notifies waits for this exact text to appear anew on each of the three routes.
        /// </summary>
        const string OverlayOff = "You have disabled Steam community features (like the overlay which shows the DLC).\n\nTo see the available DLC, please look in Steam.";

        readonly GameHarness h;
        public OnlineStoreTests(GameHarness h) { this.h = h; }

        [SignedInFact]
        public void ExtrasAndThePillbugStoreOptionsSayTheOverlayIsOffAndThePillbugStaysLocked()
        {
            HiveMainMenuScreen menu = h.MainMenu();
            h.Notifies(OverlayOff, () => h.OnGameThread(() => menu.OpenDLC(LogicalGamerIndex.One)));

            // Rules -> the Pillbug Expansion tab -> Unlock
            h.OnGameThread(() => menu.StartTutorial(LogicalGamerIndex.One));
            for (int i = 0; i < 8; i++)
                PlayDriver.Press(h, Keys.Down);
            // Escape then leaves the rules and returns to the main menu screen held in menu.
            h.Notifies(OverlayOff, () => PlayDriver.Press(h, Keys.Enter));
            PlayDriver.Press(h, Keys.Escape);

            // Pass and Play -> settings -> Game Modifiers -> the Pillbug Expansion's unlock option
            h.OnGameThread(() => menu.Hotseat(LogicalGamerIndex.One));
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == HiveScreenIdentifier.GameSettingsScreen && InputHelper.InputEnabled, 300));
            // Two Downs and Enter open Game Modifiers from the settings screen.
            PlayDriver.Press(h, Keys.Down);
            PlayDriver.Press(h, Keys.Down);
            PlayDriver.Press(h, Keys.Enter);
            Assert.True(h.StepUntil(() => h.Game.CurrentScreenIdentifier == HiveScreenIdentifier.GameModifiersScreen && InputHelper.InputEnabled, 300));
            PlayDriver.Press(h, Keys.Down);
            h.Notifies(OverlayOff, () => PlayDriver.Press(h, Keys.Enter));

            // None of the three routes may unlock the Pillbug or turn it on in the game's
            // settings.
            Assert.False(h.OnGameThread(() => Pillbug.IsUnlocked || h.Game.Data.GameSettings.PillbugEnabled));
            Assert.True(h.GoTo(ScreenIdentifier.MainMenu));
        }
    }
}
