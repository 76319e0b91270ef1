/*
 * Shows the game-modifiers menu over a hex background. It offers a Tournament Rules toggle and
 * either a Pillbug Expansion toggle or an unlock option. The DLC-installed, overlay-off and
 * display-mode-changed handlers only raise the updateOptions flag, and UpdateInternal rebuilds the
 * menu through UpdateOptions on the next update, then lowers the flag. The Back legend entry, for
 * gamer one only, points the next screen at the previous one.
 */
using System;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveGameModifiersScreen : Screen<HiveGameData, HiveGameSettings,
        HivePlayerData>
    {
        private SettingsMenuView menuView;
        private static String BG_MUSIC = HiveSound.Music03.ToString();
        private SimpleTextureView backgroundView;
        /// <summary>
        /// Set by the event handlers and cleared in UpdateInternal once the menu is rebuilt.
        /// Several events arriving before one update therefore cause a single rebuild.
        /// </summary>
        private bool updateOptions;

        public HiveGameModifiersScreen(Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
            : base(game, BG_MUSIC)
        {
            // Create the background screen.
            backgroundView = new SimpleTextureView("Textures/small_hexes_bg")
            {
                HorizontalPercent = 1.0f,
                VerticalPercent = 1.0f
            };
            BackgroundLayer.AddView(backgroundView);

            menuView = new SettingsMenuView()
            {
                AllowedGamer = LogicalGamerIndex.One,
                Position = new Vector2(
                    0, 30
                )
            };
            // Fills the menu once during construction; after this, rebuilds happen only through
            // the updateOptions flag.
            UpdateOptions();

            ForegroundLayer.AddView(menuView);

            _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back",
                new GamerAction(GoBack), LogicalGamerIndex.One, true));

            // All three subscriptions lead to the updateOptions flag, so Pillbug.IsUnlocked is
            // checked again at the next rebuild.
            Steamworks.Steam.SteamDlcInstalled +=
                new EventHandler<DlcInstalledEventArgs>(OnSteamDlcInstalled);

            Steamworks.Steam.SteamOverlayOffEvent +=
                new EventHandler(OnSteamOverlayOff);

            game.Data.DisplayModeChanged +=
                new EventHandler<HiveDisplayModeChangedEventArgs>(Data_DisplayModeChanged);
        }

        private void Data_DisplayModeChanged(object sender, HiveDisplayModeChangedEventArgs e)
        {
            updateOptions = true;
        }

        /// <summary>
        /// Clears the menu before adding entries, so repeated calls do not pile up duplicate
        /// options. The lambdas read Game.Data.GameSettings each time they run, so a toggle shows
        /// and flips the current setting rather than a value captured here.
        /// </summary>
        public void UpdateOptions()
        {
            menuView.Clear();
            menuView.AddMenuOption(new HeaderMenuOption("GAME MODIFIERS", 1280, 56));

            menuView.AddMenuOption(
                new HiveGameModifierMenuOption("Tournament Rules",
                    Game.Data,
                    new IconIndex(7, 1),
                    new IsEnabled(() =>
                    {
                        return Game.Data.GameSettings.TournamentRules;
                    }),
                    new ToggleEnabled(() =>
                    {
                        Game.Data.GameSettings.TournamentRules = !Game.Data.GameSettings.TournamentRules;
                    }
                    )));

            // Read at rebuild time. When it is false, an unlock option with the same label and
            // icon takes the toggle's place.
            if (Pillbug.IsUnlocked)
            {
                menuView.AddMenuOption(
                    new HiveGameModifierMenuOption("Pillbug Expansion",
                        Game.Data,
                        new IconIndex(0, 5),
                        new IsEnabled(() =>
                        {
                            return Game.Data.GameSettings.PillbugEnabled;
                        }),
                        new ToggleEnabled(() =>
                        {
                            Game.Data.GameSettings.PillbugEnabled =
                                !Game.Data.GameSettings.PillbugEnabled;
                        })));
            }
            else
            {
                menuView.AddMenuOption(
                    new HiveUnlockExtraMenuOption("Pillbug Expansion",
                        Game.Data,
                        new IconIndex(0, 5),
                        258850u));
            }
        }

        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);

            // On becoming enabled, refreshes the options' displayed state and moves the hover to
            // the first entry. Disabling does nothing beyond the base behaviour.
            if (Enabled)
            {
                menuView.RefreshAllOptions();
                menuView.HoverFirst();
            }
        }

        public void OnSteamDlcInstalled(object sender, DlcInstalledEventArgs args)
        {
            updateOptions = true;
        }

        public void OnSteamOverlayOff(object sender, EventArgs args)
        {
            updateOptions = true;
        }

        public override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            // The rebuild happens here rather than in the handlers, and the flag is cleared only
            // after UpdateOptions returns.
            if (updateOptions)
            {
                UpdateOptions();
                updateOptions = false;
            }
        }

        public override void UpdateLayout()
        {
            base.UpdateLayout();
        }

        private void GoBack(LogicalGamerIndex lgi)
        {
            // Only gamer one can go back, and presses from other gamers are ignored. This method
            // only sets NextScreenIdentifier and does not switch screens itself.
            if(lgi == LogicalGamerIndex.One)
                Game.Data.NextScreenIdentifier = Game.Data.PreviousScreenIdentifier;
        }
    }
}
