/*
 * Turns one local player's gamepad, keyboard and mouse input into Hive turn actions and camera
 * movement, and runs the rematch handshake through a dialog. Each Update dispatches on
 * Player.Data.TurnMode. In the choosing modes selectPieceToPlace or selectPieceToMove lead into
 * PlacingPiece or MovingPiece, and B, Back or a right-click lead back. The controller's
 * TryToPlacePiece and TryToMovePiece do the actual board changes. Rematch events are subscribed in
 * the constructor and removed in Dispose, and both handlers share the dialog's RematchState.
 */
using System;
using System.Linq;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Animations;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.BoardGameCommon;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon.FakeNunit;

namespace AlreVan.BoardGames.Hive
{
	public class HiveLocalPlayerController : HivePlayerController
	{
		/// <summary>
		/// A single dialog is reused for every rematch round. Its RematchState holds the handshake:
		/// None, WaitingForOpponent when the local player asked first, or OpponentWaiting when the
		/// opponent asked first.
		/// </summary>
		RematchDialog _rematchDialog;

		/// <summary>
		/// Holds the cursor position from the previous frame of a middle-button drag. Each
		/// movement's delta is measured against it, and then it is overwritten.
		/// </summary>
		private Vector2 _prevMousePosition = Vector2.Zero;
		
		/// <summary>
		/// Kept so that Dispose removes the handlers from the same controller instance they were
		/// added to.
		/// </summary>
		HiveController gameController;
		private bool GodMode { get; set; }

		public HiveLocalPlayerController(IPlayer<HivePlayerData> player, HiveController gameController)
			: base(player, gameController)
		{
			GodMode = false;
			_rematchDialog = new RematchDialog();
			// While these subscriptions exist, the controller's events hold references to this
			// object. Dispose removes them.
			gameController.RematchRequested += new EventHandler<EventArgs>(gameController_RematchRequested);
			gameController.RematchDeclined += new EventHandler<EventArgs>(gameController_RematchDeclined);

			this.gameController = gameController;
		}

		public override void Dispose()
		{
			base.Dispose();
			gameController.RematchRequested -= gameController_RematchRequested;
			gameController.RematchDeclined -= gameController_RematchDeclined;
		}

		/// <summary>
		/// A rematch starts only when both sides have asked. For example, the opponent asks while
		/// the state is None, so the state becomes OpponentWaiting and the dialog opens. Then the
		/// local player asks, so the state returns to None and StartRematch runs. A repeated
		/// request in the same state matches no case and does nothing.
		/// </summary>
		void gameController_RematchRequested(object sender, EventArgs e)
		{
			// The sender must be an IPlayer, or the cast throws. Players are told apart only by
			// GamerTag.
			if (((IPlayer)sender).Data.GamerTag != Player.Data.GamerTag) // opponent has requested a rematch
			{
				switch (_rematchDialog.RematchState)
				{
					case RematchState.None:
						_rematchDialog.RematchState = RematchState.OpponentWaiting;
						GameBase.Game.CurrentScreen.ShowDialog(_rematchDialog, Player.Data.LogicalGamerIndex.Value);
						break;
					case RematchState.WaitingForOpponent:
						_rematchDialog.Close();
						_rematchDialog.RematchState = RematchState.None;
						this.GameController.StartRematch();
						break;
				}
			}
			else // local player has requested a rematch
			{
				switch (_rematchDialog.RematchState)
				{
					case RematchState.None:
						_rematchDialog.RematchState = RematchState.WaitingForOpponent;
						GameBase.Game.CurrentScreen.ShowDialog(_rematchDialog, Player.Data.LogicalGamerIndex.Value);
						break;
					case RematchState.OpponentWaiting:
						_rematchDialog.RematchState = RematchState.None;
						this.GameController.StartRematch();
						break;
				}
			}
		}

