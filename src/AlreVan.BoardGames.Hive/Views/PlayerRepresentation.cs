/*
 * Draws one player's side panel in a Hive match: a frame, the player's picture and name, a column
 * of unplaced tile stacks grouped by bug type, a contextual button or mouse legend, a progress bar
 * for local AI players and a chat legend for remote humans. SetPlayer subscribes to the player's
 * data events, and those events drive incremental updates: pieces added or removed, the selected
 * stack, turn-mode changes and AI progress. Board refreshes and army changes instead tear down and
 * rebuild every tile. Tile size and row spacing come from the game settings, so SetGameData must
 * run before any tiles are laid out. ClearAllTiles must precede each SetUpTiles, because
 * empty-slot sprites are keyed by piece type and cannot be added twice. UpdateInternal polls for
 * input-mode and pause changes each frame and rebuilds the legend when either changes.
 */
using System;
using System.Collections.Generic;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Animations;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Steam.Net;
using Steamworks;
namespace AlreVan.BoardGames.Hive.Views
{
    class PlayerRepresentation : AlreVan.GameCommon.View, IDisposable
    {
        public IPlayer<HivePlayerData> Player
        {
            get;
            private set;
        }
        public HiveGameData GameData
        {
            get;
            private set;
        }
        public PlayerPosition PlayerPosition
        {
            get;
            private set;
        }
		/// <summary>
		/// Height in pixels reserved under the gamer picture for the AI progress bar; it is only
		/// reserved when the player is a local non-human.
		/// </summary>
		private const int PROGRESS_BAR_HEIGHT = 17;

        /// <summary>
        /// The top tile of the selected stack is tinted with SelectedStackColor and every other top
        /// tile with UnselectedStackColor; both are applied by AddTile and HighlightStack.
        /// </summary>
        internal static readonly Color SelectedStackColor = Color.White;
        internal static readonly Color UnselectedStackColor = Color.FromNonPremultiplied(170, 170, 170, 255);
        /// <summary>
        /// Keyed by (int)HiveGamePieceType; each list holds that type's tile views from bottom to
        /// top, so the last entry is the visible top tile. ClearAllTiles empties the lists but
        /// leaves the keys in place.
        /// </summary>
        private Dictionary<int, BList<Tile>> _spriteTileMap = new Dictionary<int, BList<Tile>>();
		/// <summary>
		/// One placeholder sprite per piece type, drawn at the top tile's position so the slot
		/// stays visible once the stack is used up. Added with Dictionary.Add, so a second add for
		/// the same type throws.
		/// </summary>
		private Dictionary<int, Sprite> _spriteEmptySpaceMap = new Dictionary<int, Sprite>();
        private Sprite _frame;
        private Sprite _gamerPictureSprite;
        private TextSprite _gamerTagSprite;
		private AlreVan.GameCommon.Screens.LegendView_Vertical _playerLegend;
        /// <summary>
        /// A single entry object reused across legend rebuilds; UpdateLegend changes only its Text.
        /// </summary>
        private LegendInfoEntry mouseInfoEntry = new LegendInfoEntry(new ResourceTextureResolver("Textures/mouse_80"), string.Empty);

        private bool _gameIsOver;
		private bool _isPaused;
		public bool BoardHasMultipleLevels;
		private LegendView_Vertical _buttonLegend;
        private GameCommon.Screens.ProgressBarView _aiProgressBar;
        /// <summary>
        /// _numBugs, _tileSpacing and _tileScale are recomputed from the game settings by
        /// UpdateTileDisplayProperties; the initial values only stand until that first runs.
        /// </summary>
        private int _numBugs = 5;
        private int _tileSpacing = 130;
        private float _tileScale = 1;

