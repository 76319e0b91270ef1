/*
 * Provides the two-seat lobby for local Hive games and decides which physical input, gamepad or
 * keyboard and mouse, each logical gamer may use. Each time the screen is enabled it rebuilds both
 * slots and hooks their enter and leave events. Those events, like the enabling itself, call
 * UpdateInputAllowances, which maps logical gamers to connected pad indices. OnFinished resets the
 * game, can remap a gamer once more when at least two pads are connected, and then registers the
 * white and black players in that order.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Lobbies;

namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// A splash screen for local multiplayer games.
    /// </summary>
    public class HiveLocalMultiplayerLobbyScreen : LobbyScreen<HiveGameData, HiveGameSettings, HivePlayerData>
    {
        private static string BG_IMAGE = "Textures/small_hexes_bg";
        private static string BG_MUSIC = HiveSound.Brown.ToString();
        /// <summary>
        /// Passed as both slot-count arguments to the base lobby, so exactly two occupied slots are
        /// needed.
        /// </summary>
        private static int MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY = 2;


        private LocalPlayer<HivePlayerData, HivePlayerArmyType> whitePlayer;                            /// A local player representing an HivePlayerArmyType.White
        private LocalPlayer<HivePlayerData, HivePlayerArmyType> blackPlayer;                            /// A local player representing an HivePlayerArmyType.Black        
        private LobbyPlayerSlot_LocalPlayer slotOne;                                                    /// Occupant in slot one.
        private LobbyPlayerSlot_LocalPlayer slotTwo;                                                    /// Occupant in slot two.
        
        
        /// <summary>
        /// Set some variables: Initialize the UI for this screen. Add image fullscreen backdrop.
        /// </summary>
        public HiveLocalMultiplayerLobbyScreen(Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
            : base(game, BG_MUSIC, MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY, MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY)
        {
            // BG Textures.            
            BackgroundLayer.AddView(new SimpleTextureView(BG_IMAGE) { HorizontalPercent = -1, VerticalPercent = 1 });

            // Hive logo.
            ForegroundLayer.AddView(new SimpleTextureView("Textures/hivelogo_fancy") { HorizontalPercent = 0.25f, Dock = Dock.Top });
        }

        
        /// <summary>
        /// Add some slots and a player to the lobby if it is now enabled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            if (Enabled)
            {
                // Clearing first keeps re-enabling the screen from stacking extra slots.
                ClearSlots();

                slotOne = new LobbyPlayerSlot_LocalPlayer(LogicalGamerIndex.One);
                // Slot one starts occupied and slot two starts empty, so the first allowance pass
                // takes the one-occupied branch.
                slotOne.IsOccupied = true;
                slotOne.OnPlayerLeftSlot += OnPlayerLeftSlot;
                slotOne.OnPlayerEnteredSlot += OnPlayerEnteredSlot;
                AddSlot(slotOne);

                slotTwo = new LobbyPlayerSlot_LocalPlayer(LogicalGamerIndex.Two);
                slotTwo.OnPlayerLeftSlot += OnPlayerLeftSlot;
                slotTwo.OnPlayerEnteredSlot += OnPlayerEnteredSlot;
                AddSlot(slotTwo);
                
                // Add local player one as a white player.
                whitePlayer = new LocalPlayer<HivePlayerData, HivePlayerArmyType>(HivePlayerArmyType.White);
                // Both players are only created here; their gamer indices, controllers and
                // registration are set in OnFinished.
                blackPlayer = new LocalPlayer<HivePlayerData, HivePlayerArmyType>(HivePlayerArmyType.Black);

                // Needs slotOne and slotTwo to be assigned, because it reads their occupancy.
                UpdateInputAllowances();
            }
            base.OnEnabledChanged(sender, args);
        }


        private void OnPlayerLeftSlot(object sender, PlayerSlotArgs e)
        {
            UpdateInputAllowances();
        }


        private void OnPlayerEnteredSlot(object sender, PlayerSlotArgs e)
        {
            UpdateInputAllowances();
        }


        private void UpdateInputAllowances()
        {
            // The scan gives three results. firstFreePlayerIndex is the lowest connected pad.
            // availableGamepad is the lowest connected pad not mapped to gamer One or Two.
            // disconnectedGamepad is the lowest index with no pad. For example, with pads on 0 and
            // 1 and gamers One→0 and Two→1, the results are first=0, available=none,
            // disconnected=2, and count=2.
            int numConnectedGamepads = 0;
            PlayerIndex? firstFreePlayerIndex = null;
            PlayerIndex? disconnectedGamepad = null;
            PlayerIndex? availableGamepad = null;
            for (int i = 0; i < 4; ++i)
            {
                GamePadState gamepadState = Microsoft.Xna.Framework.Input.GamePad.GetState((PlayerIndex)i);
                if (gamepadState.IsConnected)
                {
                    if (!firstFreePlayerIndex.HasValue)
                    {
                        firstFreePlayerIndex = (PlayerIndex)i;
                    }
                    if (!availableGamepad.HasValue &&
                        (int)LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One) != i &&
                        (int)LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two) != i)
                    {
                        availableGamepad = (PlayerIndex)i;
                    }
                    numConnectedGamepads++;
                }
                else if (!disconnectedGamepad.HasValue)
                {
                    disconnectedGamepad = (PlayerIndex)i;
                }
            }

            // True only when exactly one slot is occupied.
            if (slotOne.IsOccupied ^ slotTwo.IsOccupied)
            {
                LogicalGamerIndex logicalGamer = LogicalGamerIndex.One;
                LogicalGamerIndex freeGamer = LogicalGamerIndex.Two;
                if (slotOne.IsOccupied)
                {
                    logicalGamer = LogicalGamerIndex.One;
                    freeGamer = LogicalGamerIndex.Two;
                }
                else if (slotTwo.IsOccupied)
                {
                    logicalGamer = LogicalGamerIndex.Two;
                    freeGamer = LogicalGamerIndex.One;
                }
                // The occupied gamer's mode is read at its current index before any remapping, and
                // it is written back at its possibly new index below, so the gamer keeps its mode
                // while moving.
                InputMode logicalInputMode = InputHelper.GamePads[LogicalGamer.GetPlayerIndex(logicalGamer)].InputMode;
                InputMode freeInputMode = InputMode.KeyboardAndMouse;
                if (numConnectedGamepads > 0)
                {
                    // Gamepads are connected: hand the free gamer a player index of its own.
                    if (logicalInputMode == InputMode.KeyboardAndMouse && disconnectedGamepad.HasValue)
                    {                        
                        LogicalGamer.SetPlayerIndex(logicalGamer, disconnectedGamepad.Value);
                        LogicalGamer.SetPlayerIndex(freeGamer, firstFreePlayerIndex.Value);
                    }
                    else
                    {
                        if (availableGamepad.HasValue)
                        {
                            LogicalGamer.SetPlayerIndex(freeGamer, availableGamepad.Value);
                        }
                        else if (disconnectedGamepad.HasValue)
                        {
                            LogicalGamer.SetPlayerIndex(freeGamer, disconnectedGamepad.Value);
                        }
                    }
                    // If the occupied gamer uses keyboard and mouse, the free gamer is limited to
                    // a gamepad. Otherwise it may use either.
                    freeInputMode = (logicalInputMode == InputMode.KeyboardAndMouse) ? InputMode.GamePad : InputMode.GamePadOrKeyboard;
                }
                // Both lookups use the mapping as just updated, not the indices read at the start.
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(logicalGamer)].AllowedInputModes = logicalInputMode;
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(freeGamer)].AllowedInputModes = freeInputMode;
            }
            else if (!slotOne.IsOccupied && !slotTwo.IsOccupied)
            {
                // With nobody seated, both gamers may use either input.
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].AllowedInputModes = InputMode.GamePadOrKeyboard;
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].AllowedInputModes = InputMode.GamePadOrKeyboard;
            }
            else
            {
                // With both seats taken, each gamer is locked to the mode it is currently using.
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].AllowedInputModes = InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].InputMode;
                InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].AllowedInputModes = InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].InputMode;
            }

            // Just always give the third and fourth player gamepad only.
            List<PlayerIndex> remainingIndices = new List<PlayerIndex> { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
            // Whatever two indices are left over after removing the ones held by gamers One and
            // Two go to gamers Three and Four, limited to gamepad.
            remainingIndices.Remove(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
            remainingIndices.Remove(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two));
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Three, remainingIndices[0]);
            LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Four, remainingIndices[1]);
            InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Three)].AllowedInputModes = InputMode.GamePad;
            InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Four)].AllowedInputModes = InputMode.GamePad;
        }


        /// <summary>
        /// Start the game.
        /// </summary>
        public override void OnFinished()
        {
            // Reinitialize game.
            Game.Controller.NewGame(false);

            // Check to see if we can swap input modes around.
            List<PlayerIndex> availablePlayerIndices = new List<PlayerIndex>();
            for (int i = 0; i < 4; ++i)
            {
                GamePadState gamepadState = Microsoft.Xna.Framework.Input.GamePad.GetState((PlayerIndex)i);
                if (gamepadState.IsConnected)
                {
                    availablePlayerIndices.Add((PlayerIndex)i);
                }
            }

            // Remapping happens only when at least two pads are connected. The gamer that cannot
            // use the missing input moves to the lowest connected pad not held by the other gamer
            // and is then allowed either mode. At most one gamer is moved.
            if (availablePlayerIndices.Count >= 2)
            {
                if (!InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].AllowedToUseGamePad)
                {
                    availablePlayerIndices.Remove(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two));
                    LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, availablePlayerIndices[0]);
                    InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One)].AllowedInputModes = InputMode.GamePadOrKeyboard;
                }
                else if (!InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].AllowedToUseKeyboardAndMouse)
                {
                    availablePlayerIndices.Remove(LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
                    LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Two, availablePlayerIndices[0]);
                    InputHelper.GamePads[LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two)].AllowedInputModes = InputMode.GamePadOrKeyboard;
                }
            }


            // Add some players.
            HivePlayerArmyType.White.ClaimArmyType(HivePlayerArmyType.White);
            // White is always gamer One and black is always gamer Two, matching the slot order.
            // White is added before black.
            whitePlayer.Data.LogicalGamerIndex = LogicalGamerIndex.One;
            whitePlayer.Controller = new HiveLocalPlayerController(whitePlayer, (HiveController)Game.Controller);
            Game.Data.AddPlayer(whitePlayer);

            HivePlayerArmyType.Black.ClaimArmyType(HivePlayerArmyType.Black);
            blackPlayer.Data.LogicalGamerIndex = LogicalGamerIndex.Two;
            blackPlayer.Controller = new HiveLocalPlayerController(blackPlayer, (HiveController)Game.Controller);
            Game.Data.AddPlayer(blackPlayer);

            // Continue on, start the game. Call base function for starting the game, stopping music, using the context lighting effect.
            base.OnFinished();
            Game.Controller.SetGameType("Local Multiplayer");
            // Goes on to the multiplayer game settings screen, not directly into play.
            Game.Data.NextScreenIdentifier = HiveScreenIdentifier.GameSettingsScreen_Multi;
        }
    }
}
