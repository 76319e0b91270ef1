/*
 * Shows the game-over banner, the outcome text and a legend of end-of-game actions over a game
 * view. A game-over change only queues EndGameActions; UpdateInternal runs it once a ply animation
 * has finished, or on the next update for aborted games, after filling the legend with network or
 * local choices. In network games, a remote player leaving during game over schedules removal of
 * the rematch button and declines the rematch for a local player. Layout centers the overlay and
 * insets the text bounds inside it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AlreVan.GameCommon.Screens;

namespace AlreVan.GameCommon
{
    public class GameOverView<TGameData> : GameView<TGameData> where TGameData : IGameData
    {
        // Layout data
        Rectangle outcomeBoundaries;

        // Game Over background
        Sprite gameOverOverlay;
        TextSprite gameOverText;
        /// <summary>
        /// Pending action queued by OnGameOverStateChanged and run once by UpdateInternal.
        /// </summary>
        Action afterGameStateChanged;

        LegendView _legend;

        /// <summary>
        /// Set by the PlayersChanged handler; the legend entry is removed on the next
        /// UpdateInternal.
        /// </summary>
        bool _removeRematchButton = false;
        bool plyFinished = false;

        LegendButtonEntry _rematchButton;

        public GameOverView(TGameData GameData) : base(GameData)
        {
            gameOverOverlay = new Sprite();
            gameOverOverlay.Texture = new ResourceTextureResolver("Textures/game_over_empty");

            gameOverText = new TextSprite();
            gameOverText.FontName = "Fonts/GillSansBold";
            gameOverText.LineHeight = 99;

            // Highest possible ZIndex. The view starts visible only if the game is already over
            // when it is built.
            ZIndex = int.MaxValue;
            IsVisible = GameData.IsGameOver;

            AddSprite(gameOverOverlay);
            AddSprite(gameOverText);

            GameData.GameOverStateChangedCallback += Data_GameOverStateChanged;
            GameData.PlyAnimationFinished += new EventHandler<EventArgs>(Data_PlyAnimationFinished);
            GameData.PlayersChanged += new EventHandler<PlayersChangedEventArgs>(GameData_PlayersChanged);

            _legend = new LegendView(true);
            AddView(_legend);
        }

        void GameData_PlayersChanged(object sender, PlayersChangedEventArgs e)
        {
            if (GameData.IsGameOver && GameBase.Game.Controller.IsNetworkGame)
            {
                IPlayer leftPlayer = null;
                // Finds a remote player that was removed and not added back in the same change; if
                // several qualify, the last one checked is kept.
                foreach (IPlayer p in e.RemovedPlayers)
                {
                    if (p.IsLocal == false)
                    {
                        leftPlayer = p;
                        foreach (IPlayer p2 in e.AddedPlayers)
                        {
                            if (p2 == p)
                            {
                                leftPlayer = null;
                                break;
                            }
                        }
                    }
                }

                // Acts only once a rematch button exists, which UpdateInternal creates only for a
                // live network session.
                if (leftPlayer != null && _rematchButton != null)
                {
                    _removeRematchButton = true;
                    IPlayer p1 = null;

                    // The rematch is declined on behalf of the first local player found; nothing
                    // happens if there is none.
                    foreach (IPlayer p in GameBase.Game.Data.Players)
                    {
                        if (p.IsLocal)
                        {
                            p1 = p;
                            break;
                        }
                    }

                    if (p1 != null)
                    {
                        GameBase.Game.Controller.DeclineRematch(p1);
                    }
                }
            }
        }

        void Data_GameOverStateChanged(object sender, EventArgs e)
        {
            OnGameOverStateChanged(GameData.IsGameOver);
        }
        void EndGameActions()
        {
            string gameOverMsg = string.Empty;

            if (GameData.GameOutcome != null)
            {
                gameOverMsg = GameData.GameOutcome.GetOutcomeString();
            }

            gameOverText.Text = gameOverMsg;
            gameOverText.CenterInBounds(outcomeBoundaries, true);

            IsVisible = true;

            // Players are copied into a List because PlayGameOverSound takes one.
            List<IPlayer> players = new List<IPlayer>();

            foreach(IPlayer player in GameData.Players)
            {
                players.Add(player);
            }

            if (GameData.GameOutcome != null)
            {
                GameData.GameOutcome.PlayGameOverSound(players);
            }
        }

        public virtual void OnGameOverStateChanged(bool NewGameOverState)
        {
            if (NewGameOverState)
            {
                // An aborted game does not wait for PlyAnimationFinished, so the queued actions
                // run on the next update.
                if (GameData.IsAborted)
                {
                    plyFinished = true;
                }

                afterGameStateChanged = EndGameActions;
            }
            else
            {
                // Leaving game over hides the view and drops any queued action.
                IsVisible = false;
                afterGameStateChanged = null;
            }
        }

        void Data_PlyAnimationFinished(object sender, EventArgs e)
        {
            plyFinished = true;
        }

        private void ViewStats(LogicalGamerIndex lgi)
        {
            GameBase.Game.Controller.ShowStatsDialog(lgi);
        }

        private void ReturnToMainMenu(LogicalGamerIndex lgi)
        {
            _legend.ClearEntries();
            GameBase.Game.Data.NextScreenIdentifier = ScreenIdentifier.MainMenu;
            GameBase.Game.Controller.GameHasEnded(true);
            InputHelper.GamePads[lgi].Update(Keyboard.GetState(), Mouse.GetState());
        }
        private void OnlineRematch(LogicalGamerIndex lgi)
        {
            if (GameBase.Game.Controller.IsNetworkGame)
            {
                IPlayer player = null;

                // Picks the local player whose gamer index matches the one that pressed the
                // button. Nothing is requested outside network games or when no player matches.
                foreach (IPlayer p in GameBase.Game.Data.Players)
                {
                    if (p.IsLocal && p.Data.LogicalGamerIndex == lgi)
                    {
                        player = p;
                    }
                }

                if (player != null)
                {
                    GameBase.Game.Controller.RequestRematch(player);
                }
            }
        }
        private void LocalRematch(LogicalGamerIndex lgi)
        {
            GameBase.Game.Controller.StartRematch();
            InputHelper.GamePads[lgi].Update(Keyboard.GetState(), Mouse.GetState());
        }

        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            if (_removeRematchButton)
            {
                _legend.RemoveLegendEntry(_rematchButton);
                _removeRematchButton = false;
            }

            // plyFinished is cleared even when no action is queued, so a ply that ends before game
            // over does not trigger the banner later.
            if (plyFinished)
            {
                if (afterGameStateChanged != null)
                {
                    // Clears the legend when the game is no longer over; otherwise adds entries
                    // for the current mode.
                    if (!GameBase.Game.Data.IsGameOver)
                    {
                        _legend.ClearEntries();
                    }
                    else
                    {
                        // A live network session gets Return To Lobby and, unless the game was
                        // aborted, Rematch. Otherwise the local Main Menu and Play Again choices
                        // are used.
                        if ((GameBase.Game.Data.NetworkSession != null) && (!GameBase.Game.Data.NetworkSession.IsDisposed))
                        {
                            _legend.AddLegendEntryIfNew(new LegendButtonEntry(Buttons.B, Keys.Escape, "Return To Lobby",
                                                                          ReturnToMainMenu, LogicalGamerIndex.One, true));

                            _rematchButton = new LegendButtonEntry(Buttons.A, Keys.Enter, "Rematch",
                                                                          OnlineRematch, LogicalGamerIndex.One, true);

                            if (!GameBase.Game.Data.IsAborted)
                            {
                                _legend.AddLegendEntryIfNew(_rematchButton);
                            }

                        }
                        else
                        {
                            // Add/Remove entries as necessary
                            _legend.AddLegendEntryIfNew(new LegendButtonEntry(Buttons.B, Keys.Escape, "Main Menu",
                                                                          ReturnToMainMenu, LogicalGamerIndex.One, true));
                            _legend.AddLegendEntryIfNew(new LegendButtonEntry(Buttons.A, Keys.Enter, "Play Again",
                                                                          LocalRematch, LogicalGamerIndex.One, true));
                        }

                        // View Stats is offered in both modes.
                        _legend.AddLegendEntryIfNew(new LegendButtonEntry(Buttons.Y, Keys.Y, "View Stats",
                                                                          ViewStats, LogicalGamerIndex.One, true));
                    }

                    // Invoke action
                    afterGameStateChanged();
                    // Cleared so that the end-of-game actions run once per game-over change.
                    afterGameStateChanged = null;
                }

                plyFinished = false;
            }
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();
            // Centers the overlay horizontally on a whole pixel and places it 5% down the screen.
            // For example, screen width 1280 and overlay width 601 give floor(640 - 300.5) = 339.
            gameOverOverlay.Position = new Vector2(
            (int)Math.Floor(GameBase.TargetScreenSize.Width / 2f - (gameOverOverlay.Width / 2f)),
            GameBase.TargetScreenSize.Height * .05f);

            int margin = 10;

            // The outcome text bounds are the overlay inset by 10 pixels on every side.
            outcomeBoundaries = new Rectangle((int)(gameOverOverlay.Position.X + margin),
                (int)(gameOverOverlay.Position.Y + margin),
                (int)(gameOverOverlay.Width - (2 * margin)),
                (int)(gameOverOverlay.Height - (2 * margin)));

            gameOverText.CenterInBounds(outcomeBoundaries, true);
        }
    }
}
