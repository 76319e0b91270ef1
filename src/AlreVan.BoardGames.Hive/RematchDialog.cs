/*
 * Shows a rematch prompt made of a translucent box, a border, a centered message and a legend of
 * controller and keyboard buttons. Setting RematchState only marks the legend as stale, and the
 * next UpdateInternal rebuilds the buttons and message to match the state. Accept and Decline act
 * only for the gamer who opened the dialog. They look up the matching local player, pass the
 * choice to the game controller when one is found, and then raise Closed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Screens;

namespace AlreVan.BoardGames.Hive
{
    public class RematchDialog : View, IDialogView
    {
        private RectangleSprite _backgroundSprite;
        private BorderSprite _borderSprite;
        private TextSprite _textSprite;
        private LegendView _rematchOptions;
        /// <summary>
        /// Set when the state changes and cleared once UpdateInternal has rebuilt the legend and
        /// text. It starts false, so nothing is built until RematchState is given a value different
        /// from its current one.
        /// </summary>
        private bool legendInvalid;

        private RematchState _rematchState;

        public RematchState RematchState
        {
            get
            {
                return _rematchState;
            }
            set
            {
                // Only a real change marks the legend stale, so assigning the same state again
                // does not rebuild it.
                if (_rematchState != value)
                {
                    _rematchState = value;
                    legendInvalid = true;
                }
            }
        }
        public RematchDialog()
        {
            _backgroundSprite = new RectangleSprite();
            _backgroundSprite.Color = Color.FromNonPremultiplied(0, 0, 0, 200);
            _backgroundSprite.Position = new Vector2(350, 260);
            _backgroundSprite.SetSize(new Vector2(580, 200));

            this.AddSprite(_backgroundSprite);

            _borderSprite = new BorderSprite();
            _borderSprite.BorderThickness = 5;
            _borderSprite.Color = Color.FromNonPremultiplied(255, 180, 51, 255);
            _borderSprite.Position = new Vector2(350, 260);
            _borderSprite.SetSize(new Vector2(580, 200));

            this.AddSprite(_borderSprite);

            _textSprite = new TextSprite();
            _textSprite.LineHeight = 41;
            _textSprite.Color = Color.White;
            _textSprite.FontName = "Fonts/GillSansBold";
            _textSprite.CenterInBounds(new Rectangle(360, 260, 560, 150), true);

            this.AddSprite(_textSprite);

            _rematchOptions = new LegendView(true);
            _rematchOptions.LegendBoundary = new Rectangle(360, 260, 560, 200);

            this.AddView(_rematchOptions);
        }

        public void Accept(LogicalGamerIndex lgi)
        {
            // Presses from any other gamer are ignored, so only the player who opened the dialog
            // can answer it.
            if (lgi == OpenedBy)
            {
                IPlayer p = null;
                // If several local players match, the last one wins. If none matches, no rematch
                // is requested, but the dialog still closes.
                foreach (IPlayer item in GameBase.Game.Data.Players)
                {
                    if (item.IsLocal && item.Data.LogicalGamerIndex == lgi)
                    {
                        p = item;
                    }
                }

                if (p != null)
                {
                    GameBase.Game.Controller.RequestRematch(p);
                }

                this.Close();
            }
        }
        /// <summary>
        /// This is also the Cancel handler while waiting for the opponent, so withdrawing your own
        /// request goes through DeclineRematch too.
        /// </summary>
        public void Decline(LogicalGamerIndex lgi)
        {
            if (lgi == OpenedBy)
            {
                IPlayer p = null;
                foreach (IPlayer item in GameBase.Game.Data.Players)
                {
                    if (item.IsLocal && item.Data.LogicalGamerIndex == lgi)
                    {
                        p = item;
                    }
                }

                if (p != null)
                {
                    GameBase.Game.Controller.DeclineRematch(p);
                }

                this.Close();
            }
        }

        public event EventHandler<EventArgs> Closed;

        /// <summary>
        /// Only raises Closed, and does nothing when no handler is attached.
        /// </summary>
        public void Close()
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }

        #region IDialogView Members


        public LogicalGamerIndex OpenedBy
        {
            get;
            set;
        }

        public IScreen ParentScreen
        {
            get;
            set;
        }

        #endregion

        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            if (legendInvalid)
            {
                _rematchOptions.ClearEntries();

                // Any state other than these two leaves the legend empty and the message blank.
                switch (_rematchState)
                {
                    case RematchState.WaitingForOpponent:
                        _rematchOptions.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Cancel", Decline, null, true));
                        _textSprite.Text = "Waiting for opponent ...";
                        break;
                    case RematchState.OpponentWaiting:
                        _rematchOptions.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Accept", Accept, null, true));
                        _rematchOptions.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Decline", Decline, null, true));
                        _textSprite.Text = "Your opponent would like a rematch.";
                        break;
                    default:
                        _textSprite.Text = String.Empty;
                        break;
                }

                // The text is re-centered after each change so the new message sits in the box.
                // These bounds are taller than the ones used in the constructor.
                _textSprite.CenterInBounds(new Rectangle(360, 185, 560, 300), true);

                legendInvalid = false;
            }
        }
    }
}