		/// <summary>
		/// Any decline from either side resets the handshake to None and closes the dialog. The
		/// exception is when the state is already None, because then no dialog is open.
		/// </summary>
		void gameController_RematchDeclined(object sender, EventArgs e)
		{
			if (((IPlayer)sender).Data.GamerTag != Player.Data.GamerTag) // opponent has declined a rematch
			{
				switch (_rematchDialog.RematchState)
				{
					case RematchState.None:
						break;
					case RematchState.WaitingForOpponent:
						_rematchDialog.RematchState = RematchState.None;
						_rematchDialog.Close();
						break;
					case RematchState.OpponentWaiting:
						_rematchDialog.RematchState = RematchState.None;
						_rematchDialog.Close();
						break;
				}
			}
			else // local player has declined a rematch
			{
				switch (_rematchDialog.RematchState)
				{
					case RematchState.WaitingForOpponent:
						_rematchDialog.RematchState = RematchState.None;
						_rematchDialog.Close();
						break;
					case RematchState.OpponentWaiting:
						_rematchDialog.RematchState = RematchState.None;
						_rematchDialog.Close();
						break;
				}
			}
		}


		/// <summary>
		/// The turn opens in placement mode. If the selected stack is empty, the selection moves
		/// right so that a stack with pieces can be chosen. If nothing can be placed at all, the
		/// turn falls back to move mode. base.OnTurnStart runs only after the mode is settled.
		/// </summary>
		public override void OnTurnStart()
		{
			Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToPlace;
			if (Player.Data.TilesForPlacement[(int)Player.Data.SelectedStack].Count == 0)
			{
				Player.Data.CycleSelectedRight();
			}
			else
			{
				Player.Data.CycleSelected(0);
			}
			if (!CanPlaceAPiece())
			{
				Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToMove;
			}
			base.OnTurnStart();
		}

