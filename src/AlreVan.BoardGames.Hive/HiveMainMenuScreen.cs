/*
 * Builds the main menu: a list of top-level options plus a hidden "Play" submenu that slides into
 * view when Play is chosen. Each option is bound to a handler that receives the logical gamer who
 * picked it. Handlers that start a game reset the game through the controller, add players with
 * their controllers, copy names and pictures from lobby slots into the player data, and set
 * NextScreenIdentifier so the base screen moves on. The showingPlayOptions flag is shared by
 * ShowPlayOptions, HidePlayOptions and mouse handling. It decides which of the two menus accepts
 * navigation and which legend entries are shown.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;
using Animatable = Microsoft.Xna.Framework.Vector2;
using AlreVan.GameCommon.Menus;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Input;
using AlreVan.GameCommon.Lobbies;
using AlreVan.BoardGames.Hive.AI;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.GameCommon.Animations;
using AlreVan.GameCommon.Screens;
using AlreVan.BoardGames.Hive.Screens;
using Microsoft.Xna.Framework.Steam;
using Steamworks;

namespace AlreVan.BoardGames.Hive
{
    public class HiveMainMenuScreen : MainMenuScreen<HiveGameData, HiveGameSettings, HivePlayerData>
    {
        /// <summary>
        /// Each option gets 46 pixels of height in the viewing area, so the six options created in
        /// the constructor give a 276-pixel-tall area.
        /// </summary>
        private const Int32 HEIGHT_PER_OPTION = 46;
        /// <summary>
        /// Top-left corner and width, in pixels, of the area holding the main option list; read
        /// only by the SetOptionViewingArea call in the constructor.
        /// </summary>
        private const Int32 MENU_VIEWING_AREA_X = 85;
        private const Int32 MENU_VIEWING_AREA_Y = 265;
        private const Int32 MENU_VIEWING_AREA_WIDTH = 450;

        /// <summary>
        /// Static because it is passed to the base constructor, and a constructor initializer
        /// cannot reference instance members.
        /// </summary>
        private static String BG_MUSIC = HiveSound.Bg_Music_1.ToString();
        /// <summary>
        /// Cleared in the first OnEnabledChanged call so the initial hover reset happens only once.
        /// </summary>
        private Boolean firstShow = true;
        private HiveTextMenuView playSubMenu;
        private HiveTitleView titleView;
        /// <summary>
        /// True from the moment ShowPlayOptions starts its animation until HidePlayOptions is
        /// called, including while either animation is still running.
        /// </summary>
        private Boolean showingPlayOptions = false;

        public HiveMainMenuScreen(Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
            : base(game, BG_MUSIC)
        {
            // The Play submenu starts out unreachable by navigation and fully transparent; only
            // ShowPlayOptions makes it navigable and visible.
            playSubMenu = new HiveTextMenuView();
            playSubMenu.AllowNavigationTo = false;
            // The "\n" in the labels splits each option's text across several lines.
            playSubMenu.AddMenuOption(new HiveTextMenuOption("VS\nComputer", SinglePlayer));
            playSubMenu.AddMenuOption(new HiveTextMenuOption("Online", OnlineMultiplayer));
            playSubMenu.AddMenuOption(new HiveTextMenuOption("2\nPlayer", LocalMultiplayer));
            playSubMenu.AddMenuOption(new HiveTextMenuOption("Pass\nand\nPlay", Hotseat));
            playSubMenu.SetOpacity(0f, null);
            // Offsets the submenu 84 pixels upward; ShowPlayOptions moves the main menu down by 87
            // to make room for it.
            playSubMenu.Position = new Microsoft.Xna.Framework.Vector2(0f, -84f);
            // Added to the foreground layer, while the background texture and title go to the
            // background layer.
            this.ForegroundLayer.AddView(playSubMenu);


            // Options are added in display order, and OptionsCount below counts them, so adding or
            // removing one here changes the viewing area height.
            this.CreateOption("Play", ShowPlayOptions, true);
            this.CreateOption("Settings", Settings, true);
            this.CreateOption("Rules", StartTutorial, true);
            this.CreateOption("Extras", OpenDLC, true);
            this.CreateOption("Stats", StartStatsAndAchievements, true);
            this.CreateOption("Credits", StartCredits, true);

            Boolean isTrial = GuideUtil.IsTrialMode;
            // The height is computed after all options exist: 46 × 6 = 276.
            this.SetOptionViewingArea(new Rectangle(
                MENU_VIEWING_AREA_X,
                MENU_VIEWING_AREA_Y,
                MENU_VIEWING_AREA_WIDTH,
                HEIGHT_PER_OPTION * this.OptionsCount));

            this.BackgroundLayer.AddView(new SimpleTextureView("Textures/small_hexes_bg")
            {
                VerticalPercent = 1,
                HorizontalPercent = 1,
            });

            // Kept in a field so OnEnabledChanged can call UpdateBugs each time the screen is
            // re-enabled.
            titleView = new HiveTitleView(this.Game.Data);
            this.BackgroundLayer.AddView(titleView);
        }

        /// <summary>
        /// The casts of menuView to HiveTextMenuView in ShowPlayOptions and HidePlayOptions rely on
        /// the menu view being of this type.
        /// </summary>
        public override TextMenuView CreateMenuView()
        {
            return new HiveTextMenuView();
        }

        protected override void HandleMouseNavigation(IMousePickingResult pickResult)
        {
            base.HandleMouseNavigation(pickResult);
            // A left click that hits nothing (null pick result) while the submenu is open closes
            // it, acting for gamer One.
            if (pickResult == null && showingPlayOptions && InputHelper.WasMousePressed(MouseButton.Left))
            {
                HidePlayOptions(LogicalGamerIndex.One);
            }
        }

        protected override void OnEnabledChanged(Object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);
            // Setup runs only when the screen becomes enabled, not when it is disabled.
            if (this.Enabled == true)
            {
                titleView.UpdateBugs();

                // Stats are refreshed here only in DRM-free mode.
                if (Steam.IsDrmFreeMode == true)
                {
                    HiveStats.RefreshAllUserStats();
                    HiveStats.RefreshAllGlobalStats();
                }

                GameBase.Cursor = new AlreVan.GameCommon.Cursor(new ResourceTextureResolver("Textures/pointer"));
                // Restores the one-to-one mapping of logical gamers to pad indices. This undoes
                // the remap that the option handlers make when they point gamer One at whoever
                // made the choice.
                LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, PlayerIndex.One);
                LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Two, PlayerIndex.Two);
                LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Three, PlayerIndex.Three);
                LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Four, PlayerIndex.Four);
                // Each of the four mapped pads is set to accept input from any device.
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].AllowedInputModes = AllowedInputModes.AnyDevice;
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].AllowedInputModes = AllowedInputModes.AnyDevice;
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Three)].AllowedInputModes = AllowedInputModes.AnyDevice;
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Four)].AllowedInputModes = AllowedInputModes.AnyDevice;
            }

            // Runs on the first enabled-state change whatever its value, resetting hover so the
            // main menu's first option is highlighted and the submenu has none.
            if (firstShow == true)
            {
                playSubMenu.ClearHover();
                menuView.HoverFirst();
                firstShow = false;
            }
        }

        #region AnyMode options

        public void Settings(LogicalGamerIndex lgi)
        {
            AppSettingsDialog dialog = new AppSettingsDialog();
            this.ShowDialog(dialog, lgi);
        }
        #endregion

        #region Options for ALL modes BUT trial mode

        /// <summary>
        /// Sets up a local player as White against an easy computer player as Black, then sends the
        /// flow to the settings screen for AI games.
        /// </summary>
        public void SinglePlayer(LogicalGamerIndex lgi)
        {
            // Move other logical gamers to gamer 0
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, LogicalGamer.GetPlayerIndex(lgi));
            // NewGame is called before any player is added, so the two AddPlayer calls below come
            // after it.
            Game.Controller.NewGame(false);

            // Create local player's corespondant
            LocalPlayer<HivePlayerData,HivePlayerArmyType> player1 = new LocalPlayer<HivePlayerData,HivePlayerArmyType>(HivePlayerArmyType.White);
            player1.Data.LogicalGamerIndex = LogicalGamerIndex.One;
            player1.Controller = new HiveLocalPlayerController(player1, (HiveController)this.Game.Controller);
            this.Game.Data.AddPlayer(player1);

            // Create AI that controlls black
            LocalPlayer<HivePlayerData,HivePlayerArmyType> player2 = new LocalPlayer<HivePlayerData,HivePlayerArmyType>(HivePlayerArmyType.Black);
            player2.Controller = new HiveComputerPlayerController(player2, (HiveController)this.Game.Controller);
            // The agent is built from the computer controller and then attached to it, so the
            // controller must exist first.
            HiveAiAgent_Easy agent = new HiveAiAgent_Easy((HiveComputerPlayerController)player2.Controller);
            ((HiveComputerPlayerController)player2.Controller).SetAgent(agent);
            this.Game.Data.AddPlayer(player2);

            // Create lobby local player
            LobbyPlayerSlot_LocalPlayer lobbyLocalPlayer1 = new LobbyPlayerSlot_LocalPlayer(LogicalGamerIndex.One);
            lobbyLocalPlayer1.IsOccupied = true;
            lobbyLocalPlayer1.IsReady = true;

            // Create lobby AI player
            LobbyPlayerSlot_ComputerPlayer lobbyAiPlayer = new LobbyPlayerSlot_ComputerPlayer(HiveSinglePlayerLobbyScreen.DEFAULT_AI_NAME);
            lobbyAiPlayer.IsOccupied = true;
            lobbyAiPlayer.IsReady = true;

            // Fill in settings screen with lobby players
            List<IPlayer<HivePlayerData>> players = (List<IPlayer<HivePlayerData>>)Game.Data.Players;
            players[0].Data.DisplayName = lobbyLocalPlayer1.GetPlayerName();
            players[0].Data.GamerTag = lobbyLocalPlayer1.GetGamerTag();
            players[0].Data.GamerPicture = lobbyLocalPlayer1.GetGamerPicture();
            players[0].Data.NetworkGamer = lobbyLocalPlayer1.GetNetworkGamer();
            players[1].Data.DisplayName = lobbyAiPlayer.GetPlayerName();
            players[1].Data.GamerTag = lobbyAiPlayer.GetGamerTag();
            players[1].Data.GamerPicture = lobbyAiPlayer.GetGamerPicture();
            players[1].Data.NetworkGamer = lobbyAiPlayer.GetNetworkGamer();

            Game.Controller.SetGameType("AI: Easy");
            // Setting this identifier is what makes the screen change; no explicit transition call
            // is made.
            Game.Data.NextScreenIdentifier = HiveScreenIdentifier.GameSettingsScreen_WithAi;
        }

        /// <summary>
        /// Does nothing if the submenu is already open. Otherwise it hands navigation to the
        /// submenu and animates the main menu down to y = 87 over 500 ms with a cubic ease-in. When
        /// the animation completes, controller_Completed highlights and reveals the submenu.
        /// </summary>
        public void ShowPlayOptions(LogicalGamerIndex lgi)
        {
            if (showingPlayOptions == false)
            {
                menuView.AllowNavigationTo = false;
                playSubMenu.AllowNavigationTo = true;
                Vector2FromToByAnimation anim = Factory<Vector2FromToByAnimation>.Create();
                anim.TargetProperty = "Position";
                anim.To = new Microsoft.Xna.Framework.Vector2(0, 87);
                anim.Duration = TimeSpan.FromMilliseconds(500);
                anim.EasingFunction = new CubicEase
                {
                    Mode = EasingMode.EaseIn
                };

                AnimationController controller = GameBase.AnimationManager.StartAnimation(anim, menuView);
                controller.Completed += new EventHandler<EventArgs>(controller_Completed);
                // Set right away rather than on completion, so a repeated Play press during the
                // animation is ignored.
                showingPlayOptions = true;

                ((HiveTextMenuView)menuView).SetOpacity(.25f, null);

                // The legend's B/Escape entry now reads "Back" and calls HidePlayOptions instead
                // of exiting.
                _mainLegend.ClearEntries();
                _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back", HidePlayOptions));
                _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Select", null));
            }
        }

        /// <summary>
        /// Animation-completed handler. It moves the hover from the main menu to submenu entry 1
        /// and fades the submenu in, so the submenu appears only after the main menu has finished
        /// sliding down.
        /// </summary>
        private void controller_Completed(Object sender, EventArgs e)
        {
            playSubMenu.Hover(1, LogicalGamerIndex.One);
            menuView.ClearHover();
            playSubMenu.SetOpacity(1, null);
        }

        /// <summary>
        /// Reverses ShowPlayOptions in two stages: the submenu fades out first, then its completion
        /// callback slides the main menu back to the origin, restores full opacity and hover on the
        /// first main option, and swaps navigation back.
        /// </summary>
        public void HidePlayOptions(LogicalGamerIndex lgi)
        {
            if (showingPlayOptions == true)
            {
                Sound.PlayEffect(HiveSound.Fx_Sel_Notify);
                // Cleared before the fade finishes, so a second call during the fade does nothing.
                showingPlayOptions = false;

                _mainLegend.ClearEntries();
                // Restores the B/Escape legend entry to "Exit", bound to Exit.
                _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Exit", Exit));
                _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Select", null));

                playSubMenu.SetOpacity(0, new Action(() =>
                {
                    Vector2FromToByAnimation anim = new Vector2FromToByAnimation
                    {
                        TargetProperty = "Position",
                        To = Animatable.Zero,
                        Duration = TimeSpan.FromMilliseconds(500),
                        EasingFunction = new CubicEase
                        {
                            Mode = EasingMode.EaseIn
                        }
                    };

                    GameBase.AnimationManager.StartAnimation(anim, menuView);

                    ((HiveTextMenuView)menuView).SetOpacity(1, null);
                    playSubMenu.ClearHover();
                    menuView.HoverFirst();
                    menuView.AllowNavigationTo = true;
                    playSubMenu.AllowNavigationTo = false;

                }));
            }
        }

        /// <summary>
        /// Only remaps gamer One to the chooser and opens the local multiplayer lobby; players are
        /// not created here.
        /// </summary>
        public void LocalMultiplayer(LogicalGamerIndex lgi)
        {
            // Move other logical gamers to gamer 0
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, LogicalGamer.GetPlayerIndex(lgi));

            this.Game.Data.NextScreenIdentifier = HiveScreenIdentifier.LocalMultiplayerLobby;
        }

        /// <summary>
        /// Sets up two local players, White and Black, both on logical gamer One, so one input
        /// device takes turns for both. The flow then moves to the regular settings screen.
        /// </summary>
        public void Hotseat(LogicalGamerIndex lgi)
        {
            // Move other logical gamers to gamer 0
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, LogicalGamer.GetPlayerIndex(lgi));

            Game.Controller.NewGame(false);

            // Create local player 1
            LocalPlayer<HivePlayerData, HivePlayerArmyType> player1 = new LocalPlayer<HivePlayerData, HivePlayerArmyType>(HivePlayerArmyType.White);
            HivePlayerArmyType.White.ClaimArmyType(HivePlayerArmyType.White);
            player1.Data.LogicalGamerIndex = LogicalGamerIndex.One;
            // Both players get HiveLocalPlayerController, unlike SinglePlayer, where Black gets a
            // computer controller.
            player1.Controller = new HiveLocalPlayerController(player1, (HiveController)this.Game.Controller);
            this.Game.Data.AddPlayer(player1);

            // Create local player 2
            LocalPlayer<HivePlayerData, HivePlayerArmyType> player2 = new LocalPlayer<HivePlayerData, HivePlayerArmyType>(HivePlayerArmyType.Black);
            HivePlayerArmyType.Black.ClaimArmyType(HivePlayerArmyType.Black);
            player2.Data.LogicalGamerIndex = LogicalGamerIndex.One;
            player2.Controller = new HiveLocalPlayerController(player2, (HiveController)this.Game.Controller);
            this.Game.Data.AddPlayer(player2);

            // Create local player lobby slots
            List<IPlayer<HivePlayerData>> players = (List<IPlayer<HivePlayerData>>)(Game.Data.Players);
            // Builds two lobby slots, both for gamer One, and copies each slot's name, tag,
            // picture and network gamer into players 0 and 1 in the order they were added.
            for (Int32 i = 0; i < 2; i++)
            {
                LobbyPlayerSlot localPlayerLobbySlot = new LobbyPlayerSlot_LocalPlayer(LogicalGamerIndex.One);
                localPlayerLobbySlot.IsOccupied = true;
                localPlayerLobbySlot.IsReady = true;

                players[i].Data.DisplayName = localPlayerLobbySlot.GetPlayerName();
                players[i].Data.GamerTag = localPlayerLobbySlot.GetGamerTag();
                players[i].Data.GamerPicture = localPlayerLobbySlot.GetGamerPicture();
                players[i].Data.NetworkGamer = localPlayerLobbySlot.GetNetworkGamer();
            }

            Game.Controller.SetGameType("Pass-n-play");
            this.Game.Data.NextScreenIdentifier = HiveScreenIdentifier.GameSettingsScreen;
        }

        /// <summary>
        /// In DRM-free mode this only shows a notice and returns before any remapping. In trial
        /// mode it offers a purchase prompt. Otherwise it opens the online multiplayer menu.
        /// </summary>
        public void OnlineMultiplayer(LogicalGamerIndex lgi)
        {
            if (Steam.IsDrmFreeMode == true)
            {
                MessageBoxUtil.Notify("Online play runs through Steam and is not available in the DRM-Free version.\n\nPlease run the game with Steam open to play online.");
                return;
            }

            // Move other logical gamers to gamer 0
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, LogicalGamer.GetPlayerIndex(lgi));

            if (GuideUtil.IsTrialMode == true)
            {
                // Trial mode, don't allow online games.
                if (GuideUtil.IsVisible == false)
                {
                    Int32 dollars = 1;
                    // The price shown is 80 times the dollar amount, so 80 for one dollar; the
                    // plural "s" is added only when dollars is not 1.
                    Int32 msPoints = 80 * dollars;
                    PlayerIndex playerIndex = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One);
                    String title = "Would you like to buy now - " + msPoints + " MS points?";
                    String message = "Xbox does not allow Online play in Trial mode.\n\nWould you like to buy the full game now for " + msPoints + " MS points? (that's like " + dollars + " US dollar" + (dollars == 1 ? "" : "s") + ")";
                    // Button index 0 is the purchase and index 1 the refusal, matching the switch
                    // cases in the callback.
                    String[] buttons = new String[] { "Buy full version", "No, $" + dollars + " is too much!" };
                    
                    AsyncCallback callback =
                        delegate(IAsyncResult result)
                        {
                            // A null choice leads to no action; only indices 0 and 1 are handled.
                            Int32? choice = GuideUtil.EndShowMessageBox(result);

                            if (choice != null)
                            {
                                switch ((Int32)choice)
                                {
                                    case 0: // buy full version
                                        // best to wait until guide is not visible before invoking the marketplace
                                        GuideUtil.WaitUntilGuideIsNotVisible();
                                        GuideUtil.UserWantsToBuy(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
                                        break;

                                    case 1: // no
                                        MessageBoxUtil.Notify("We love you anyway.  You should change your mind and buy it though.  Caffeine costs money!", 5000);
                                        break;
                                }
                            }
                        };

                    GuideUtil.BeginShowMessageBox(
                        playerIndex, // playerIndex
                        title, // title
                        message, // message
                        buttons, // buttons
                        0, // focusButton
                        MessageBoxIcon.None, // icon
                        callback,
                        null); // state
                }
            }
            else
            {
                // An empty account ID string triggers a sign-in notice, but navigation to the
                // online menu still happens after it.
                if (Steam.GetUserAccountID().ToString().Length == 0)
                {
                    MessageBoxUtil.Notify("Please sign in to Steam to play online.", 3000);
                }

                this.Game.Data.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
            }
        }
        #endregion

        #region Options for Guest Accounts and Retail version
        /// <summary>
        /// Remaps gamer One to the chooser, then switches to the credits screen.
        /// </summary>
        public void StartCredits(LogicalGamerIndex lgi) 
        {
            // Move other logical gamers to gamer 0
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, LogicalGamer.GetPlayerIndex(lgi));
            this.Game.Data.NextScreenIdentifier = HiveScreenIdentifier.Credits;
        }   

        /// <summary>
        /// Delegates to the game controller, passing the chooser's logical gamer index.
        /// </summary>
        public void StartStatsAndAchievements(LogicalGamerIndex lgi)
        {
            this.Game.Controller.ShowStatsDialog(lgi);
        }

        /// <summary>
        /// Takes no gamer index and is not bound to any menu option in the constructor; it only
        /// sets the next screen.
        /// </summary>
        public void StartUnlock()
        {
            this.Game.Data.NextScreenIdentifier = ScreenIdentifier.UnlockScreen;
        }
        #endregion

        /// <summary>
        /// Shows the rules as a dialog over this screen for the gamer who chose it, instead of
        /// changing screens.
        /// </summary>
        public void StartTutorial(LogicalGamerIndex lgi) 
        {
            this.ShowDialog(new HiveRulesView(), lgi);
        } 

        #region Options for Trial Mode and Guest accounts.
        /// <summary>
        /// In DRM-free mode only a notice is shown. With Steam, the store page for this app opens
        /// only if the overlay is enabled; otherwise a notice explains where to find the DLC.
        /// </summary>
        public void OpenDLC(LogicalGamerIndex lgi)
        {
            if (Steam.IsDrmFreeMode == true)
            {
                MessageBoxUtil.Notify("Running in DRM-Free mode. To see the expansions, please run Steam or visit hexhouse.example");
            }
            else
            {
                if (Steam.IsOverlayEnabled() == true)
                {
                    Steam.OpenFullGameStorePage(Steam.GetAppID());
                }
                else
                {
                    MessageBoxUtil.Notify("You have disabled Steam community features (like the overlay which shows the DLC).\n\nTo see the available DLC, please look in Steam.", 4000);
                }
            }
        }
        #endregion
    }
}
