/*
 * Drives a Hive game on top of the generic board-game controller. It maps screen identifiers to
 * screens and slide transitions, and fills object pools while a loading screen shows progress. It
 * applies game settings to the players and runs each turn from piece selection through placement
 * or movement to the game-over check. Turn state lives in GameData, the active-player field, the
 * selected piece and SpaceBeingMovedFrom, so a piece must be selected before highlighting and
 * before a ply is enacted. Board state is written to XML and read back, and online game details
 * are published to the Steam game server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.AI;
using AlreVan.BoardGames.Hive.Controllers;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.BoardGames.Hive.Screens.Lobbies;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Animations;
using AlreVan.GameCommon.Dialogs;
using AlreVan.GameCommon.Screens;
using AlreVan.GameCommon.SplashScreens;
using KonamiCodeXna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Xml;
using Steamworks;


namespace AlreVan.BoardGames.Hive
{
    public class HiveController : BoardGameController<
        HiveGameData, HiveGameSettings, HivePlayerData, HiveBoard>
    {

        #region Fields


        /// <summary>To avoid overlapping with neighbor howers, while still
        /// surely touching the other side of those neighbor hovers.
        /// </summary>
        private const float tileHeight = 1.73205081f;
        /// <summary>
        /// Half of tileHeight, about 0.866, and the value Y_PERIOD reports; X_PERIOD is 3 and
        /// Z_PERIOD 0.36 by comparison.
        /// </summary>
        private const float yPeriod = (tileHeight / 2);


        /// <summary>Pixels around the min/max non-empty spaces that the mouse is free to go beyond</summary>
        const float _cursorBufferNumTiles = 5f;

        /// <summary>Pixels around the max non-empty spaces that the mouse is free to go beyond</summary>
        const float _cursorBufferY = 10;

        /// <summary>Pixels around the max non-empty spaces that the mouse is free to go beyond</summary>
        const float _cursorBufferX = 2.5f;

        /// <summary>
        /// Smallest X and Y of any occupied space, set by RecalculateCursorBoundaries. Until that
        /// first runs they keep the default 0, so with the maxima starting at 0.5 the cursor may
        /// range from -2.5 to 3 on X and from -10 to 10.5 on Y.
        /// </summary>
        float _cursorMinX;
        float _cursorMinY;

        /// <summary>
        /// Game-type labels listed by VALID_GAME_TYPES; the five AI labels are passed to
        /// SetGameType by ConfigureByGameSettings according to the chosen difficulty.
        /// </summary>
        public const string GAMETYPE_PASSNPLAY = "Pass-n-play";
        public const string GAMETYPE_LOCAL_MULTIPLAYER = "Local Multiplayer";
        public const string GAMETYPE_ONLINE_MULTIPLAYER = "Online Multiplayer";
        public const string GAMETYPE_AI_EASY = "AI: Easy";
        public const string GAMETYPE_AI_MEDIUM = "AI: Medium";
        public const string GAMETYPE_AI_HARD = "AI: Hard";
        public const string GAMETYPE_AI_EXPERT = "AI: Expert";
        public const string GAMETYPE_AI_INSANE = "AI: Insane";

        public const int MAX_ALLOWED_MOVES_BEFORE_PLACING_QUEEN = 3;
        /// <summary>
        /// The third occurrence of a position ends the game: CheckIsGameOver declares a draw when
        /// the repeat count reaches this, and OnTurnEnd warns only while the count is 1 or 2.
        /// </summary>
        public const int NUM_REPEATED_POSITIONS_TO_FORCE_DRAW = 3;


        #endregion


        #region Props


        protected override float X_PERIOD
        {
            get { return 3f; }
        }

        protected override float Y_PERIOD
        {
            get { return yPeriod; }
        }

        protected override float Z_PERIOD
        {
            get { return 0.36f; }
        }

        /// <summary>
        /// Cursor limits are the occupied-board extents widened by fixed buffers of 2.5 on X and 10
        /// on Y. With occupied spaces spanning X from -3 to 6, the cursor may range from -5.5 to
        /// 8.5.
        /// </summary>
        protected override float CURSOR_X_MIN
        {
            get { return _cursorMinX - _cursorBufferX; }
        }

        protected override float CURSOR_X_MAX
        {
            get { return _cursorMaxX + _cursorBufferX; }
        }

        /// <summary>
        /// Y uses the larger buffer: occupied rows spanning Y from -2 to 4 let the cursor range
        /// from -12 to 14.
        /// </summary>
        protected override float CURSOR_Y_MIN
        {
            get { return _cursorMinY - _cursorBufferY; }
        }

        protected override float CURSOR_Y_MAX
        {
            get { return _cursorMaxY + _cursorBufferY; }
        }

        /// <summary>
        /// Built lazily on the first read and then kept, so every later read returns the same list,
        /// holding the eight game types in declaration order.
        /// </summary>
        BList<string> _validGameTypes;
        public override AlreVan.GameCommon.IReadOnlyList<string> VALID_GAME_TYPES
        {
            get
            {
                if (_validGameTypes == null)
                {
                    _validGameTypes = Factory<BList<string>>.Create();
                    _validGameTypes.Add(GAMETYPE_PASSNPLAY);
                    _validGameTypes.Add(GAMETYPE_LOCAL_MULTIPLAYER);
                    _validGameTypes.Add(GAMETYPE_ONLINE_MULTIPLAYER);
                    _validGameTypes.Add(GAMETYPE_AI_EASY);
                    _validGameTypes.Add(GAMETYPE_AI_MEDIUM);
                    _validGameTypes.Add(GAMETYPE_AI_HARD);
                    _validGameTypes.Add(GAMETYPE_AI_EXPERT);
                    _validGameTypes.Add(GAMETYPE_AI_INSANE);
                }
                return _validGameTypes;
            }
        }

        /// <summary>
        /// Player whose turn is in progress, set by GiveTurnTo and PlayerIsDoneWithTurn. It is read
        /// for log lines and to decide which pieces SetCursorToOneOfMySpaces treats as the player's
        /// own.
        /// </summary>
        protected IPlayer<HivePlayerData> _activeHivePlayer;

        /// <summary>
        /// Source of the random colour and first-player choices; replaced only when the settings'
        /// seed differs from _seedUsed.
        /// </summary>
        Random _randGen = null;

        /// <summary>
        /// Seed of the current _randGen; -1 marks the unseeded generator made in the constructor.
        /// </summary>
        int _seedUsed = -1;

        /// <summary>
        /// Space the selected piece is leaving, set by SelectPieceAtCursorForMovement and read by
        /// HighlightValidMovements and MovePiece, so it must be set before either of those runs.
        /// </summary>
        public HiveSpace SpaceBeingMovedFrom { get; set; }

        /// <summary>
        /// Game passed to BuildScreenMap; PlayerIsDoneWithTurn clears its input, so BuildScreenMap
        /// has to run before any turn ends.
        /// </summary>
        Game<HiveGameData, HiveGameSettings, HivePlayerData> _game;

        public KonamiCode KonamiCode = new KonamiCode();



        #endregion


        #region Init

        /// <summary>
        /// Starts with an unseeded generator and _seedUsed of -1, so the first
        /// ConfigureByGameSettings call reseeds unless the settings' seed is itself -1.
        /// </summary>
        public HiveController()
        {
            _randGen = new Random();
            _seedUsed = -1;
            KonamiCode.CodeEnteredRight += konami_CodeEnteredRight;
            KonamiCode.CodeEnteredWrong += konami_CodeEnteredWrong;
        }

        /// <summary>
        /// Lets stacked pieces be revealed again once a ply's animation has played out.
        /// </summary>
        public void GameData_PlyAnimationFinished(object sender, EventArgs e)
        {
            this.AllowShowingStacks = true;
        }

        /// <summary>
        /// Hooks the ply-animation and game-over events after base initialisation. Each call adds
        /// another subscription, so running it twice would run both handlers twice per event.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            GameData.PlyAnimationFinished += 
                this.GameData_PlyAnimationFinished;

            GameData.GameOverStateChangedCallback += Data_GameOverStateChanged;
        }

        /// <summary>Given the old and new screen identifers, create the appropriate transition strategy.</summary>
        public override IScreenTransitionStrategy GetTransition(ScreenIdentifier oldScreenID, ScreenIdentifier newScreenID)
        {
            // Stays null when no rule below matches; in that case the base class chooses the
            // transition at the end.
            IScreenTransitionStrategy ret = null;


            // Leaving the loading screen or either splash screen returns null at once, skipping
            // the base fallback, so those hand-offs get no slide.
            if (oldScreenID == ScreenIdentifier.PreAllocationLoadingScreen ||
                oldScreenID == HiveScreenIdentifier.AlreVanSplashScreen ||
                oldScreenID == HiveScreenIdentifier.Gen42SplashScreen
                )
            {
                return null;
            }
            else if (oldScreenID == ScreenIdentifier.MainMenu)
            {

                // From the main menu each destination slides from its own side, and the next block
                // reverses the direction on the way back: for example Right into the settings
                // screen and Left back to the menu. Destinations not listed leave ret null for the
                // base fallback.
                if (newScreenID == HiveScreenIdentifier.GameSettingsScreen)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Right
                    };
                }
                else if (newScreenID == HiveScreenIdentifier.LocalMultiplayerLobby)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Left
                    };
                }
                else if (newScreenID == HiveScreenIdentifier.GameSettingsScreen_WithAi)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Down
                    };
                }
                else if (newScreenID == HiveScreenIdentifier.SinglePlayerLobby)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Down
                    };
                }
                else if (newScreenID == ScreenIdentifier.OnlineMultiplayerMainMenu)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Up
                    };
                }
            }
            else if (newScreenID == ScreenIdentifier.MainMenu)
            {
                // Returns to the main menu mirror the branches above, each sliding opposite to how
                // the screen was entered. Because both main-menu blocks come first, no pair rule
                // below is reached when either screen is the main menu.
                if (oldScreenID == HiveScreenIdentifier.GameSettingsScreen)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Left
                    };
                }
                else if (oldScreenID == HiveScreenIdentifier.LocalMultiplayerLobby)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Right
                    };
                }
                else if (oldScreenID == HiveScreenIdentifier.GameSettingsScreen_WithAi)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Up
                    };
                }
                else if (oldScreenID == HiveScreenIdentifier.SinglePlayerLobby)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Up
                    };
                }
                else if (oldScreenID == ScreenIdentifier.OnlineMultiplayerMainMenu)
                {
                    ret = new SlideTransition()
                    {
                        SlideType = SlideType.SlideOver,
                        SlideDirection = SlideDirection.Down
                    };
                }
            }
            else if (oldScreenID == HiveScreenIdentifier.SinglePlayerLobby
                && newScreenID == HiveScreenIdentifier.GameSettingsScreen_WithAi)
            {
                // The remaining rules come in mirrored pairs for moves between lobbies, settings
                // screens, the modifiers screen and the online screens; each reverse move uses the
                // opposite direction. Here the single-player lobby goes Down to the AI settings,
                // and the return goes Up.
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Down
                };
            }
            else if (newScreenID == HiveScreenIdentifier.SinglePlayerLobby
                && oldScreenID == HiveScreenIdentifier.GameSettingsScreen_WithAi)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Up
                };
            }
            else if (oldScreenID == HiveScreenIdentifier.LocalMultiplayerLobby
                && newScreenID == HiveScreenIdentifier.GameSettingsScreen)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Left
                };
            }
            else if (newScreenID == HiveScreenIdentifier.LocalMultiplayerLobby
                && oldScreenID == HiveScreenIdentifier.GameSettingsScreen)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Right
                };
            }

            else if (newScreenID == HiveScreenIdentifier.GameModifiersScreen
                && oldScreenID == HiveScreenIdentifier.GameSettingsScreen_WithAi)
            {
                // The modifiers screen is entered Down from the AI settings, Right from the plain
                // settings and Left from the multiplayer settings, and each return reverses that
                // direction.
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Down
                };
            }
            else if (oldScreenID == HiveScreenIdentifier.GameModifiersScreen
                && newScreenID == HiveScreenIdentifier.GameSettingsScreen_WithAi)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Up
                };
            }
            else if (newScreenID == HiveScreenIdentifier.GameModifiersScreen
                && oldScreenID == HiveScreenIdentifier.GameSettingsScreen)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Right
                };
            }
            else if (oldScreenID == HiveScreenIdentifier.GameModifiersScreen
                && newScreenID == HiveScreenIdentifier.GameSettingsScreen)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Left
                };
            }

            else if (oldScreenID == HiveScreenIdentifier.GameSettingsScreen_Multi
                && newScreenID == HiveScreenIdentifier.GameModifiersScreen)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Left
                };
            }
            else if (newScreenID == HiveScreenIdentifier.GameSettingsScreen_Multi
                && oldScreenID == HiveScreenIdentifier.GameModifiersScreen)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Right
                };
            }
            else if (oldScreenID == HiveScreenIdentifier.LocalMultiplayerLobby
                && newScreenID == HiveScreenIdentifier.GameSettingsScreen_Multi)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Left
                };
            }
            else if (newScreenID == HiveScreenIdentifier.LocalMultiplayerLobby
                && oldScreenID == HiveScreenIdentifier.GameSettingsScreen_Multi)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Right
                };
            }


            else if (oldScreenID == ScreenIdentifier.OnlineMultiplayerMainMenu &&
                newScreenID == HiveScreenIdentifier.GameSettingsScreen_Online)
            {
                // The online flow moves upward from the online menu to the online settings to the
                // online lobby, and back down in reverse order.
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Up
                };
            }
            else if (newScreenID == ScreenIdentifier.OnlineMultiplayerMainMenu &&
                oldScreenID == HiveScreenIdentifier.GameSettingsScreen_Online)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Down
                };
            }
            else if (oldScreenID == HiveScreenIdentifier.GameSettingsScreen_Online &&
                newScreenID == ScreenIdentifier.OnlineMultiplayerLobby)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Up
                };
                
            }
            else if (newScreenID == HiveScreenIdentifier.GameSettingsScreen_Online &&
                oldScreenID == ScreenIdentifier.OnlineMultiplayerLobby)
            {
                ret = new SlideTransition()
                {
                    SlideType = SlideType.SlideOver,
                    SlideDirection = SlideDirection.Down
                };
            }

            // Every pairing not matched above, including unlisted destinations from the main menu,
            // is resolved by the base controller.
            if (ret == null)
            {
                ret = base.GetTransition(oldScreenID, newScreenID);
            }

            return ret;
        }

        /// <summary>
        /// Runs as the loading screen's allocation callback. It loads each model, then asks each
        /// Factory pool to hold at least the given number of objects, reporting progress after
        /// every step and flagging the loading screen at the end.
        /// </summary>
        public void PreAllocateObjects(PreAllocatorLoadingScreen<
            HiveGameData, HiveGameSettings, HivePlayerData> loadingScreen)
        {
            // Equals the exact sum of every increment below, 8 models plus all pool sizes, so the
            // last UpdateProgress call reports 100. Any added or resized step must change this
            // total by the same amount, or the bar stops short or passes 100.
            const double totalObjectsToCreate = 139692;
            double totalObjectsCreated = 0;
            // Each model counts as a single object toward progress, however long it takes to load.
            MotiveUtil.LoadContent<Model>("Models\\Ant\\ant");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            MotiveUtil.LoadContent<Model>("Models\\Beetle\\beetle");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            MotiveUtil.LoadContent<Model>("Models\\Grasshopper\\grasshopper");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            MotiveUtil.LoadContent<Model>("Models\\Queen\\queen");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            MotiveUtil.LoadContent<Model>("Models\\Spider\\spider");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            MotiveUtil.LoadContent<Model>("Models\\Pillbug\\pillbug");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            MotiveUtil.LoadContent<Model>("Models\\Wand\\Kunai");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            MotiveUtil.LoadContent<Model>("Models\\Tile\\tile");
            ++totalObjectsCreated;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            // Pool sizes are added to the count in full, so large pools such as the 49536
            // coordinate lists move the bar the most.
            Factory<HivePly_Movement>.SetMinimumSize(1024);
            totalObjectsCreated += 1024;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<HivePly_Placement>.SetMinimumSize(256);
            totalObjectsCreated += 256;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<HivePly_Pass>.SetMinimumSize(2);
            totalObjectsCreated += 2;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<BoardCoord2D>>.SetMinimumSize(49536, 50);
            totalObjectsCreated += 49536;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<Ant>.SetMinimumSize(1548);
            totalObjectsCreated += 1548;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<Queen>.SetMinimumSize(516);
            totalObjectsCreated += 516;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<Beetle>.SetMinimumSize(1032);
            totalObjectsCreated += 1032;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<Grasshopper>.SetMinimumSize(1548);
            totalObjectsCreated += 1548;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<Spider>.SetMinimumSize(1548);
            totalObjectsCreated += 1548;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<IGamePiece>>.SetMinimumSize(28380);
            totalObjectsCreated += 28380;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<HiveSpace>.SetMinimumSize(28380);
            totalObjectsCreated += 28380;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<HiveBoard>.SetMinimumSize(258);
            totalObjectsCreated += 258;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BSet<IHiveGamePiece>>.SetMinimumSize(2580);
            totalObjectsCreated += 2580;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<IHiveGamePiece>>.SetMinimumSize(2580);
            totalObjectsCreated += 2580;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<HivePlayerData>>.SetMinimumSize(516);
            totalObjectsCreated += 516;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<HivePlayerData>.SetMinimumSize(516);
            totalObjectsCreated += 516;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<HiveGameTreeNode>.SetMinimumSize(258);
            totalObjectsCreated += 258;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<IPly>>.SetMinimumSize(258);
            totalObjectsCreated += 258;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BSet<IPly>>.SetMinimumSize(4);
            totalObjectsCreated += 4;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BSet<BoardCoord2D>>.SetMinimumSize(16384);
            totalObjectsCreated += 16384;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BSet<string>>.SetMinimumSize(8);
            totalObjectsCreated += 8;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<HiveGamePieceType>>.SetMinimumSize(2);
            totalObjectsCreated += 2;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<HiveSpace>>.SetMinimumSize(10);
            totalObjectsCreated += 10;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<IView>>.SetMinimumSize(64);
            totalObjectsCreated += 64;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<Visual>>.SetMinimumSize(64);
            totalObjectsCreated += 64;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<Sprite>>.SetMinimumSize(128);
            totalObjectsCreated += 128;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<IAnimatableProperty>>.SetMinimumSize(2);
            totalObjectsCreated += 2;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<LogicalGamerIndex>>.SetMinimumSize(2);
            totalObjectsCreated += 2;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<string>>.SetMinimumSize(4);
            totalObjectsCreated += 4;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<Vector3FromToByAnimation>.SetMinimumSize(1024);
            totalObjectsCreated += 1024;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<Vector2FromToByAnimation>.SetMinimumSize(128);
            totalObjectsCreated += 128;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<ColorFromToByAnimation>.SetMinimumSize(32);
            totalObjectsCreated += 32;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<SingleFromToByAnimation>.SetMinimumSize(1024);
            totalObjectsCreated += 1024;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<QuaternionFromToByAnimation>.SetMinimumSize(4);
            totalObjectsCreated += 4;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            Factory<BList<BList<BoardCoord2D>>>.SetMinimumSize(64);
            totalObjectsCreated += 64;
            UpdateProgress(loadingScreen,
                totalObjectsToCreate,
                totalObjectsCreated);

            // Set last, after every model load and pool request above has returned.
            loadingScreen.AllocationIsComplete = true;
        }

        private void UpdateProgress(PreAllocatorLoadingScreen<
            HiveGameData, HiveGameSettings, HivePlayerData> loadingScreen,
            double totalObjects, double objectsDoneSoFar)
        {
            // Maps progress onto the upper half of the range: done*100/total is halved and offset
            // by 50, so this method reports only 50 to 100. With 69846 of 139692 done,
            // floor(50/2)+50 = 75; with all done, 100.
            int percentComplete = (int)Math.Floor(objectsDoneSoFar * 100 / totalObjects / 2) + 50;
            loadingScreen.PercentAllocated = percentComplete;
        }



        //
        // What screens should go in the game to use the controller.
        //

        public override Dictionary<ScreenIdentifier, IScreen> BuildScreenMap(Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
        {
            // Kept for PlayerIsDoneWithTurn, which clears this game's input.
            this._game = game;
            Dictionary<ScreenIdentifier, IScreen> screens = new Dictionary<ScreenIdentifier, IScreen>();

            // Screens chain through the next-screen identifier each one is given: loading screen,
            // first splash, second splash, then the main menu. This matches
            // GetInitialScreenIdentifier and the null transitions out of those three screens.
            PreAllocatorLoadingScreen<HiveGameData, HiveGameSettings, HivePlayerData> preAllocatorLoadingScreen =
                new PreAllocatorLoadingScreen<HiveGameData, HiveGameSettings, HivePlayerData>(
                    game, "Textures/loading_screen", HiveSound.Music_Ambiance.ToString(),
                    HiveScreenIdentifier.AlreVanSplashScreen, PreAllocateObjects);
            screens.Add(ScreenIdentifier.PreAllocationLoadingScreen, preAllocatorLoadingScreen);
            // The same 3000 time value is passed to both splash screens.
            const int splashScreenTime = 3000;
            TimedTextureSplashScreen<HiveGameData, HiveGameSettings, HivePlayerData> alreVanLogo =
                new TimedTextureSplashScreen<HiveGameData, HiveGameSettings, HivePlayerData>(
                    game, "Textures/alrevan_logo_black_bg_870x370", HiveSound.Music_Ambiance.ToString(),
                    HiveScreenIdentifier.Gen42SplashScreen, Color.Black, splashScreenTime);
            screens.Add(HiveScreenIdentifier.AlreVanSplashScreen, alreVanLogo);
            
            TimedTextureSplashScreen<HiveGameData, HiveGameSettings, HivePlayerData> gen42Logo = 
                new TimedTextureSplashScreen<HiveGameData, HiveGameSettings, HivePlayerData>(
                    game, "Textures/fenmetia_logo_pin_style", HiveSound.Music_Ambiance.ToString(),
                    ScreenIdentifier.MainMenu, Color.White, splashScreenTime);
            screens.Add(HiveScreenIdentifier.Gen42SplashScreen, gen42Logo);

            HiveMainMenuScreen hiveMainMenuScreen = new HiveMainMenuScreen(game);
            screens.Add(ScreenIdentifier.MainMenu, hiveMainMenuScreen);


            HiveSinglePlayerLobbyScreen hiveSinglePlayerLobbyScreen = new HiveSinglePlayerLobbyScreen(game);
            screens.Add(HiveScreenIdentifier.SinglePlayerLobby, hiveSinglePlayerLobbyScreen);


            HiveLocalMultiplayerLobbyScreen hiveLocalMultiplayerLobbyScreen = new HiveLocalMultiplayerLobbyScreen(game);
            screens.Add(HiveScreenIdentifier.LocalMultiplayerLobby, hiveLocalMultiplayerLobbyScreen);

            HiveOnlineGamesMenuScreen hiveOnlineGamesMenuScreen = new HiveOnlineGamesMenuScreen(game);
            screens.Add(ScreenIdentifier.OnlineMultiplayerMainMenu, hiveOnlineGamesMenuScreen);

            HiveGameSettingsMenuScreen_Online hiveGameSettingsMenuScreen_Online = new HiveGameSettingsMenuScreen_Online(game);
            screens.Add(HiveScreenIdentifier.GameSettingsScreen_Online, hiveGameSettingsMenuScreen_Online);

            HiveOnlineMultiplayerLobbyScreen hiveOnlineMultiplayerLobbyScreen = new HiveOnlineMultiplayerLobbyScreen(game);
            screens.Add(ScreenIdentifier.OnlineMultiplayerLobby, hiveOnlineMultiplayerLobbyScreen);

            HiveGameSettingsMenuScreen hiveGameSettingsMenuScreen = new HiveGameSettingsMenuScreen(game);
            screens.Add(HiveScreenIdentifier.GameSettingsScreen, hiveGameSettingsMenuScreen);


            HiveGameSettingsMenuScreen_Multi hiveGameSettingsMenuScreen_Multi = new HiveGameSettingsMenuScreen_Multi(game);
            screens.Add(HiveScreenIdentifier.GameSettingsScreen_Multi, hiveGameSettingsMenuScreen_Multi);


            HiveGameSettingsMenuScreen_WithAi hiveGameSettingsMenuScreen_WithAi = new HiveGameSettingsMenuScreen_WithAi(game);
            screens.Add(HiveScreenIdentifier.GameSettingsScreen_WithAi, hiveGameSettingsMenuScreen_WithAi);

            HiveGameModifiersScreen hivGameModifiersScreen = new HiveGameModifiersScreen(game);
            screens.Add(HiveScreenIdentifier.GameModifiersScreen, hivGameModifiersScreen);

            HiveGameScreen actualGameScreen = new HiveGameScreen(game);
            screens.Add(ScreenIdentifier.PlayingMainGame, actualGameScreen);
            // Subscribed so the camera returns to the stored angles whenever the game screen's
            // visibility changes.
            actualGameScreen.VisibleChanged += new EventHandler<EventArgs>(actualGameScreen_VisibleChanged);

            // Instructions screen
            VerticalTabControlScreen<HiveGameData, HiveGameSettings, HivePlayerData> instrScreen =
                new VerticalTabControlScreen<HiveGameData, HiveGameSettings, HivePlayerData>(
                    game, new HiveRulesView(), "Music_Ambiance");

            // Both percents are 1, so the hex background covers the whole instructions screen,
            // drawn on a black background colour.
            IView backgroundGrid = new SimpleTextureView("Textures/small_hexes_bg")
                {
                    HorizontalPercent = 1f,
                    VerticalPercent = 1f
                };
            instrScreen.BackgroundLayer.AddView(backgroundGrid);
            instrScreen.BackgroundColor = Color.Black;
            screens.Add(HiveScreenIdentifier.Instructions, instrScreen);

            // Credits screen
            HiveCreditsScreen credScreen = new HiveCreditsScreen(game);
            screens.Add(HiveScreenIdentifier.Credits, credScreen);

            HiveUnlockScreen hiveUnlockScreen = new HiveUnlockScreen(game);
            screens.Add(ScreenIdentifier.UnlockScreen, hiveUnlockScreen);

            // A display-mode change rebuilds the piece tiles; each BuildScreenMap call adds this
            // subscription again.
            game.Data.DisplayModeChanged += Data_DisplayModeChanged;

            return screens;
        }


        void Data_DisplayModeChanged(object sender, HiveDisplayModeChangedEventArgs e)
        {
            Tile.UpdatePieceTiles();
        }

        public void actualGameScreen_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on every visibility change, whether showing or hiding, and does nothing without
            // a primary camera. Otherwise it resets the camera, then pitches and yaws by the
            // stored angles, defaulting to -45 degrees of pitch (converted to radians) and no yaw.
            if (this.PrimaryCamera != null)
            {
                this.PrimaryCamera.Reset();

                float cameraPitch = PersistentKeyValueStore.GetSingleton().GetFloat("CameraPitch", MathHelper.ToRadians(-45));
                float cameraYaw = PersistentKeyValueStore.GetSingleton().GetFloat("CameraYaw", 0);
                this.PrimaryCamera.PitchBy(cameraPitch);
                this.PrimaryCamera.YawBy(cameraYaw);
            }
        }

        #endregion


        #region Update





        public override ScreenIdentifier GetInitialScreenIdentifier()
        {
            return ScreenIdentifier.PreAllocationLoadingScreen;
        }

        public override void LoadSettings()
        {
            // Replaces GameBase.Settings with the contents of settings.xml.
            GameBase.Settings = Settings.Load("settings.xml");
        }

        /// <summary>
        /// Applies settings to an already filled GameData.Players list, and needs at least two
        /// players because it reads Players[0] and Players[1]. Steps run in order: AI agents and
        /// names, armies, pieces, first player, turn start, gamer presence, then the chosen
        /// defaults are stored.
        /// </summary>
        public override void ConfigureByGameSettings(HiveGameSettings gameSettings)
        {
            
            GameData.GameSettings = gameSettings;

            // Reseeding only on a seed change means a rematch with an unchanged seed continues the
            // existing sequence instead of repeating the previous game's random choices.
            if (_seedUsed != gameSettings.RandGenSeed)
            {
                _randGen = new Random(gameSettings.RandGenSeed);
                _seedUsed = gameSettings.RandGenSeed;
            }

            // Starts as local versus and is overwritten by each computer or remote player in list
            // order, so the last such player decides the presence.
            GamerPresenceMode gamerPresence = GamerPresenceMode.LocalVersus;

            for (int i = 0; i < GameData.Players.Count; i++)
            {
                IPlayer<HivePlayerData> diceRollPlayer = GameData.Players[i];
                // Exact type comparison: a subclass of either controller type matches neither
                // branch and leaves presence untouched.
                if (diceRollPlayer.Controller.GetType() == typeof(HiveComputerPlayerController)  )
                {
                    HiveAiAgent aiAgent;
                    string gameType;
                    // Unknown difficulty values fall through default to Easy. Expert and Insane
                    // both report DifficultyExtreme presence.
                    switch (gameSettings.AiDifficulty)
                    {
                        case HiveSetting_AiDifficulty.Insane:
                            aiAgent = new HiveAiAgent_Insane(
                                (HiveComputerPlayerController)diceRollPlayer.Controller);
                            gamerPresence = GamerPresenceMode.DifficultyExtreme;
                            gameType = GAMETYPE_AI_INSANE;
                            break;

                        case HiveSetting_AiDifficulty.Expert:
                            aiAgent = new HiveAiAgent_Expert(
                                (HiveComputerPlayerController)diceRollPlayer.Controller);
                            gamerPresence = GamerPresenceMode.DifficultyExtreme;
                            gameType = GAMETYPE_AI_EXPERT;
                            break;

                        case HiveSetting_AiDifficulty.Hard:
                            aiAgent = new HiveAiAgent_Hard(
                                (HiveComputerPlayerController)diceRollPlayer.Controller);
                            gamerPresence = GamerPresenceMode.DifficultyHard;
                            gameType = GAMETYPE_AI_HARD;
                            break;

                        case HiveSetting_AiDifficulty.Medium:
                            aiAgent = new HiveAiAgent_Medium(
                                (HiveComputerPlayerController)diceRollPlayer.Controller);
                            gamerPresence = GamerPresenceMode.DifficultyMedium;
                            gameType = GAMETYPE_AI_MEDIUM;
                            break;

                        case HiveSetting_AiDifficulty.Easy:
                        default:
                            aiAgent = new HiveAiAgent_Easy(
                                (HiveComputerPlayerController)diceRollPlayer.Controller);
                            gamerPresence = GamerPresenceMode.DifficultyEasy;
                            gameType = GAMETYPE_AI_EASY;
                            break;
                    }
                    ((HiveComputerPlayerController)diceRollPlayer.Controller).SetAgent(aiAgent);

                    string displayName = HivePlayerDifficultyGameSettingsMenuOption.AiDifficultyNameByLevel[
                        gameSettings.AiDifficulty];
                    diceRollPlayer.Data.DisplayName = displayName;
                    // Runs once per computer player, with the game type of the configured
                    // difficulty.
                    SetGameType(gameType);
                }
                else if (diceRollPlayer.Controller.GetType() == typeof(HiveRemotePlayerController))
                {
                    gamerPresence = GamerPresenceMode.WaitingForPlayers;
                }
            }

            IPlayer<HivePlayerData> firstPlayer = GameData.Players[0];
            IPlayer<HivePlayerData> secondPlayer = GameData.Players[1];

            HivePlayerArmyType whiteArmyType;
            HivePlayerArmyType blackArmyType;
            // Next(2) yields 0 or 1, which % 2 leaves unchanged: 1 gives the first player White, 0
            // gives Black, and the second player takes the other army. whiteArmyType and
            // blackArmyType hold the first and second players' armies, not fixed colours.
            if (gameSettings.Colors == HiveSetting_Colors.Random)
            {
                whiteArmyType = _randGen.Next(2) % 2 == 1 ? HivePlayerArmyType.White : HivePlayerArmyType.Black;
                blackArmyType = whiteArmyType.OtherType();
            }
            else if (gameSettings.Colors == HiveSetting_Colors.P1_IsBlack)
            {
                // With P1_IsBlack the first player takes Black and the second takes White; any
                // other fixed setting gives the first player White.
                whiteArmyType = HivePlayerArmyType.Black;
                blackArmyType = HivePlayerArmyType.White;
            }
            else
            {
                whiteArmyType = HivePlayerArmyType.White;
                blackArmyType = HivePlayerArmyType.Black;
            }

            firstPlayer.Data.PlayerArmyType = whiteArmyType;
            HivePlayerArmyType.White.ClaimArmyType(whiteArmyType);

            secondPlayer.Data.PlayerArmyType = blackArmyType;
            HivePlayerArmyType.Black.ClaimArmyType(blackArmyType);

            firstPlayer.Data.ConfigurePieces(gameSettings);
            secondPlayer.Data.ConfigurePieces(gameSettings);

            IPlayer<HivePlayerData> playerWhoGoesFirst;
            // A random first player uses the same 0-or-1 draw, with 1 picking the first player.
            // Otherwise P1 picks the first player and any other setting picks the second.
            if (gameSettings.WhoGoesFirst == HiveSetting_WhoGoesFirst.Random)
            {
                playerWhoGoesFirst = _randGen.Next(2) % 2 == 1 ? firstPlayer : secondPlayer;
            }
            else
            {
                playerWhoGoesFirst = gameSettings.WhoGoesFirst == HiveSetting_WhoGoesFirst.P1 ? firstPlayer : secondPlayer;
            }

            // Stored by army, so later code knows which colour moved first regardless of player
            // order.
            this.GameData.ArmyThatWentFirst = playerWhoGoesFirst.Data.PlayerArmyType;

            this.GameData.PlayersHaveBeenChanged();

            this.GiveTurnTo(playerWhoGoesFirst);

            for (int i = 0; i < this.GameData.Players.Count; i++)
            {
                IPlayer<HivePlayerData> player = this.GameData.Players[i];
                player.SetGamerPresence(gamerPresence);
            }

            // Tournament rules, pillbug and difficulty are stored as defaults under fixed keys;
            // the difficulty is saved as its enum name.
            PersistentKeyValueStore.GetSingleton().Set("TournamentRulesOnDefault",
                gameSettings.TournamentRules);

            PersistentKeyValueStore.GetSingleton().Set("PillbugEnabledDefault",
                gameSettings.PillbugEnabled);

            PersistentKeyValueStore.GetSingleton().Set("AIDifficultyDefault",
                gameSettings.AiDifficulty.ToString());

        }

        protected override void BuildBoard()
        {
        }

        /// <summary>Plays again with the same players and settings: the new game starts as one started from the settings screen.</summary>
        public override void StartRematch()
        {
            // Settings are read before base.StartRematch and reapplied after it, so colours, first
            // player and AI agents are chosen again as in a fresh game.
            HiveGameSettings gameSettings = GameData.GameSettings;
            base.StartRematch();
            ConfigureByGameSettings(gameSettings);
        }


        public void GiveTurnTo(IPlayer<HivePlayerData> playerWhoseTurnItShouldBe)
        {
            // The previous player's turn is ended only when a different player takes over. Giving
            // the turn to the already active player calls OnTurnStart again without OnTurnEnd.
            if (_activeHivePlayer != null && _activeHivePlayer != playerWhoseTurnItShouldBe)
            {
                _activeHivePlayer.Data.TurnMode = TurnMode.Inactive;
                _activeHivePlayer.Controller.OnTurnEnd();
            }

            playerWhoseTurnItShouldBe.Controller.OnTurnStart();
            // The new player always begins in ChoosingPieceToPlace.
            playerWhoseTurnItShouldBe.Data.TurnMode = HiveTurnMode.ChoosingPieceToPlace;

            _activeHivePlayer = playerWhoseTurnItShouldBe;

        }

        public override void Update(GameTime GameTime)
        {

            // A null GameTime takes a reduced path: only F2 is checked, which cycles the display
            // mode, and neither the code detector nor base.Update runs.
            if (GameTime == null)
            {
                if (InputHelper.WasKeyPressed(Keys.F2))
                {
                    GameData.CycleDisplayMode();
                }

                return;
            }

            // Debug shortcut: with the debug renderer on and the game running and not paused, F5
            // on the first logical gamer's pad loads a fixed test board and refits the cursor
            // limits to it.
            if (!GameData.IsGameOver && !GameData.IsPaused && DebugRenderer.Enabled)
            {
                if (InputHelper.GamePads[LogicalGamer.GetPlayerIndex(0)].WasKeyPressed(Keys.F5))
                {
                    this.LoadGameFromUnitTestFile("./TestBoards/22_BlackAiShouldBeAbleToMove.txt");
                    this.RecalculateCursorBoundaries();
                }
            }

            // Each local human with a logical gamer index has its mapped platform index fed to the
            // code detector. The keyboard is then checked once, before base.Update.
            for (int i = 0; i < GameData.Players.Count; i++)
            {
                IPlayer<HivePlayerData> player = GameData.Players[i];

                if (player.IsLocalHuman)
                {
                    if (player.Data.LogicalGamerIndex != null)
                    {
                        PlayerIndex platformIndex = LogicalGamer.GetPlayerIndex(
                            player.Data.LogicalGamerIndex.Value);

                        KonamiCode.checkPlayerIndex(platformIndex);
                    }
                }
                
            }

            KonamiCode.checkKeyboard();
            base.Update(GameTime);
        }

        public override void ShowStatsDialog(LogicalGamerIndex lgi)
        {
            // A new stats view is built per request and shown on whichever screen is current, for
            // the gamer who asked.
            GameBase.Game.CurrentScreen.ShowDialog(
                    new HiveStatsView(), lgi);
        }

        public override void ShowRulesDialog(LogicalGamerIndex lgi)
        {
            GameBase.Game.CurrentScreen.ShowDialog(
                    new HiveRulesView(), lgi);
        }

        public override void OnTurnEnd(IPlayer<HivePlayerData> playerWhoseTurnJustEnded)
        {
            // The position is stored first, so NumRepeatedPositions already includes this turn. A
            // warning appears for counts 1 and 2, such as "repeated 2 times"; at 3,
            // CheckIsGameOver declares the draw instead.
            GameData.StoreCurrentPositionInHistory();


            if (GameData.NumRepeatedPositions > 0 &&
                GameData.NumRepeatedPositions < NUM_REPEATED_POSITIONS_TO_FORCE_DRAW &&
                !playerWhoseTurnJustEnded.Data.LastMoveWasAutomaticallyPassed)
            {
                MessageBoxUtil.Notify("This board position has been repeated " +
                    GameData.NumRepeatedPositions + " time" +
                    (GameData.NumRepeatedPositions == 1 ? "" : "s") + ". " +
                    "\nThe game will be a draw if it repeats " + NUM_REPEATED_POSITIONS_TO_FORCE_DRAW + " times!", 5000);
            }

            // An automatic pass leaves the board unchanged, so the repeat it recorded is taken
            // back out of the count.
            if (playerWhoseTurnJustEnded.Data.LastMoveWasAutomaticallyPassed)
            {
                GameData.NumRepeatedPositions -= 1;
            }


            base.OnTurnEnd(playerWhoseTurnJustEnded);


            // Limits are refitted after base processing, so they cover the board as it stands
            // after this turn.
            RecalculateCursorBoundaries();
        }

        /// <summary>
        /// Starting maxima of 0.5, with minima at 0, give a small range around the origin before
        /// any recalculation.
        /// </summary>
        float _cursorMaxX = 0.5f;
        float _cursorMaxY = 0.5f;

        public void RecalculateCursorBoundaries()
        {
            // Sentinels of 100 and -100 are replaced by the first occupied space found. With no
            // occupied space they stay, leaving each minimum above its maximum. Only spaces with
            // at least one occupant count, measured in the float coordinates from ConvertCoordToF.
            _cursorMinX = 100;
            _cursorMaxX = -100;
            _cursorMinY = 100;
            _cursorMaxY = -100;

            foreach (KeyValuePair<BoardCoord2D, HiveSpace> pair in this.GameData.Board.SpacesDict)
            {
                if (pair.Value.NumOccupants > 0)
                {
                    BoardCoord2DF coordF = this.GameData.Board.
                        ConvertCoordToF(pair.Value.Coord);

                    _cursorMinX = Math.Min(_cursorMinX, coordF.X);
                    _cursorMinY = Math.Min(_cursorMinY, coordF.Y);
                    _cursorMaxX = Math.Max(_cursorMaxX, coordF.X);
                    _cursorMaxY = Math.Max(_cursorMaxY, coordF.Y);
                }
            }
        }

        public override GameOutcome CheckIsGameOver(PlayerArmyType playerWhoseTurnJustEnded)
        {
            // Pooled list sized to the player count, filled with each player's data and returned
            // to the pool once the static check has run.
            BList<HivePlayerData> playerDatas = Factory<BList<HivePlayerData>>.Create(
                this.GameData.Players.Count);
            for (int i = 0; i < this.GameData.Players.Count; i++)
            {
                IPlayer<HivePlayerData> player = this.GameData.Players[i];
                playerDatas.Add(player.Data);
            }

            GameOutcome recommendedOutcome = CheckIsGameOver(GameData.Board,

                playerDatas, GameData.NumRepeatedPositions);

            playerDatas.Dispose();
            return recommendedOutcome;
        }

        /// <summary>
        /// Checks in order: a surrounded queen decides first, then every player having been passed
        /// automatically, then repetition reaching 3. Returns null while the game goes on. Being
        /// static, it works from the given board and player data alone.
        /// </summary>
        public static GameOutcome CheckIsGameOver(HiveBoard board, 
            AlreVan.GameCommon.IReadOnlyList<HivePlayerData> playerDatas,
            int numRepeatedPositions)
        {

            ZeroSumGameOutcome zsOutcome = null;

            // Surround checks wait until at least 7 pieces are on the board, a queen plus the six
            // neighbours of a hex space; with 6 pieces no queen is checked.
            int earliestTurnToPlaceQueen = 7;
            if (board.NumPieces >= earliestTurnToPlaceQueen)
            {
                bool whiteHasLost = false;
                bool blackHasLost = false;

                if (board.QueenHasBeenPlaced(HivePlayerArmyType.White)
                   || board.QueenHasBeenPlaced(HivePlayerArmyType.Black))
                {

                    BoardCoord2D whiteCoord = null;
                    BoardCoord2D blackCoord = null;

                    // Get the lay of the board.
                    foreach (KeyValuePair<BoardCoord2D, HiveSpace> pair in board.SpacesDict)
                    {
                        // Every occupant of every stack is scanned, so a queen lower in a stack is
                        // still found. Any queen not owned by White counts as Black, and a later
                        // queen of the same colour overwrites the earlier coordinate.
                        HiveSpace space = pair.Value;

                        for (int i = 0; i < space.Occupants.Count; i++)
                        {
                            var occupant = space.Occupants[i];
                            IHiveGamePiece hiveOccupant = (IHiveGamePiece)occupant;
                            if (hiveOccupant.PieceType == HiveGamePieceType.Queen)
                            {
                                if (hiveOccupant.Owner == HivePlayerArmyType.White)
                                {
                                    whiteCoord = space.Coord;
                                }
                                else
                                {
                                    blackCoord = space.Coord;
                                }
                            }
                        }
                    }

                    // A colour whose queen is not on the board keeps a null coordinate and cannot
                    // lose here.
                    whiteHasLost = whiteCoord != null &&
                        board.CoordsAreSurrounded(whiteCoord);

                    blackHasLost = blackCoord != null &&
                        board.CoordsAreSurrounded(blackCoord);

                }

                if (whiteHasLost || blackHasLost)
                {
                    // Both queens surrounded at once is a draw; otherwise the surrounded side
                    // loses and the other wins.
                    if (whiteHasLost && blackHasLost == true)
                    {
                        zsOutcome = new ZeroSumGameOutcome();
                        zsOutcome.RecordResult(HivePlayerArmyType.White,
                            ZeroSumGameOutcome.Result.Draw);
                        zsOutcome.RecordResult(HivePlayerArmyType.Black,
                            ZeroSumGameOutcome.Result.Draw);
                    }
                    else
                    {

                        zsOutcome = new ZeroSumGameOutcome();
                        zsOutcome.RecordResult(HivePlayerArmyType.White,
                            whiteHasLost ? ZeroSumGameOutcome.Result.Lose : ZeroSumGameOutcome.Result.Win);
                        zsOutcome.RecordResult(HivePlayerArmyType.Black,
                            blackHasLost ? ZeroSumGameOutcome.Result.Lose : ZeroSumGameOutcome.Result.Win);
                    }
                }
            }


            if (zsOutcome == null)
            {
                // Check for no moves
                bool noMovesAvailable = true;
                // A draw when every player's last move was an automatic pass; one player with a
                // real move breaks it. An empty player list also leaves the flag true and gives a
                // draw.
                for (int i = 0; i < playerDatas.Count; i++)
                {
                    HivePlayerData player = playerDatas[i];
                    if (!player.LastMoveWasAutomaticallyPassed)
                    {
                        noMovesAvailable = false;
                        break;
                    }
                }

                if (noMovesAvailable)
                {
                    zsOutcome = new ZeroSumGameOutcome();
                    zsOutcome.RecordResult(HivePlayerArmyType.White,
                        ZeroSumGameOutcome.Result.Draw);
                    zsOutcome.RecordResult(HivePlayerArmyType.Black,
                        ZeroSumGameOutcome.Result.Draw);
                }
            }


            // Repetition is checked last, so a queen surrounded on the third repeat still gives a
            // win or loss rather than a draw.
            if (zsOutcome == null && numRepeatedPositions >= NUM_REPEATED_POSITIONS_TO_FORCE_DRAW)
            {
                // Draw by forced repetition
                zsOutcome = new ZeroSumGameOutcome();
                zsOutcome.RecordResult(HivePlayerArmyType.White,
                    ZeroSumGameOutcome.Result.Draw);
                zsOutcome.RecordResult(HivePlayerArmyType.Black,
                    ZeroSumGameOutcome.Result.Draw);
            }


            return zsOutcome;
        }


        #endregion


        #region Extra UI Fields

        /// <summary>
        /// The first piece placed on an empty board goes here without the player choosing a space,
        /// through StartPlacing.
        /// </summary>
        public static BoardCoord2D DEFAULT_STARTING_COORDS = BoardCoord2D.Get(0, 0);


        #endregion




        #region temporary 3d ness

        public static ControllerMapping controllerMapping;

        public void StartPlacing(HivePlayerController playerController, IHiveGamePiece piece)
        {
            // The piece is selected first, because PlacePiece and HighlightValidPlacements both
            // read it. An empty board places at once with no highlighting; otherwise legal
            // placements are highlighted and wait for the player.
            GameData.SelectedPiece = piece;

            if (GameData.Board.NumPieces == 0)
            {
                Logger.log(LogLevel.Info, "    There are no pieces on the board. Autoplacing " + piece);
                PlacePiece(playerController, DEFAULT_STARTING_COORDS);
            }
            else if (GameData.Board.NumPieces > 0)
            {
                HighlightValidPlacements();
                Logger.log(LogLevel.Info, "    All set up to place " + piece);
            }
        }

        public override IPlayer<HivePlayerData> PlayerIsDoneWithTurn()
        {
            // After base picks the next player, the selection and cursor are cleared and that
            // player is recorded as active directly, without the OnTurnEnd and OnTurnStart calls
            // that GiveTurnTo makes.
            IPlayer<HivePlayerData> nextPlayer = base.PlayerIsDoneWithTurn();
            GameData.SelectedPiece = null;
            GameData.Board.CursorEnabled = false;
            _activeHivePlayer = nextPlayer;
            _game.ClearInput(new GameTime());
            return nextPlayer;
        }


        public void konami_CodeEnteredRight(object sender, KonamiCodeEventArgs args)
        {
        }
        public void konami_CodeEnteredWrong(object sender, KonamiCodeEventArgs args)
        {
        }

        /// <summary>Given a pick color from a MiniMain in an unknown render
        /// mode, convert it to the correct object. </summary>
        public override IMousePickingResult DecodePick(Color pick)
        {
            // Base decoding takes priority; only picks it returns null for go to the Hive encoder.
            IMousePickingResult ret = base.DecodePick(pick);

            if (ret == null)
            {
                ret = HiveMousePickingEncoder.DecodePick(pick);
            }

            return ret;
        }

        public override bool ProcessCursorMovementOverHud(LogicalGamerIndex lgi, IMousePickingResult pickResult) 
        {
            bool ret = false;

            HiveMousePickingResult hivePick = pickResult as HiveMousePickingResult;
            // Returns true only when nothing is selected, the hovered tile has an army and a piece
            // type, the army is the active player's, and the hovering gamer is the active player.
            // In that case the piece type becomes the active player's SelectedStack; every other
            // case returns false.
            if (hivePick != null && GameData.SelectedPiece == null 
                && hivePick.ArmyType != null)// mouse over a tile
            {
                if (hivePick.PieceType != null
                    && hivePick.ArmyType == GameData.GetActivePlayerData().PlayerArmyType
                    && GameData.GetActivePlayer() != null 
                    && GameData.GetActivePlayer().Data.LogicalGamerIndex != null
                    && GameData.GetActivePlayer().Data.LogicalGamerIndex.Value == lgi)
                {
                    ((HivePlayerData)GameData.GetActivePlayer().Data).SelectedStack = hivePick.PieceType.Value;
                    ret = true;
                }
            }

            return ret;
        }

        public override void UnPauseSilently(LogicalGamerIndex lgi)
        {
            base.UnPauseSilently(lgi);
            // Stacks revealed while paused are hidden again on unpausing.
            StopShowingCoveredPieces();
        }

        public void Data_GameOverStateChanged(object sender, EventArgs e)
        {
            // Stacks are hidden on any game-over state change. Stats are updated only when the
            // game is over and was not aborted.
            StopShowingCoveredPieces();

            if (GameData.IsGameOver == true && !GameData.IsAborted)
            {
                HiveStats.UpdateStatsOnGameOver(this);
            }
        }

        public void StartShowingCoveredPieces()
        {
            this.SetHoverStateForAllHighTiles(true);
        }

        public void StopShowingCoveredPieces()
        {
            this.SetHoverStateForAllHighTiles(false);
        }

        public void StopShowingCoveredPiecesInstantly()
        {
            this.SetHoverStateForAllHighTiles(false, true);
        }

        private void SetHoverStateForAllHighTiles(bool setThemToBeHovered)
        {
            this.SetHoverStateForAllHighTiles(setThemToBeHovered, false);
        }

        private void SetHoverStateForAllHighTiles(bool setThemToBeHovered, bool instant)
        {
            // The flag records the request before any stack is touched. Only spaces with two or
            // more occupants are revealed or hidden, since a single piece has nothing beneath it.
            this.StacksAreBeingShown = setThemToBeHovered;
            foreach (KeyValuePair<BoardCoord2D, HiveSpace> pair in GameData.Board.SpacesDict)
            {
                HiveSpace space = pair.Value;
                if (space.NumOccupants > 1)
                {
                    if (setThemToBeHovered)
                    {
                        GameData.Board.StartRevealingStack(space.Occupants, space.Coord, instant);
                    }
                    else
                    {
                        GameData.Board.StopRevealingStack(space.Occupants, space.Coord, instant);
                    }
                }
            }

        }

        /// <summary>
        /// AllowShowingStacks is set true after each ply animation; StacksAreBeingShown mirrors the
        /// last hover request.
        /// </summary>
        public bool AllowShowingStacks;
        public bool StacksAreBeingShown;

        public void HighlightValidPlacements()
        {
            // Pooled list with room for 50 coordinates, filled by the selected piece's placement
            // rules and handed to the board as the highlighted moves, then returned to the pool.
            // GameData.SelectedPiece must already be set.
            BList<BoardCoord2D> validSpaces = Factory<BList<BoardCoord2D>>.Create(50);
            GameData.SelectedPiece.GetValidPlacements(GameData.Board,
                GameData.GameSettings, validSpaces);

            GameData.Board.SetPossibleMoves(validSpaces);

            validSpaces.Dispose();
        }

        public void HighlightValidMovements()
        {
            HivePlayerArmyType playerArmyType = (HivePlayerArmyType)GameData.GetActivePlayer().Data.PlayerArmyType;

            MovementRestriction movementRestriction;
            // Moves are computed from SpaceBeingMovedFrom for the active player's army; the out
            // value gives the reason for an empty result.
            AlreVan.GameCommon.IReadOnlyList<BoardCoord2D> validSpaces = GameData.SelectedPiece.GetValidMoves(GameData.Board, SpaceBeingMovedFrom,
                playerArmyType, out movementRestriction);

            GameData.Board.SetPossibleMoves(validSpaces);

            // A message appears only when no move exists and the restriction is a
            // HiveMovementRestriction with a text in RESTRICTION_STRINGS. Null, None or unlisted
            // restrictions stay silent.
            if (validSpaces.Count == 0 &&
                !(movementRestriction == null 
                || movementRestriction == MovementRestriction.None) &&
                movementRestriction is HiveMovementRestriction &&
                HiveMovementRestriction.RESTRICTION_STRINGS.ContainsKey(
                (HiveMovementRestriction)movementRestriction)
                )
            {

                string restrcitionString = HiveMovementRestriction.RESTRICTION_STRINGS[
                    (HiveMovementRestriction)movementRestriction];

                MessageBoxUtil.Notify(restrcitionString);
            }
        }

        public void ClearAllHighlights()
        {
            // Passing null clears every highlighted move on the board.
            GameData.Board.SetPossibleMoves(null);
        }

        public bool TryToPlacePiece(HivePlayerController playerController)
        {
            bool ret = false;

            Logger.log(LogLevel.Info, 
                this._activeHivePlayer.Data.PlayerArmyType + " trying to place piece " 
                + GameData.SelectedPiece + " at " + GameData.Board.CursorCoords);
            // The cursor is checked against the board's possible moves, which
            // HighlightValidPlacements sets. A rejected spot returns false and leaves the
            // selection and highlights as they were.
            if (GameData.Board.IsPossibleMove(GameData.Board.CursorCoords))
            {
                Logger.log(LogLevel.Info, this._activeHivePlayer.Data.PlayerArmyType + "    PLACING IS OK. Will place.");
                this.PlacePiece(playerController, GameData.Board.CursorCoords);
                ret = true;
            }
            else
            {
                Logger.log(LogLevel.Info, this._activeHivePlayer.Data.PlayerArmyType + "    COULD NOT PLACE PIECE THERE.");
            }

            return ret;
        }

        public void PlacePiece(
            HivePlayerController playerController, 
            IBoardCoord locationToPlacePiece)
        {
            // The pooled ply carries the target, cast to BoardCoord2D, and the selected piece
            // type. Cursor and highlights are cleared before the controller enacts it, and the ply
            // returns to the pool right after.
            HivePly_Placement ply = Factory<HivePly_Placement>.Create(
                    (BoardCoord2D)locationToPlacePiece);
            ply.PieceTypeToPlace = GameData.SelectedPiece.PieceType;

            this.GameData.Board.CursorEnabled = false;

            ClearAllHighlights();

            playerController.EnactPly(ply);
            ply.Dispose();


        }

        /// <summary>Modifies the board, but not any views.</summary>
        public static void PlacePieceForData(
            IBoardCoord locationToPlacePiece, 
            IHiveGamePiece pieceBeingPlaced,
            IBoard board,
            HivePlayerData activePlayerData)
        {
            // Adds the piece to the board, then removes it from the player's available tiles; no
            // view is touched.
            board.AddPiece(locationToPlacePiece, pieceBeingPlaced);
            activePlayerData.RemoveTileFromAvailableTiles(pieceBeingPlaced);
        }

        protected override void EnsureCursorEnabled()
        {
            // A missing cursor is moved to one of the active player's pieces. If none is found the
            // coordinates stay null, and the cursor is enabled anyway.
            if (this.GameData.Board.CursorCoords == null)
            {
                this.SetCursorToOneOfMySpaces();
            }

            if (!this.GameData.Board.CursorEnabled)
            {
                this.GameData.Board.CursorEnabled = true;
            }
        }

        public void SetCursorToOneOfMySpaces()
        {
            // Takes the first space, in dictionary order, whose top piece belongs to the active
            // player; covered pieces are not considered.
            foreach (KeyValuePair<BoardCoord2D, HiveSpace> pair in GameData.Board.SpacesDict)
            {
                HiveSpace space = pair.Value;
                IHiveGamePiece piece = (IHiveGamePiece) space.GetTopOccupant();

                if (piece != null && 
                    piece.Owner == _activeHivePlayer.Data.PlayerArmyType)
                {
                    GameData.Board.SetCursorLocation(space.Coord);
                    break;
                }
            }
        }

        public void MoveCursorInDirection(HexDirection direction)
        {
            // Does nothing until the cursor has a position; otherwise it moves the cursor one hex
            // step in the given direction.
            if (GameData.Board.CursorCoords != null)
            {
                BoardCoord2D newCursorCoord = HexSpace.CoordsInDirection(GameData.Board.CursorCoords, direction);
                GameData.Board.SetCursorLocation(newCursorCoord);
            }
        }

        /// <summary>Picks the piece up off the board in preparation for a move.</summary>
        public bool SelectPieceAtCursorForMovement()
        {
            bool ret = false;

            // The top piece on the cursor space becomes the selection and its space becomes the
            // origin. With no legal move the selection is cleared and false returned, though
            // SpaceBeingMovedFrom keeps that space. Empty or missing spaces return false without
            // changes.
            HiveSpace spaceToGrangFrom = GameData.Board.GetSpace(GameData.Board.CursorCoords);
            if (spaceToGrangFrom != null && spaceToGrangFrom.NumOccupants > 0)
            {
                IHiveGamePiece piece = (IHiveGamePiece)spaceToGrangFrom.GetTopOccupant();
                GameData.SelectedPiece = piece;
                this.SpaceBeingMovedFrom = spaceToGrangFrom;
                this.HighlightValidMovements();

                if (GameData.Board.HasPossibleMoves())
                {
                    ret = true;
                    GameData.Board.CursorEnabled = true;
                }
                else
                {
                    GameData.SelectedPiece = null;
                }
            }

            return ret;
        }

        public void MovePiece(
            HivePlayerController playerController,
            BoardCoord2D destinationToMovePieceTo)
        {
            // The origin comes from SpaceBeingMovedFrom, so SelectPieceAtCursorForMovement must
            // have run first. The pooled ply is enacted with the cursor and highlights already
            // cleared, then disposed.
            HiveSpace spaceGettingFrom = SpaceBeingMovedFrom;

            HivePly_Movement ply = Factory<HivePly_Movement>.Create(
                    spaceGettingFrom.Coord, destinationToMovePieceTo);

            this.GameData.Board.CursorEnabled = false;

            ClearAllHighlights();
            playerController.EnactPly(ply);
            ply.Dispose();
        }

        public bool TryToMovePiece(HivePlayerController playerController)
        {
            bool ret = false;

            Logger.log(LogLevel.Info, this._activeHivePlayer.Data.PlayerArmyType + " trying to move piece " + 
                GameData.SelectedPiece + " to " + GameData.Board.CursorCoords);
            // The cursor is checked against the moves set by HighlightValidMovements. A cursor
            // outside them returns false and keeps the selection.
            if (GameData.Board.IsPossibleMove(GameData.Board.CursorCoords))
            {

                MovePiece(playerController, GameData.Board.CursorCoords);
                ret = true;
            }

            return ret;
        }


        #endregion

        #region Save/Load State


        public override void WriteState(XmlWriter writer)
        {
            // Writes HiveBoardState > Board > Spaces, with one HexSpace per dictionary entry. Each
            // holds its coordinate and then a Pieces element with the occupants in list order.
            // Spaces without pieces still get an empty Pieces element, which LoadSpace skips. The
            // coordinate comes first because LoadSpace places pieces at the last coordinate read.
            writer.WriteStartElement("HiveBoardState");

            writer.WriteStartElement("Board");

            writer.WriteStartElement("Spaces");

            foreach (KeyValuePair<BoardCoord2D, HiveSpace> pair in GameData.Board.SpacesDict)
            {
                HiveSpace space = pair.Value;
                writer.WriteStartElement("HexSpace");
                space.Coord.writeXml(writer);

                writer.WriteStartElement("Pieces");

                for (int i = 0; i < space.Occupants.Count; i++)
                {
                    IHiveGamePiece piece = (IHiveGamePiece)space.Occupants[i];
                    piece.writeXml(writer);
                }

                writer.WriteEndElement();

                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.WriteEndElement();


            writer.WriteEndElement();
        }


        protected override void LoadState(XmlReader reader)
        {
            

            // Reads to the end of the stream, passing over an xml declaration and the wrapper
            // element. Board hands off to LoadBoard, which itself reads to the end, so this loop
            // ends once the board is loaded.
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        case "xml":
                            break;
                        case "HiveBoardState":
                            break;

                        case "Board":
                            LoadBoard(reader);
                            break;
                        default:
                            Logger.log(LogLevel.Error, "While trying to load Hive game state, could not understand node name: " + reader.Name);
                            break;
                    }
                }
            }

        }

        private void LoadBoard(XmlReader reader)
        {
            // The board is emptied before any space is read, so loading replaces its contents
            // rather than adding to them.
            GameData.Board.Reset();

            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {

                        case "Spaces":
                            // Loops until the Spaces end tag. Each non-end node starts LoadSpace,
                            // which returns on the HexSpace end tag, and that end tag is stepped
                            // over with Read. The first call starts on the Spaces element itself
                            // and reads forward into the first HexSpace.
                            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != "Spaces")
                            {
                                if (reader.NodeType != XmlNodeType.EndElement)
                                {
                                    LoadSpace(reader);
                                }
                                else
                                {
                                    reader.Read();
                                }
                            }
                            break;

                        default:
                            Logger.log(LogLevel.Error, "While trying to load Hive board, could not understand node name: " + reader.Name);
                            break;
                    }
                }
            }
        }
        

        private void LoadSpace(XmlReader reader)
        {
            // The coordinate stays at (0,0) until a BoardCoord2D node is read; pieces met before
            // any coordinate would be added at the origin.
            BoardCoord2D coord = BoardCoord2D.Get(0, 0);
            
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement &&
                reader.Name == "HexSpace"))
            {
                if (reader.NodeType != XmlNodeType.EndElement)
                {
                    switch (reader.Name)
                    {
                        case "HexSpace":
                            break;

                        case "BoardCoord2D":
                            coord = BoardCoord2D.loadXml(reader);
                            break;

                        case "Pieces":
                            // An empty Pieces element has no children or end tag, so it is
                            // skipped. Otherwise each loadXml call must move the reader past its
                            // piece, and pieces are added in file order until the Pieces end tag.
                            if (reader.IsEmptyElement)
                            {
                                break;
                            }
                            reader.Read();//read in pieces nodes
                            while (reader.NodeType != XmlNodeType.EndElement)
                            {
                                IHiveGamePiece piece = HiveGamePiece.loadXml(reader);
                                GameData.Board.AddPiece(coord, piece);
                            }
                            
                            break;

                        default:
                            Logger.log(LogLevel.Error, "While trying to load a HexSpace on a Hive board, could not understand node name: " + reader.Name);
                            break;
                    }
                }
            }
        }


        #endregion

        #region Steam Depricated Methods

        public override void SteamUserStatsReceivedEventHandler(Object sender, UserStatsReceivedEventArgs args)
        {
            base.SteamUserStatsReceivedEventHandler(sender, args);


            // Refreshes user stats only when resultCode is 1 and the event matches this app and
            // the current user; the base handler runs first in every case.
            if (args.resultCode == 1 &&
                args.gameId == Steam.GetAppID() &&
                args.steamUserId == Steam.GetUserAccountID())
            {
                HiveStats.RefreshAllUserStats();
            }
        }

        public override void SteamGlobalStatsReceivedEventHandler(Object sender, GlobalStatsReceivedEventArgs args)
        {
            base.SteamGlobalStatsReceivedEventHandler(sender, args);

            // Global stats follow the same rule, matching only resultCode 1 and this app, with no
            // user check.
            if (args.resultCode == 1 &&
                args.gameId == Steam.GetAppID())
            {
                HiveStats.RefreshAllGlobalStats();
            }
        }

        protected override void SendUpdatedServerDetailsToSteam()
        {
            // Publishes a two-player, unprotected server. Its name is built from the players, such
            // as "P1 vs P2 started:" plus the start time. The map name comes from the optional
            // pieces: Ladybug and Pillbug give "Hive with Ladybug, Pillbug", none gives "Standard
            // Hive", and tournament rules append " (Tournament Rules)".
            Steam.GameServer.SetMaxPlayerCount(2);
            Steam.GameServer.SetPasswordProtected(false);
            Steam.GameServer.SetBotPlayerCount(0); // optional, won't get your server listed if it says it's populated while it's still in a lobby

            StringBuilder newServerName = new StringBuilder();
            for (int i = 0; i < this.GameData.Players.Count; i++)
            {
                IPlayer<HivePlayerData> player = this.GameData.Players[i];

                if (newServerName.Length > 0)
                {
                    newServerName.Append(" vs ");
                }
                newServerName.Append(player.Data.DisplayName);
            }

            newServerName.Append(" started:");
            newServerName.Append(this.GameData.TimeStarted.ToString());

            Steam.GameServer.SetServerName(newServerName.ToString());

            String mapName = "";

            List<string> optionalPiecesUsed = new List<string>();
            if (GameData.GameSettings.LadybugEnabled)
            {
                optionalPiecesUsed.Add("Ladybug");
            }
            if (GameData.GameSettings.MosquitoEnabled)
            {
                optionalPiecesUsed.Add("Mosquito");
            }
            if (GameData.GameSettings.PillbugEnabled)
            {
                optionalPiecesUsed.Add("Pillbug");
            }

            if (optionalPiecesUsed.Count > 0)
            {
                mapName = "Hive with " + string.Join(", ", optionalPiecesUsed);
            }
            else
            {
                mapName = "Standard Hive";
            }

            if (GameData.GameSettings.TournamentRules)
            {
                mapName += " (Tournament Rules)";
            }


            Steam.GameServer.SetMapName(mapName);
        }
        #endregion
    }

}