		/// <summary>
		/// Handles two exclusive camera modes. While the middle mouse button is held, drag
		/// navigation runs. Otherwise Home resets the camera, and arrow keys or the spare
		/// thumbstick rotate it.
		/// </summary>
		void HandleCameraInput(GameTime gameTime)
		{
			GamePadHelper helper = InputHelper.GamePads[LogicalGamer.GetPlayerIndex(Player.Data.LogicalGamerIndex.Value)];

			if (helper.WasMousePressed(MouseButton.Middle))
			{
				if (InputHelper.CursorPosition != null)
				{
					// A drag starts only when a cursor position is known, since every later delta
					// is measured from it.
					_inMouseNav = true;
					_prevMousePosition = (Vector2)InputHelper.CursorPosition;
				}
			}

			if (_inMouseNav)
			{
				if (helper.WasMouseReleased(MouseButton.Middle))
				{
					// On the release frame, the _inMouseNav check just below is now false, so that
					// frame applies no rotation.
					_inMouseNav = false;
				}

				if (_inMouseNav && helper.WasMouseMoved())
				{
					if (InputHelper.CursorPosition != null)
					{
						Vector2 delta = _prevMousePosition - (Vector2)InputHelper.CursorPosition;
						_prevMousePosition = (Vector2)InputHelper.CursorPosition;
						
						// Movement is scaled to screen fractions, so dragging across the full
						// target width turns the camera by π. For example, moving from x=100 to
						// x=740 on a 1280-wide target gives delta.X = -640, a fraction of -0.5,
						// and YawBy(+π/2).
						Vector2 deltaAsPerc = delta / new Vector2(GameBase.TargetScreenSize.Width, GameBase.TargetScreenSize.Height);
						
						GameController.PrimaryCamera.YawBy(-deltaAsPerc.X * MathHelper.Pi);
						GameController.PrimaryCamera.PitchBy(deltaAsPerc.Y * MathHelper.Pi);
					}
				}
			}
			else // (!_inMouseNav)
			{
				if (helper.WasKeyPressed(Keys.Home))
				{
					// Home animates pitch to -π/4 and yaw to 0 over half a second. It targets the
					// active screen's camera rather than GameController.PrimaryCamera.
					SingleFromToByAnimation anim1 = Factory<SingleFromToByAnimation>.Create();
					anim1.To = -MathHelper.PiOver4;
					anim1.TargetProperty = "Pitch";
					anim1.Duration = TimeSpan.FromSeconds(.5);
					GameBase.AnimationManager.StartAnimation(anim1, GameController.GameData.ActiveScreen.PrimaryCamera);

					SingleFromToByAnimation anim2 = Factory<SingleFromToByAnimation>.Create();
					anim2.To = 0;
					anim2.TargetProperty = "Yaw";
					anim2.Duration = TimeSpan.FromSeconds(.5);
					GameBase.AnimationManager.StartAnimation(anim2, GameController.GameData.ActiveScreen.PrimaryCamera);
				}

				// Rotation uses whichever thumbstick is not the movement stick: the right one if
				// movement is on the left, otherwise the left one.
				var whereIsTheEasyMovementThumbstick = Thumbstick.Left;
				if (helper.GetMovementThumbstick() == Thumbstick.Left)
				{
					whereIsTheEasyMovementThumbstick = Thumbstick.Right;
				}

				// keyboard + thumbstick -- when in keyboard/mouse mode, user can't rotate the camera with their right thumbstick.
				Vector2 kbmVector2 = Vector2.Zero;

				if (helper.ThumbstickMovementIsSignificant(whereIsTheEasyMovementThumbstick))
				{
					// The vector is in degrees for this frame. At 60 fps, dt is about 0.0167, so
					// full deflection adds about 0.75 degrees per frame.
					Vector2 theightstuff = helper.GetThumbstickState(whereIsTheEasyMovementThumbstick);
					float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

					// we need to bump it up to 45 degrees of rotation in one second -
					// this value is arbitrary and based off of launching the game the first time and rotating and saying,
					// "well, this feels good to me."
					kbmVector2 += theightstuff * dt * 45;
				}

				// Each arrow key adds the same 45 degrees per second on its axis. Opposite keys
				// cancel out, and the keys sum with any thumbstick input.
				if (helper.IsDown(Keys.Up))
				{
					float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
					kbmVector2 += (new Vector2(0, dt * 45));
				}
				if (helper.IsDown(Keys.Down))
				{
					float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
					kbmVector2 += new Vector2(0, -dt * 45);
				}
				if (helper.IsDown(Keys.Left))
				{
					float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
					kbmVector2 += new Vector2(dt * 45, 0);
				}
				if (helper.IsDown(Keys.Right))
				{
					float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
					kbmVector2 += new Vector2(-dt * 45, 0);
				}

				// Only this path checks for a missing camera. The drag path and the Home animation
				// use the camera without this check.
				if (GameController.PrimaryCamera != null)
				{
					if (Math.Abs(kbmVector2.X) > 0 || Math.Abs(kbmVector2.Y) > 0)
					{
						// The accumulated values are converted from degrees to radians here. Y is
						// negated, so Up (+Y) pitches by a negative angle, and Left (+X) yaws
						// positively.
						GameController.PrimaryCamera.YawBy(MathHelper.ToRadians(kbmVector2.X));
						GameController.PrimaryCamera.PitchBy(MathHelper.ToRadians(-kbmVector2.Y));
					}
				}
			}
		}

		/// <summary>
		/// Loads a saved position, then rebuilds the cursor bounds and raises the
		/// ply-animation-finished notification. After that, the turn is handed straight to the
		/// black player.
		/// </summary>
		private void LoadAIBenchmark(string fileName)
		{
			MessageBoxUtil.Notify("Loading AI benchmarking file: " + fileName);
			GameController.LoadGameFromUnitTestFile(fileName);
			
			GameController.RecalculateCursorBoundaries();

			GameController.GameData.FirePlyAnimationFinished();

			// the black player always takes the turn after loading the file
			IPlayer<HivePlayerData> blackPlayer =
				(IPlayer<HivePlayerData>)GameController.GameData.GetPlayerByPlayerArmyType(HivePlayerArmyType.Black);
			GameController.GiveTurnTo(blackPlayer);
		}