        /// <summary>
        /// Tiles that are already on screen keep their old size and position until the next
        /// ClearAllTiles and SetUpTiles pass.
        /// </summary>
        public void SetGameData(HiveGameData GameData)
        {
            this.GameData = GameData;
            UpdateTileDisplayProperties();
        }
        /// <summary>
        /// Counts the five base bugs plus each enabled expansion bug and sizes the tile column to
        /// fill 90% of the target height. The constant 228 is the unscaled tile height also used
        /// for row offsets below. For example, at a height of 720 with five bugs, the scale is 648
        /// / 1140 ≈ 0.568 and the spacing is round(129.6) = 130. With all three expansions (8
        /// bugs), the scale is about 0.355 and the spacing is 81.
        /// </summary>
        private void UpdateTileDisplayProperties()
        {
            _numBugs = 5;

            if (GameData.GameSettings.PillbugEnabled)
                _numBugs++;

            if (GameData.GameSettings.MosquitoEnabled)
                _numBugs++;

            if (GameData.GameSettings.LadybugEnabled)
                _numBugs++;

            _tileScale = (GameBase.TargetScreenSize.Height * 0.9f) / (_numBugs * 228);
            _tileSpacing = (int)Math.Round((GameBase.TargetScreenSize.Height * 0.9f) / _numBugs);

        }
        private bool _alwaysAllowInput;
        /// <summary>
        /// Handlers are detached from the previous player before the swap, so that player's events
        /// no longer touch this view. This relies on _gamerPictureSprite, _gamerTagSprite and
        /// _playerLegend already existing, which the constructor ensures by creating them before
        /// calling here. Passing null only detaches; the existing tiles stay on screen.
        /// </summary>
        public void SetPlayer(IPlayer<HivePlayerData> Player, bool alwaysAllowInput)
        {
			_alwaysAllowInput = alwaysAllowInput;
			if (this.Player != null)
            {

                this.Player.Data.SelectedStackChanged -= PlayerData_SelectedStackChanged;
                this.Player.Data.PieceRemoved -= PlayerData_PieceRemoved;
                this.Player.Data.PieceAdded -= PlayerData_PieceAdded;
                this.Player.Data.TurnModeChanged -= PlayerData_TurnModeChanged;
                this.Player.Data.IsDeterminingMoveChanged -= PlayerData_IsDeterminingMoveChanged;
                this.Player.Data.ArmyChanged -= PlayerData_OnArmyChanged;
                this.Player.Data.PercentChanged -= PlayerData_PercentChanged;
				if(this.Player.Data.NetworkGamer != null)
				{
					this.Player.Data.NetworkGamer.Session.GamerLeft -= Session_GamerLeft;
				}

            }

            // alwaysAllowInput lets the button legend stay visible outside this player's turn; see
            // UpdateLegend.
            this.Player = Player;

            if (this.Player != null)
            {
                this.ClearAllTiles();
                this._gamerPictureSprite.Texture = this.Player.Data.GamerPicture;
                this._gamerPictureSprite.Color = Color.White;
                string displayName = this.Player.Data.DisplayName;
                // Names longer than 32 characters are cut to 29 characters plus "...", giving
                // exactly 32; a 40-character name becomes 32 characters.
                if (displayName.Length > 32)
                    displayName = displayName.Substring(0, 29) + "...";
                this._gamerTagSprite.Text = displayName;
                this._gamerTagSprite.Color = Color.White;
                this.Player.Data.SelectedStackChanged += PlayerData_SelectedStackChanged;
                this.Player.Data.PieceRemoved += PlayerData_PieceRemoved;
                this.Player.Data.PieceAdded += PlayerData_PieceAdded;
                this.Player.Data.TurnModeChanged += PlayerData_TurnModeChanged;
                this.Player.Data.IsDeterminingMoveChanged += PlayerData_IsDeterminingMoveChanged;
                this.Player.Data.ArmyChanged += PlayerData_OnArmyChanged;
                this.Player.Data.PercentChanged += PlayerData_PercentChanged;
				if(Player.Data.NetworkGamer != null)
				{
					Player.Data.NetworkGamer.Session.GamerLeft += Session_GamerLeft;
				}

				// The current selection is replayed through the SelectedStackChanged handler, as
				// if the stack had just been chosen. AddTile applies the same highlight rule to
				// the top tile it creates in SetUpTiles.
				if(Player.Data.IsMyTurn)
                {
                    PlayerData_SelectedStackChanged(this, new SelectedStackEventArgs(Player.Data.SelectedStack,Player.Data.SelectedStack));
                }

				// The chat legend appears only for humans playing on another machine;
				// Session_GamerLeft hides it again if they disconnect.
				this._playerLegend.IsVisible = this.Player.IsHuman && !this.Player.IsLocal;
                SetUpTiles();
				UpdateLegend();
			}
        }
		/// <summary>
		/// A session can report any gamer leaving, so only this panel's own network gamer greys the
		/// picture, reddens the name and removes the chat option.
		/// </summary>
		private void Session_GamerLeft(object sender, GamerLeftEventArgs e)
		{
			if(e.Gamer == Player.Data.NetworkGamer)
			{
				this._gamerPictureSprite.Color = Color.Gray;
				this._gamerTagSprite.Color = Color.Red;
				this._playerLegend.IsVisible = false;
				UpdateLegend();
			}
		}
		/// <summary>
		/// Decides which legend and progress bar are visible and then rebuilds the legend entries
		/// from scratch. While paused, both are hidden. Outside an active turn, or once the game is
		/// over, the legend shows only when input is always allowed and the game is not over.
		/// During a turn, the legend is shown and a local AI also gets its progress bar.
		/// </summary>
		private void UpdateLegend()
		{
            if(_isPaused)
            {
                _buttonLegend.IsVisible = false;
                _aiProgressBar.IsVisible = false;
                return;
            }
			if(this.Player == null || this.Player.Data.TurnMode == null || this.Player.Data.TurnMode == TurnMode.Inactive || _gameIsOver)
			{
				_buttonLegend.IsVisible = _alwaysAllowInput && !_gameIsOver;
                _aiProgressBar.IsVisible = false;
            }
			else
			{
				_buttonLegend.IsVisible = true;

                if(!Player.IsHuman && Player.IsLocal)
                {
                    _aiProgressBar.IsVisible = true;
                }
			}
			// ClearEntries also removes any entry added by ShowTheX, so that entry is gone after
			// every rebuild until ShowTheX is called again.
			if(_buttonLegend.IsVisible)
			{
				_buttonLegend.ClearEntries();

				Buttons chooseTileButton;
                GamePadHelper gph = null;
                // Players without a logical gamer index fall back to the left stick. Otherwise the
                // hint names whichever stick that pad is set to use for movement.
                if (!this.Player.Data.LogicalGamerIndex.HasValue)
                {
                    chooseTileButton = Buttons.LeftStick;
                }
                else
                {
                    gph = InputHelper.GamePads[LogicalGamer.GetPlayerIndex(this.Player.Data.LogicalGamerIndex.Value)];
                    chooseTileButton = gph.GetMovementThumbstick() == Thumbstick.Left ? Buttons.LeftStick : Buttons.RightStick;
                }

                // player is human
                if (this.Player.IsLocalHuman)
                {
                    // player is using a mouse
                    if (gph != null && gph.InputMode == InputMode.Mouse && this.Player.Data.IsMyTurn)
                    {
                        this._buttonLegend.AddLegendEntry(mouseInfoEntry);

                        // Choosing a piece, the hint depends on whether the queen is forced next,
                        // whether tiles remain in hand and whether the queen is already down. If
                        // none of these cases match, the shared entry keeps the text it was last
                        // given.
                        if (this.Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToPlace || this.Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToMove)
                        {
                            if(this.Player.Data.NextPlacementMustBeQueen())
                            {
                                mouseInfoEntry.Text = "Select queen tile";
                            }
                            else
                            if (!this.Player.Data.OutOfTiles && this.Player.Data.QueenHasBeenPlaced)
                            {
                                mouseInfoEntry.Text = "Click a tile stack to place a new piece.\nClick a piece on the board to move it.";
                            }
                            else
                            if (!this.Player.Data.OutOfTiles)
                            {
                                mouseInfoEntry.Text = "Click a tile stack to place a new piece.";
                            }
                            else
                            if (this.Player.Data.QueenHasBeenPlaced)
                            {
                                mouseInfoEntry.Text = "Click a piece on the board to move it.";
                            }
                        }
                        else if (this.Player.Data.TurnMode == HiveTurnMode.PlacingPiece || this.Player.Data.TurnMode == HiveTurnMode.MovingPiece)
                        {
                            mouseInfoEntry.Text = "Left-click to place tile.\nRight-click empty space to go back.";
                        }
                    }
                    // player is using a gamepad
                    else
                    {
                        // Gamepad and keyboard hints per turn mode: A confirms, the configured
                        // stick moves the selection or wand, and B either backs out or switches
                        // between placing a new tile and moving an existing one. The switch is
                        // only offered when that alternative is possible (queen placed, or tiles
                        // still in hand).
                        if (this.Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToPlace)
                        {
                            if(Player.Data.NextPlacementMustBeQueen())
                            {
                                _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Select queen tile", null, Player.Data.LogicalGamerIndex.Value, false));
                            }
                            else
                            {
                                _buttonLegend.AddLegendEntry(new LegendButtonEntry(chooseTileButton, Keys.None, "Change tile selection", null, Player.Data.LogicalGamerIndex.Value, false));
                                _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Select tile", null, Player.Data.LogicalGamerIndex.Value, false));
                                if (this.Player.Data.QueenHasBeenPlaced)
                                {
                                    _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Move an existing tile", null, Player.Data.LogicalGamerIndex.Value, false));
                                }
                            }
                        }
                        else if (this.Player.Data.TurnMode == HiveTurnMode.PlacingPiece)
                        {
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(chooseTileButton, Keys.None, "Move wand", null, Player.Data.LogicalGamerIndex.Value, false));
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Place tile", null, Player.Data.LogicalGamerIndex.Value, false));
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back to choosing a tile", null, Player.Data.LogicalGamerIndex.Value, false));
                        }
                        else if (this.Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToMove)
                        {
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(chooseTileButton, Keys.None, "Move wand", null, Player.Data.LogicalGamerIndex.Value, false));
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Select tile", null, Player.Data.LogicalGamerIndex.Value, false));
                            if (!this.Player.Data.OutOfTiles)
                            {
                                _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Place a new tile", null, Player.Data.LogicalGamerIndex.Value, false));
                            }
                        }
                        else if (this.Player.Data.TurnMode == HiveTurnMode.MovingPiece)
                        {
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(chooseTileButton, Keys.None, "Move wand", null, Player.Data.LogicalGamerIndex.Value, false));
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Place tile", null, Player.Data.LogicalGamerIndex.Value, false));
                            _buttonLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back to choosing a tile", null, Player.Data.LogicalGamerIndex.Value, false));
                        }
                    }
				}
			}
		}
		/// <summary>
		/// Opens the Steam overlay chat with this panel's player. The player's GamerTag is parsed
		/// as a decimal integer and used as the account id of an individual public-universe Steam
		/// ID.
		/// </summary>
		public void Chat(LogicalGamerIndex lgi)
		{
			CSteamID steamId = new CSteamID((uint)int.Parse(this.Player.Data.GamerTag), EAccountType.k_EAccountTypeIndividual, EUniverse.k_EUniversePublic);
			Steamworks.Steam.ActivateGameOverlayToUser("chat", steamId.allBits);
            // fixes some bug with legends killing the input for other
            // players xbox 360 controllers
            InputHelper.GamePads[lgi].Update(Keyboard.GetState(), Mouse.GetState());
		}
		/// <summary>
		/// A board state refresh rebuilds every stack from the player's TilesForPlacement rather
		/// than patching the existing views.
		/// </summary>
		public void Board_StateRefresh(object sender, EventArgs args)
		{
			this.ClearAllTiles();
			SetUpTiles();
		}
        /// <summary>
        /// Tiles are created with the player's army type, so a change of army needs a full rebuild
        /// to pick up the new look.
        /// </summary>
        public void PlayerData_OnArmyChanged(object sender, ArmyChangedEventArgs<HivePlayerArmyType> e)
        {
            this.ClearAllTiles();
            SetUpTiles();
        }
        public void PlayerData_PercentChanged(object sender, PercentChangedEventArgs e)
        {
            _aiProgressBar.Percent = e.NewPercent;
        }
        /// <summary>
        /// The count is read before the inner loop because each RemoveTile call shrinks the list it
        /// is iterating over. The keys of the empty-space map are copied into a pooled list first,
        /// because RemoveEmptySpace deletes from that dictionary and would otherwise break its
        /// enumeration.
        /// </summary>
        private void ClearAllTiles()
        {
            foreach (KeyValuePair<int, BList<Tile>> piece in _spriteTileMap)
			{
                int count = piece.Value.Count;
                for(int i = 0; i < count; i ++)
                {
                    this.RemoveTile((HiveGamePieceType)piece.Key);
                }
			}
			using(BList<int> emptySpaces = Factory<BList<int>>.Create(_spriteEmptySpaceMap.Keys))
			{
				foreach(var pieceType in emptySpaces)
				{
					this.RemoveEmptySpace((HiveGamePieceType)pieceType);
				}
			}
        }
        /// <summary>
        /// For each type the player still holds, the empty slot goes down first so that it sits
        /// beneath the tiles, and then one tile is added per piece. Only the last tile in each set
        /// is flagged as the top tile. A type that is present with an empty set still gets its
        /// empty slot. The frame and name are then set directly to gold and 1.2 scale, or to white
        /// and 1.0, matching the end states of the turn-mode animations.
        /// </summary>
        public void SetUpTiles()
        {
			if(this.Player != null)
			{
                UpdateTileDisplayProperties();
                foreach (KeyValuePair<int, BSet<IHiveGamePiece>> kvp in Player.Data.TilesForPlacement)
                {
                    AddEmptySpace((HiveGamePieceType)kvp.Key);
                    for (int i = 0; i < kvp.Value.Count; i++)
                    {
                        var piece = kvp.Value[i];
                        AddTile(piece.PieceType, i == kvp.Value.Count - 1);
                    }
                }
                if (Player.Data.IsMyTurn)
                {
					this._gamerTagSprite.Color = _frame.Color = Color.FromNonPremultiplied(255, 215, 0, 255);
                    _gamerTagSprite.Scale = new Vector2(1.2f, 1.2f);
                }
                else
                {
					this._gamerTagSprite.Color = _frame.Color = Color.White;
                    _gamerTagSprite.Scale = Vector2.One;
                }
            }
		}
		/// <summary>
		/// Places the picture, name and chat legend for the panel's side. On the left, the picture
		/// is near the bottom, with the name 20 px below it and the legend centred above it. On the
		/// right, the picture is near the top, inset from x = 998 by its scaled width plus 25, with
		/// the name 20 px above and the legend below. For example, on the left with a height of
		/// 720, a 64-px picture and a local AI, the picture's y is 720 − 64 − 15 − 17 − 25 = 599.
		/// </summary>
		private void RepositionNameAndPicture()
		{
			int progressBarHeight = 0;
			if (this.Player.IsLocal && !Player.IsHuman)
			{
				progressBarHeight = PROGRESS_BAR_HEIGHT;
			}
			switch (PlayerPosition)
			{
				case PlayerPosition.Left:
                default:
                    {
                        int pictureX = 282;
                        pictureX += 25;
                        int pictureBottomSpacing = 15;
                        int pictureY = GameBase.TargetScreenSize.Height - Player.Data.GamerPicture.Height - pictureBottomSpacing - progressBarHeight;
                        pictureY -= 25;
                        _gamerPictureSprite.Position = new Vector2(pictureX, pictureY);
                        _gamerTagSprite.Position = _gamerPictureSprite.Position + new Vector2(_gamerPictureSprite.Width / 2f, _gamerPictureSprite.Height + 20);
                        _playerLegend.Position = _gamerPictureSprite.Position - new Vector2((_playerLegend.Width - _gamerPictureSprite.Width) / 2f, _playerLegend.Height + 10);
                        break;
                    }
                case PlayerPosition.Right:
                    {
                        int pictureX = 998;
                        pictureX -= (int)Math.Round(Player.Data.GamerPicture.Width * _gamerPictureSprite.Scale.X);
                        pictureX -= 25;
                        int pictureY = 15;
                        pictureY += 25;
                        _gamerPictureSprite.Position = new Vector2(pictureX, pictureY);
                        _gamerTagSprite.Position = _gamerPictureSprite.Position + new Vector2(_gamerPictureSprite.Width / 2f, -20);
                        _playerLegend.Position = _gamerPictureSprite.Position + new Vector2((_playerLegend.Width - _gamerPictureSprite.Width) / -2f, _gamerPictureSprite.Height + 10);
                        break;
                    }
			}
            // The AI progress bar sits directly under the picture, with the same scaled width and
            // a height of PROGRESS_BAR_HEIGHT.
            if(Player.IsLocal && !Player.IsHuman && _gamerPictureSprite != null)
            {
                float y = _gamerPictureSprite.Position.Y + (int)Math.Round(Player.Data.GamerPicture.Height * _gamerPictureSprite.Scale.Y);
                _aiProgressBar.Boundaries = new Rectangle((int)Math.Floor(_gamerPictureSprite.Position.X),
                                                            (int)y,
                                                            (int)Math.Round(Player.Data.GamerPicture.Width * _gamerPictureSprite.Scale.X),
                                                            progressBarHeight);
            }
		}
		/// <summary>
		/// Every branch animates the frame and name colour and the name scale over half a second.
		/// Inactive fades to white at 1.0 scale and unhighlights all stacks. The placing-related
		/// modes and the generic Active mode turn gold at 1.2 and highlight the selected stack. Any
		/// other mode, such as moving a piece on the board, turns gold but highlights no stack. The
		/// legend is rebuilt afterwards so that its hints match the new mode.
		/// </summary>
		public void PlayerData_TurnModeChanged(object sender, TurnModeChangedEventArgs e)
		{
			if(e.NewTurnMode == TurnMode.Inactive)
			{
				ColorFromToByAnimation anim = Factory<ColorFromToByAnimation>.Create();
				anim.TargetProperty = "Color";
				anim.To = Color.FromNonPremultiplied(255, 255, 255, 255);
                anim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(anim, _frame);

				anim = Factory<ColorFromToByAnimation>.Create();
				anim.TargetProperty = "Color";
				anim.To = Color.FromNonPremultiplied(255, 255, 255, 255);
                anim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(anim, _gamerTagSprite);

				Vector2FromToByAnimation scaleAnim = Factory<Vector2FromToByAnimation>.Create();
				scaleAnim.TargetProperty = "Scale";
				scaleAnim.To = new Vector2(1.0f, 1.0f);
				scaleAnim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(scaleAnim, _gamerTagSprite);

				foreach(HiveGamePieceType piece in Enum.GetValues(typeof(HiveGamePieceType)))
                {
					HighlightStack(piece, false);
                }
			}
			else if(e.NewTurnMode == HiveTurnMode.ChoosingPieceToPlace ||
				e.NewTurnMode == HiveTurnMode.PlacingPiece ||
				e.NewTurnMode == TurnMode.Active)
			{
				ColorFromToByAnimation anim = Factory<ColorFromToByAnimation>.Create();
				anim.TargetProperty = "Color";
				anim.To = Color.FromNonPremultiplied(255, 215, 0, 255);
                anim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(anim, _frame);

				anim = Factory<ColorFromToByAnimation>.Create();
				anim.TargetProperty = "Color";
				anim.To = Color.FromNonPremultiplied(255, 215, 0, 255);
                anim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(anim, _gamerTagSprite);

				Vector2FromToByAnimation scaleAnim = Factory<Vector2FromToByAnimation>.Create();
				scaleAnim.TargetProperty = "Scale";
				scaleAnim.To = new Vector2(1.2f, 1.2f);
				scaleAnim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(scaleAnim, _gamerTagSprite);

				foreach(HiveGamePieceType piece in Enum.GetValues(typeof(HiveGamePieceType)))
				{
					HighlightStack(piece, piece == Player.Data.SelectedStack);
				}
			}
			else
			{
				ColorFromToByAnimation anim = Factory<ColorFromToByAnimation>.Create();
				anim.TargetProperty = "Color";
				anim.To = Color.FromNonPremultiplied(255, 215, 0, 255);
                anim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(anim, _frame);

				anim = Factory<ColorFromToByAnimation>.Create();
				anim.TargetProperty = "Color";
				anim.To = Color.FromNonPremultiplied(255, 215, 0, 255);
                anim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(anim, _gamerTagSprite);

				Vector2FromToByAnimation scaleAnim = Factory<Vector2FromToByAnimation>.Create();
				scaleAnim.TargetProperty = "Scale";
				scaleAnim.To = new Vector2(1.2f, 1.2f);
				scaleAnim.Duration = TimeSpan.FromSeconds(0.5);
                GameBase.AnimationManager.StartAnimation(scaleAnim, _gamerTagSprite);

				foreach(HiveGamePieceType piece in Enum.GetValues(typeof(HiveGamePieceType)))
				{
					HighlightStack(piece, false);
				}

			}
			UpdateLegend();
		}
		/// <summary>
		/// Adds a "Show covered tiles" entry bound to X, with ShowStacks and HideStacks as its
		/// callbacks. AddLegendEntryIfNew keeps repeated calls from stacking duplicates. Players
		/// without a logical gamer index get nothing.
		/// </summary>
		public void ShowTheX()
		{
			if (this.Player != null && this.Player.Data.LogicalGamerIndex.HasValue)
			{
				this._buttonLegend.AddLegendEntryIfNew(new LegendButtonEntry(Buttons.X, Keys.X, "Show covered tiles", this.ShowStacks, this.HideStacks, this.Player.Data.LogicalGamerIndex.Value, false));
			}
		}
		/// <summary>
		/// The running game's controller is assumed to be a HiveController. Both ShowStacks and
		/// HideStacks do nothing unless the controller currently allows showing stacks.
		/// </summary>
		public void ShowStacks(LogicalGamerIndex lgi)
		{
			HiveController controller = (HiveController)GameBase.Game.Controller;
			if(controller.AllowShowingStacks)
			{
				controller.StartShowingCoveredPieces();
			}


		}
		public void HideStacks(LogicalGamerIndex lgi)
		{
			HiveController controller = (HiveController)GameBase.Game.Controller;
			if (controller.AllowShowingStacks)
			{
				controller.StopShowingCoveredPieces();
			}
		}
		public void PlayerData_IsDeterminingMoveChanged(object sender, IsDeterminingMovedChangedEventArgs e)
		{

		}
        /// <summary>
        /// Pieces added one at a time are always created unhighlighted, even when they land on top
        /// of the stack.
        /// </summary>
        public void PlayerData_PieceAdded(object sender, PieceEventArgs e)
        {
            AddTile(e.PieceType, false);
        }
        public void PlayerData_PieceRemoved(object sender, PieceEventArgs e)
        {
            RemoveTile(e.PieceType);
        }
        /// <summary>
        /// Only the newly selected stack is highlighted, and only while it is this player's turn;
        /// every other type is reset to the unselected look.
        /// </summary>
        public void PlayerData_SelectedStackChanged(object sender, SelectedStackEventArgs e)
        {
            foreach (HiveGamePieceType piece in Enum.GetValues(typeof(HiveGamePieceType)))
            {
                HighlightStack(piece, piece == e.NewStack && Player.Data.IsMyTurn);
            }
        }
        /// <summary>
        /// Only the top tile changes. Its colour is set at once, and each of its sprites animates
        /// over 0.25 s to 1.1× or 0.9× the base tile scale. A missing or empty stack is left alone.
        /// </summary>
        private void HighlightStack(HiveGamePieceType PieceType, bool Highlight)
        {
            BList<Tile> stack = null;
            if (_spriteTileMap.TryGetValue((int)PieceType, out stack) && stack.Count > 0)
            {
                Tile tile = stack.Last();
                tile.Color = Highlight ? SelectedStackColor : UnselectedStackColor;
                float scale = Highlight ? 1.1f : 0.9f;
                for (int i = 0; i < tile.Sprites.Count; i++)
                {
                    var sprite = tile.Sprites[i];
                    Vector2FromToByAnimation anim = Factory<Vector2FromToByAnimation>.Create();
                    anim.TargetObject = sprite;
                    anim.TargetProperty = "Scale";
                    anim.Duration = TimeSpan.FromSeconds(0.25);
                    anim.To = new Vector2(_tileScale * scale, _tileScale * scale);
                    GameBase.AnimationManager.StartAnimation(anim, sprite);
                }
            }
        }
        /// <summary>
        /// The new tile is highlighted only if it is the top tile of the selected stack while this
        /// player is choosing a piece to place on their own turn. The stack list is created on
        /// first use. After the append, PositionTiles recomputes every tile in the stack, so older
        /// tiles slide back by 20 px each.
        /// </summary>
        private void AddTile(HiveGamePieceType PieceType, bool isTopTile)
        {
            Tile tile = new Tile(Player.Data.PlayerArmyType, PieceType, true, true, false);
            if(isTopTile && Player.Data.SelectedStack == PieceType && Player.Data.IsMyTurn && Player.Data.TurnMode == HiveTurnMode.ChoosingPieceToPlace)
            {
                tile.Scale = new Vector2(_tileScale * 1.1f, _tileScale * 1.1f);
                tile.Color = SelectedStackColor;
            }
            else
            {
                tile.Scale = new Vector2(_tileScale*0.9f, _tileScale*0.9f);
                tile.Color = UnselectedStackColor;
            }
            BList<Tile> stack = null;
            if (!_spriteTileMap.TryGetValue((int)PieceType, out stack))
            {
                stack = Factory<BList<Tile>>.Create();
                _spriteTileMap[(int)PieceType] = stack;
            }
            AddView(tile);
            stack.Add(tile);
            PositionTiles(PieceType);
        }
        /// <summary>
        /// Takes the top (last) tile off the stack. The remaining tiles animate 20 px over half a
        /// second: rightward on the left panel, leftward on the right panel. This brings them to
        /// the offsets PositionTiles would give the shorter stack; for example, tiles at 0 and 20
        /// from a stack of three move to 20 and 40. A missing or empty stack is a no-op.
        /// </summary>
        private void RemoveTile(HiveGamePieceType PieceType)
        {
            BList<Tile> stack = null;
            if (_spriteTileMap.TryGetValue((int)PieceType, out stack))
            {
                if (stack.Count > 0)
                {
                    Tile tile = stack.Last();
                    stack.Remove(tile);
                    RemoveView(tile);

                    foreach (Tile t in stack)
                    {
                        Vector2 dist = Vector2.Zero;
						switch(PlayerPosition)
						{
							case PlayerPosition.Right:
								dist = new Vector2(-20, 0);
								break;
							case PlayerPosition.Left:
							default:
								dist = new Vector2(20, 0);
								break;
						}
                        Vector2FromToByAnimation anim = Factory<Vector2FromToByAnimation>.Create();
                        anim.By = dist;
                        anim.TargetProperty = "Position";
                        anim.Duration = TimeSpan.FromSeconds(0.5);
                        GameBase.AnimationManager.StartAnimation(anim, t);
                    }
                }
            }
        }
        private Texture2D PieceToTexture(HiveGamePieceType PieceType)
        {
            string assetString = "Textures/2dTiles/" + Player.Data.PlayerArmyType.ArmyTypeName.ToLower() + "-" + PieceType;
            return MotiveUtil.LoadContent<Texture2D>(assetString);
        }
        /// <summary>
        /// Its x equals the x that PositionTiles gives a top tile (offset 40 plus half the scaled
        /// 256-px width plus a 5% margin), and its y uses the same row formula. The slot therefore
        /// sits exactly under the top tile. The right panel mirrors x against the screen width.
        /// </summary>
        public void AddEmptySpace(HiveGamePieceType PieceType)
        {
            Sprite sprite = new Sprite();
            sprite.Texture = new ResourceTextureResolver("Textures/2dTiles/tilesprites");
            sprite.TextureBounds = Tile.TextureBounds(6, 2, false);
            sprite.Origin = new Vector2(0.5f, 0.5f);
            AddSprite(sprite);
            int spriteX = 40 + (int)Math.Round(256 * _tileScale * 0.5f);
            int spriteY = GetPieceTypeIndex(PieceType) * _tileSpacing + (int)Math.Round(228 * _tileScale * 0.5f);

			spriteY += (int)Math.Round(GameBase.TargetScreenSize.Height * 0.05f);
			spriteX += (int)Math.Round(GameBase.TargetScreenSize.Width * 0.05f);

            switch(PlayerPosition)
			{
				case PlayerPosition.Left:
                    sprite.Position = new Vector2(spriteX, spriteY);
					break;
				case PlayerPosition.Right:
                    sprite.Position = new Vector2(GameBase.TargetScreenSize.Width - spriteX, spriteY);
					break;
			}
            sprite.Scale = new Vector2(_tileScale*0.9f, _tileScale*0.9f);
            _spriteEmptySpaceMap.Add((int)PieceType, sprite);
        }
        /// <summary>
        /// Removing a type that has no slot does nothing.
        /// </summary>
        public void RemoveEmptySpace(HiveGamePieceType PieceType)
        {
            Sprite sprite = null;
            if (_spriteEmptySpaceMap.TryGetValue((int)PieceType, out sprite))
            {
                _spriteEmptySpaceMap.Remove((int)PieceType);
                RemoveSprite(sprite);
            }
        }
		/// <summary>
		/// Only the flag is stored; it affects the legend the next time UpdateLegend runs.
		/// </summary>
		public void GameOverStateChanged(bool isGameOver)
		{
			_gameIsOver = isGameOver;
		}
        /// <summary>
        /// UpdateInternal notices the change on its next frame and rebuilds the legend.
        /// </summary>
        public void PauseStateChanged(bool isPaused)
        {
            _isPaused = isPaused;
        }
        /// <summary>
        /// Detaches the player-data handlers attached in SetPlayer; Player must be non-null here.
        /// </summary>
        public void Dispose()
        {
            this.Player.Data.SelectedStackChanged -= PlayerData_SelectedStackChanged;
            this.Player.Data.PieceAdded -= PlayerData_PieceAdded;
            this.Player.Data.PieceRemoved -= PlayerData_PieceRemoved;
            this.Player.Data.TurnModeChanged -= PlayerData_TurnModeChanged;
            this.Player.Data.IsDeterminingMoveChanged -= PlayerData_IsDeterminingMoveChanged;
            this.Player.Data.ArmyChanged -= PlayerData_OnArmyChanged;
        }
        /// <summary>
        /// Starts as Keyboard, so the first frame that sees any other input mode triggers a legend
        /// rebuild.
        /// </summary>
        private InputMode oldInputMode = InputMode.Keyboard;
        /// <summary>
        /// Polled every frame: the player's current pad input mode and the pause flag are each
        /// compared with their last seen values, and the legend is rebuilt only when one of them
        /// changes.
        /// </summary>
        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);
            if(this.Player != null && this.Player.Data != null)
            {
                if (this.Player.Data.LogicalGamerIndex.HasValue)
                {
                    InputMode newInputMode = InputHelper.GamePads[LogicalGamer.GetPlayerIndex(this.Player.Data.LogicalGamerIndex.Value)].InputMode;
                    if(newInputMode != oldInputMode)
                    {
                        oldInputMode = newInputMode;
                        UpdateLegend();
                    }
                }
            }
            if(_previousPause != _isPaused)
            {
                _previousPause = _isPaused;
                UpdateLegend();
            }
        }
        private bool _previousPause = false;
        /// <summary>
        /// Repositioning reads the player's picture size, so it is skipped until a player is set.
        /// </summary>
        protected override void UpdateLayout()
        {
            base.UpdateLayout();
            if (this.Player != null)
            {
                RepositionNameAndPicture();
            }
        }
        /// <summary>
        /// The five base bugs always occupy rows 0–4. The optional bugs are packed after them,
        /// skipping disabled ones. For example, with Pillbug off and Mosquito and Ladybug on,
        /// Mosquito gets row 5 and Ladybug row 6. Pillbug is always row 5, and any unlisted type
        /// falls into row 0.
        /// </summary>
        private int GetPieceTypeIndex(HiveGamePieceType PieceType)
        {
            int index = 0;
            switch (PieceType)
            {
                case HiveGamePieceType.Ant:
                    index = 0;
                    break;
                case HiveGamePieceType.Beetle:
                    index = 1;
                    break;
                case HiveGamePieceType.Grasshopper:
                    index = 2;
                    break;
                case HiveGamePieceType.Queen:
                    index = 3;
                    break;
                case HiveGamePieceType.Spider:
                    index = 4;
                    break;
                case HiveGamePieceType.Pillbug:
                    index = 5;
                    break;
                case HiveGamePieceType.Mosquito:
                    index = 5 + (GameData.GameSettings.PillbugEnabled ? 1 : 0);
                    break;
                case HiveGamePieceType.Ladybug:
                    index = 5 + (GameData.GameSettings.PillbugEnabled ? 1 : 0) + (GameData.GameSettings.MosquitoEnabled ? 1 : 0);
                    break;
            }
            return index;
        }
        /// <summary>
        /// The tile at index i gets a horizontal offset of 20 × (2 − tiles above it), so the top
        /// tile is always at 40 and each tile below it steps back 20. With three tiles, the offsets
        /// are 0, 20 and 40; with four, the bottom tile goes to −20. The y value is the row index
        /// times the spacing, plus half the scaled 228-px height, plus a 5% top margin.
        /// </summary>
        private void PositionTiles(HiveGamePieceType PieceType)
        {
            BList<Tile> stack = null;
            if (_spriteTileMap.TryGetValue((int)PieceType, out stack))
            {
                for (int i = 0; i < stack.Count; i++)
                {
                    Tile t = stack[i];
                    int width = 2 - ((stack.Count - (i + 1)));
                    int spriteX = width * 20 + (int)Math.Round(256 * _tileScale * 0.5f);
                    int spriteY = GetPieceTypeIndex(PieceType) * _tileSpacing + (int)Math.Round(228 * _tileScale * 0.5f);
                    spriteY += (int)Math.Round(GameBase.TargetScreenSize.Height * 0.05f);
                    spriteX += (int)Math.Round(GameBase.TargetScreenSize.Width * 0.05f);

                    switch (PlayerPosition)
					{
						case PlayerPosition.Left:
                            t.Position = new Vector2(spriteX, spriteY);
							break;
						case PlayerPosition.Right:
                            t.Position = new Vector2(GameBase.TargetScreenSize.Width - spriteX, spriteY);
							break;
					}
				}
			}
		}
		/// <summary>
		/// The right-hand frame reuses the left texture, flipped horizontally with a negative x
		/// scale and placed at the screen width minus the texture width.
		/// </summary>
		private void PositionFrame()
		{
			switch (PlayerPosition)
			{
				case PlayerPosition.Left:
                default:
					_frame.Scale = new Vector2(1, 1);
					_frame.Position = new Vector2(0, 0);
					break;
				case PlayerPosition.Right:
					_frame.Scale = new Vector2(-1, 1);
					_frame.Position = new Vector2(GameBase.TargetScreenSize.Width-_frame.TextureBounds.Width, 0);
                    break;
			}
		}
		/// <summary>
		/// Build order matters here. The sprites and legends must exist before SetPlayer touches
		/// them, and SetGameData must set the tile scale before SetPlayer lays out tiles.
		/// Subscribing to StateRefresh last means a board refresh cannot reach a half-built panel.
		/// </summary>
		public PlayerRepresentation(HiveGameData GameData, IPlayer<HivePlayerData> Player, PlayerPosition PlayerPosition)
		{
			this.PlayerPosition = PlayerPosition;
			_gameIsOver = false;
			_isPaused = false;
			this.BoardHasMultipleLevels = false;
			this._frame = new Sprite();
			this._frame.Texture = new ResourceTextureResolver("Textures/tilebgleft");
			PositionFrame();
			this._frame.Color = Color.FromNonPremultiplied(255, 255, 255, 255);

			AddSprite(_frame);

			this._buttonLegend = new LegendView_Vertical(true);
			this._buttonLegend.LegendFontName = "Fonts/GillSansBold";
			this._buttonLegend.VerticalPaddingBetweenEntries = 5;
			this._buttonLegend.PickableFontColor = Color.Black;
			this._buttonLegend.PickableDropShadowColor = Color.White;
			this._buttonLegend.NonPickableFontColor = Color.Black;
			this._buttonLegend.NonPickableDropShadowColor = Color.White;
			if (PlayerPosition == PlayerPosition.Left)
			{
				// The button legend is anchored by its top-left corner near the top of the left
				// side, or by its bottom-right corner near the bottom of the right side, keeping
				// it clear of the picture placed at the opposite end.
				this._buttonLegend.CornerIsAt = Direction.TopLeft;
				Rectangle titleSafeArea = MotiveUtil.GetTitleSafeArea_WithWindowsScaling();
				int y = (int)this._frame.Position.Y;
				y = Math.Max(y, titleSafeArea.Y);
				this._buttonLegend.CornerPercentLocation = new Vector2(0.22f, 0.05f);
			}
			else
			{
				this._buttonLegend.CornerIsAt = Direction.BottomRight;
				Rectangle titleSafeArea = MotiveUtil.GetTitleSafeArea_WithWindowsScaling();
				int y = (int)(this._frame.Position.Y + this._frame.TextureBounds.Height);
				y = Math.Min(y, titleSafeArea.Y + titleSafeArea.Height);
				this._buttonLegend.CornerPercentLocation = new Vector2(0.78f, 0.95f);
			}
			AddView(this._buttonLegend);
            _aiProgressBar = new ProgressBarView(Rectangle.Empty);
            _aiProgressBar.IsVisible = false;
            AddView(_aiProgressBar);
            _gamerPictureSprite = new Sprite();
            _gamerPictureSprite.IsVisible = true;
            AddSprite(_gamerPictureSprite);
            _gamerTagSprite = new TextSprite();
            _gamerTagSprite.Origin = new Vector2(0.5f, 0.5f);
            _gamerTagSprite.FontName = "Fonts/GillSansBold";
            _gamerTagSprite.LineHeight = 27;
            _gamerTagSprite.Color = Color.White;
            _gamerTagSprite.DropShadowColor = Color.Black;
            _gamerTagSprite.DropShadowOffset = new Vector2(1, 1);
            AddSprite(_gamerTagSprite);
                

            _playerLegend = new LegendView_Vertical(true);
            // A remote human can be messaged with the right shoulder button or C, which calls
            // Chat.
            _playerLegend.AddLegendEntry(new LegendButtonEntry(Buttons.RightShoulder, Keys.C, "Chat", Chat, LogicalGamerIndex.One, true));
			AddView(_playerLegend);
            SetGameData(GameData);
            SetPlayer(Player, false);
			this.GameData.Board.StateRefresh += new EventHandler<EventArgs>(Board_StateRefresh);
		}
	}
}