		/// <summary>
		/// Stays true from middle-button press to release. While it is set, keyboard and stick
		/// rotation and HUD hover processing are skipped.
		/// </summary>
		private bool _inMouseNav;

		/// <summary>
		/// Nothing runs while the game is paused. After game over, only camera input runs.
		/// Otherwise this method handles camera input, then turn input by mode, then own-turn
		/// shortcuts and mouse picking.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			if (!GameController.GameData.IsPaused && !GameController.GameData.IsGameOver)
			{
				GamePadHelper helper = InputHelper.GamePads[LogicalGamer.GetPlayerIndex(Player.Data.LogicalGamerIndex.Value)];

				// In a local game where the active player is a local human, an inactive player's
				// controller skips the camera. This stops two local controllers from both driving
				// it at once.
				if (Player.Data.TurnMode != TurnMode.Inactive || GameController.IsNetworkGame || !GameController.GameData.GetActivePlayer().IsLocalHuman)
				{
					HandleCameraInput(gameTime);
					if (!_inMouseNav)
					{
						if (helper.AllowedToUseKeyboardAndMouse)
						{
							ProcessMouseCursorMovement_HudOnly();
						}
					}

				}

				// While stacks are shown, this return skips all turn input, shortcuts and mouse
				// clicks.
				if (GameController.StacksAreBeingShown)
				{
					return;
				}

				// Active is handled exactly like ChoosingPieceToPlace.
				if (Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToPlace || Player.Data.TurnMode == TurnMode.Active)
				{
					if (helper.WasButtonPressed(Buttons.A) || helper.WasKeyPressed(Keys.Enter))
					{
						selectPieceToPlace(Player.Data.SelectedStack);
					}
					else if (helper.WasButtonPressed(Buttons.B) || helper.WasKeyPressed(Keys.Back))
					{
						// Switching to move mode is refused until the Queen is on the board.
						if (Player.Data.QueenHasBeenPlaced)
						{
							GameController.SetCursorToOneOfMySpaces();

							GameController.GameData.SelectedPiece = null;

							Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToMove;
							Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " switching to ChoosingPieceToMove mode");
						}
						else
						{
							Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " tried to switch to choosing a piece to move, but can't yet. Their queen has not been placed.");
							MessageBoxUtil.Notify("You can't move any placed-pieces until you place your Queen.");
						}
					}
					else
					{


						// Up on the D-pad or stick counts as "left" in stack cycling, and Down
						// counts as "right". Tab cycles right and Shift+Tab cycles left. If both
						// directions arrive in the same frame, nothing happens.
						bool leftPressed = helper.WasButtonPressed(Buttons.DPadUp) || helper.WasButtonPressed(Buttons.LeftThumbstickUp);
						bool rightPressed = helper.WasButtonPressed(Buttons.DPadDown) || helper.WasButtonPressed(Buttons.LeftThumbstickDown);

						leftPressed |= helper.WasKeyPressed(Keys.NumPad8);
						rightPressed |= helper.WasKeyPressed(Keys.NumPad2);

						if (helper.IsShiftDown())
						{
							leftPressed |= helper.WasKeyPressed(Keys.Tab);
						}
						else
						{
							rightPressed |= helper.WasKeyPressed(Keys.Tab);
						}

						if (leftPressed && !rightPressed)
						{
							Player.Data.CycleSelectedLeft();
						}
						else if (rightPressed && !leftPressed)
						{
							Player.Data.CycleSelectedRight();
						}
					}
				}
				else if (Player.Data.TurnMode == HiveTurnMode.PlacingPiece)
				{
					if (helper.WasButtonPressed(Buttons.B) || helper.WasKeyPressed(Keys.Back))
					{
						GameController.GameData.Board.CursorEnabled = false;
						GameController.ClearAllHighlights();
						Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToPlace;
						Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " switching to ChoosingPieceToPlace mode");
					}
					else if (helper.WasButtonPressed(Buttons.A) || helper.WasKeyPressed(Keys.Enter))
					{
						// If the cursor is not on a valid space, only a hint is shown and the mode
						// stays PlacingPiece.
						if (!GameController.TryToPlacePiece(this))
						{
							MessageBoxUtil.Notify("Select a highlighted space to place the piece.");
						}
					}
					else
					{
						GameController.ProcessCursorMovement(Player.Data.LogicalGamerIndex.Value, gameTime);
					}
				}
				else if (Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToMove)
				{
					if (helper.WasButtonPressed(Buttons.B) || helper.WasKeyPressed(Keys.Back))
					{
						// Going back to placement needs a legal placement. The message tells apart
						// running out of tiles from having no free spot.
						if (!CanPlaceAPiece())
						{
							Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " tried to switch to ChoosingPieceToPlace mode, but there were no pieces left to place.");
							if (Player.Data.OutOfTiles)
							{
								MessageBoxUtil.Notify("No tiles left to place. Please move an already-placed tile.");
							}
							else
							{
								MessageBoxUtil.Notify("There are no available spots to place a new tile.\n\nPlease move a tile that's already in the Hive.");
							}
						}
						else
						{
							GameController.GameData.Board.CursorEnabled = false;
							Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToPlace;
							Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " switching from ChoosingPieceToMove to ChoosingPieceToPlace");
						}
					}
					else if (helper.WasButtonPressed(Buttons.A) || helper.WasKeyPressed(Keys.Enter))
					{
						selectPieceToMove();
					}
					else
					{
						GameController.ProcessCursorMovement(Player.Data.LogicalGamerIndex.Value, gameTime);
					}
				}
				else if (Player.Data.TurnMode == HiveTurnMode.MovingPiece)
				{
					// Cancelling a move drops the selected piece and its highlights and returns to
					// move selection.
					if (helper.WasButtonPressed(Buttons.B) || helper.WasKeyPressed(Keys.Back))
					{
						GameController.GameData.Board.CursorEnabled = false;
						GameController.GameData.SelectedPiece = null;
						GameController.ClearAllHighlights();
						Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToMove;
						Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " switching back from MovingPiece to ChoosingPieceToMove.");
					}
					else if (helper.WasButtonPressed(Buttons.A) || helper.WasKeyPressed(Keys.Enter))
					{
						if (!GameController.TryToMovePiece(this))
						{
							MessageBoxUtil.Notify("Select a highlighted space to move the piece.");
						}
					}
					else
					{
						GameController.ProcessCursorMovement(Player.Data.LogicalGamerIndex.Value, gameTime);
					}
				}

				if (Player.Data.IsMyTurn)
				{
					// These shortcuts work only on this player's own turn.
					if (helper.WasPressed(Buttons.LeftShoulder))
					{
						GameController.GameData.CycleDisplayMode();
					}

					if (helper.WasPressed(Buttons.Y) || helper.WasKeyPressed(Keys.F1))
					{
						if (!GameController.GameData.IsPaused)
						{
							GameController.Pause(Player.Data.LogicalGamerIndex.Value);
							GameController.ShowRulesDialog(Player.Data.LogicalGamerIndex.Value);
						}
					}
				}

				if (Player.Data.IsMyTurn)
				{
					if (helper.WasMouseReleased(MouseButton.Left))
					{
						// A null result means the click landed on nothing pickable.
						HiveMousePickingResult result = HiveMousePickingEncoder.DecodePick(InputHelper.PickValue);
						if (result != null)
						{
							//result will be either a space or an unplaced piece. if its a space, handle it as such.
							if (result.BoardCoord != null)
							{
								// In any choosing mode, clicking a board space tries to pick up
								// the piece there for movement. This happens even while the player
								// is choosing a piece to place.
								if (Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToPlace || Player.Data.TurnMode == TurnMode.Active || Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToMove)
								{
									GameController.GameData.Board.SetCursorLocation(result.BoardCoord);
									selectPieceToMove();
									return;
								}
								if (Player.Data.TurnMode == HiveTurnMode.PlacingPiece)
								{
									GameController.GameData.Board.SetCursorLocation(result.BoardCoord);
									if (!GameController.TryToPlacePiece(this))
									{
										MessageBoxUtil.Notify("Select a highlighted space to place the piece.");
										return;
									}
								}
								else if (Player.Data.TurnMode == HiveTurnMode.MovingPiece)
								{
									// This dereferences SelectedPiece, which selectPieceToMove has
									// set before entering MovingPiece. Clicking the piece's own
									// space is rejected before the cursor is moved.
									if (result.BoardCoord == GameController.GameData.SelectedPiece.Space.Coord)
									{
										MessageBoxUtil.Notify("Select a highlighted space to move the piece.");
										return;
									}
									GameController.GameData.Board.SetCursorLocation(result.BoardCoord);
									if (!GameController.TryToMovePiece(this))
									{
										MessageBoxUtil.Notify("Select a highlighted space to move the piece.");
										return;
									}
								}
							}
							//if it wasn't a space, it was an unplaced piece: select its stack and start placing it.
							else if (result.PieceType != null && result.ArmyType != null && result.ArmyType == Player.Data.PlayerArmyType)
							{
								// Only the player's own army qualifies. A click on an opponent's
								// unplaced piece falls through with no message.
								HiveGamePieceType type = result.PieceType.Value;
								// The Queen rule is checked before SelectedStack changes, so a
								// refused click leaves the current selection intact.
								if (Player.Data.NextPlacementMustBeQueen() && type != HiveGamePieceType.Queen)
								{
									MessageBoxUtil.Notify("You must place your Queen by your fourth turn.");
									return;
								}
								Player.Data.SelectedStack = type;
								selectPieceToPlace(type);
								return;
							}
						}
						else
						{
							
							// The hint depends on the mode. For example, with the Queen placed but
							// no legal placement, the player gets the "existing piece" text. Modes
							// not listed, such as Active, leave it null and show nothing.
							string whatMessageShouldTheUserGet = null;
							
							if (Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToMove || Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToPlace)
							{
								if (Player.Data.QueenHasBeenPlaced && CanPlaceAPiece())
								{
									whatMessageShouldTheUserGet = "Select a new piece to place it or an existing piece to move it.";
								}
								else if (!Player.Data.QueenHasBeenPlaced)
								{
									whatMessageShouldTheUserGet = "Select a new piece to place it on the board.";
								}
								else
								{
									whatMessageShouldTheUserGet = "Select an existing piece to move it around the board.";
								}
							}
							else if (Player.Data.TurnMode == HiveTurnMode.MovingPiece)
							{
								whatMessageShouldTheUserGet = "Select a highlighted space to move the piece.";
							}
							else if (Player.Data.TurnMode == HiveTurnMode.PlacingPiece)
							{
								whatMessageShouldTheUserGet = "Select a highlighted space to place the piece.";
							}
						
							if(whatMessageShouldTheUserGet != null)
							{
								MessageBoxUtil.Notify(whatMessageShouldTheUserGet);
								return;
							}
						}
					}
					else if (helper.WasMouseReleased(MouseButton.Right))
					{
						// A right-click cancels an in-progress placement or move.
						clickedOffBoard_returnToIdle();
					}
				}
			}
			else if (GameController.GameData.IsGameOver)
			{
				HandleCameraInput(gameTime);
			}
		}

		private void ProcessMouseCursorMovement_HudOnly()
		{
			//so if the mouse moved, we want to try to cast a ray down into the scene
			//to determine if the user is hovering over a space. at the same time, we want
			//their selected HUD item to change.
			if (InputHelper.GamePads[Player.Data.LogicalGamerIndex.Value].WasMouseMoved() ||
				InputHelper.GamePads[Player.Data.LogicalGamerIndex.Value].WasMouseReleased(MouseButton.Left))
			{
				// Runs only when the mouse moved or the left button was released. It passes the
				// decoded pick to the controller's HUD hover handling.
				GameController.ProcessCursorMovementOverHud(Player.Data.LogicalGamerIndex.Value,
					GameController.DecodePick(InputHelper.PickValue));
			}
		}

		private void clickedOffBoard_returnToIdle()
		{
			// The state is reset only from PlacingPiece or MovingPiece, so a right-click in a
			// choosing mode does nothing.
			if (Player.Data.TurnMode == HiveTurnMode.PlacingPiece || Player.Data.TurnMode == HiveTurnMode.MovingPiece)
			{
				GameController.GameData.Board.CursorEnabled = false;
				GameController.GameData.SelectedPiece = null;
				GameController.ClearAllHighlights();
				// Uses IsOutOfTiles_IgnoreCache here, whereas the B handler reads the OutOfTiles
				// property.
				if (Player.Data.IsOutOfTiles_IgnoreCache())
				{
					Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToMove;
				}
				else
				{
					Player.Data.TurnMode = HiveTurnMode.ChoosingPieceToPlace;
				}
				Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " clicked empty space: resetting the state to appropriate idle state.");
			}
		}

		private void selectPieceToMove()
		{
			// The controller decides whether the piece under the cursor can move. On failure, only
			// an error sound plays and the mode is left unchanged.
			if (GameController.SelectPieceAtCursorForMovement())
			{
				Sound.PlayEffect(HiveSound.PieceSelected);
				Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " switching to move the currently hovered piece.");
				Player.Data.TurnMode = HiveTurnMode.MovingPiece;
			}
			else
			{
				Sound.PlayEffect(HiveSound.WrongPieceSelected);
				Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " can't select the currently hovered piece for movement.");
			}
		}

		private void selectPieceToPlace(HiveGamePieceType tileType)
		{
			// Uses the first piece in the requested stack. The assertion requires that the stack
			// is not empty.
			IHiveGamePiece tilePlacer = Player.Data.TilesForPlacement[(int)tileType].FirstOrDefault();

			Assert.True(tilePlacer != null, "Tried to place a piece when there weren't any pieces of that type available to be placed. Programmer error!");

			Logger.log(LogLevel.Info, Player.Data.PlayerArmyType + " starting to look for a space to place piece " + tilePlacer);
			// This pooled list, created with a capacity of 50, is used only for its count. It is
			// disposed before any branch is taken.
			BList<BoardCoord2D> validPlacements = Factory<BList<BoardCoord2D>>.Create(50);
			tilePlacer.GetValidPlacements(GameController.GameData.Board, GameController.GameData.GameSettings, validPlacements);
			int numValidPlacements = validPlacements.Count;
			validPlacements.Dispose();

			if (numValidPlacements > 0)
			{
				Sound.PlayEffect(HiveSound.PieceSelected);
				Player.Data.TurnMode = HiveTurnMode.PlacingPiece;
				GameController.StartPlacing(this, tilePlacer);
				return;
			}

			if (tilePlacer.PieceType == HiveGamePieceType.Queen)
			{
				// Fewer than two pieces on the board means the opening placements. In that case,
				// zero valid Queen spots is reported as the Tournament Rules restriction.
				if (GameController.GameData.Board.NumPieces < 2)
				{
					MessageBoxUtil.Notify("You can not place your Queen on your first turn when Tournament Rules are enabled.");
					Logger.log(LogLevel.Info, "Could not start placing " + tilePlacer + " there were no valid placements (the Queen was trying to be placed as a player's first move).");
					return;
				}
			}

			MessageBoxUtil.Notify("There are no valid spots for you to place a piece.\n\nTry moving a piece instead.");
			Logger.log(LogLevel.Info,"Could not start placing " + tilePlacer + " there were no valid placements. This was NOT BECAUSE OF THE QUEEN AND TOURNAMENT RULES.\n\nThere must be no available spots for placement.");
		}

		public delegate bool PressedDelegate(Buttons button);
	}
}
