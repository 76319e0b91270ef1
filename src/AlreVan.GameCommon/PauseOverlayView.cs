using System;
using System.Linq;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Displays the "Game Paused" UI surface for when the game has been
    /// paused via the Pause handlers in the game controller.
    /// </summary>
    public class PauseOverlayView<TGameData>
        : GameView<TGameData>, IDialogView
        where TGameData : IGameData
    {
        /// <summary>
        /// Indicates that this view has switched into a state where it should
        /// be closed and the parent screen should delete it from memory.
        /// </summary>
        public event EventHandler<EventArgs> Closed;

        /// <summary>
        /// A sprite that renders an overlay for the content to the game's rendering surface.
        /// </summary>
        private Sprite overlay;

        /// <summary>
        /// Holds a reference to the game rule view to switch to.
        /// </summary>
        private IDialogView rulesView;
        /// <summary>
        /// Holds a reference to the settings view to switch to.
        /// </summary>
        private IDialogView settingsView;
        /// <summary>
        /// Holds a reference to the pause view's legend view.
        /// </summary>
        private LegendView pauseLegend;

        /// <summary>
        /// Tracks the player who opened the pause menu.
        /// </summary>
        private LogicalGamerIndex _openedBy;

        /// <inheritdoc/>
        public LogicalGamerIndex PlayerWhoPaused { get; set; }

        /// <inheritdoc/>
        public IScreen ParentScreen { get; set; }

        /// <inheritdoc/>
        public LogicalGamerIndex OpenedBy
        {
            get
            {
                return _openedBy;
            }

            set
            {
                // Setting the opener rebuilds every legend entry bound to that gamer. Clearing
                // first keeps repeated sets from duplicating entries. pauseLegend exists only
                // after the constructor has run.
                _openedBy = value;
                pauseLegend.ClearEntries();
                pauseLegend.AddLegendEntry(new LegendButtonEntry(Buttons.Back, Keys.Q, "Quit", QuitGame, this._openedBy, true));
                pauseLegend.AddLegendEntry(new LegendButtonEntry(Buttons.Y, Keys.Enter, "View Rules", ViewRules, this._openedBy, true));
                pauseLegend.AddLegendEntry(new LegendButtonEntry(Buttons.X, Keys.S, "Settings", ViewSettings, this._openedBy, true));
                pauseLegend.AddLegendEntry(new LegendButtonEntry(Buttons.Start, Keys.Escape, "Resume", ResumeGame, this._openedBy, true));
            }
        }

        /// <inheritdoc/>
        public PauseOverlayView(TGameData GameData, IDialogView RulesView, IDialogView SettingsView)
            : this(GameData, RulesView, SettingsView, "Textures/pause_overlay")
        {
            // Empty.
        }
        public PauseOverlayView(TGameData GameData, IDialogView RulesView, IDialogView SettingsView, string textureFilename) : base(GameData)
        {
            this.overlay = new Sprite();
            this.overlay.Texture = new ResourceTextureResolver(textureFilename);
            this.AddSprite(this.overlay);

            // The largest possible ZIndex, so no other view can be ordered above the overlay.
            this.ZIndex = int.MaxValue;
            // Visibility reflects the paused flag only at construction time.
            this.IsVisible = this.GameData.IsPaused;

            this.pauseLegend = new LegendView(true);
            this.AddView(this.pauseLegend);

            this.rulesView = RulesView;
            this.settingsView = SettingsView;
        }

        /// <summary>
        /// Quits the game.
        /// </summary>
        /// <param name="lgi">The requestor.</param>
        private void QuitGame(LogicalGamerIndex lgi)
        {
            // Remove the dialog, ensure it can't be interacted with, etc.
            this.Close();

            // Move to the main menu.
            this.GameData.IsPaused = false;
            // The pause flag and target screen are set before the controller is told the game was
            // aborted.
            this.GameData.NextScreenIdentifier = ScreenIdentifier.MainMenu;
            GameBase.Game.Controller.GameHasAborted();
        }

        /// <summary>
        /// Displays the Rules.
        /// </summary>
        private void ViewRules(LogicalGamerIndex lgi)
        {
            // The dialog opens for OpenedBy, not for the gamer who pressed.
            this.ParentScreen.ShowDialog(this.rulesView, this.OpenedBy);
        }
        /// <summary>
        /// Displays the Settings dialog.
        /// </summary>
        private void ViewSettings(LogicalGamerIndex lgi)
        {
            this.ParentScreen.ShowDialog(this.settingsView, this.OpenedBy);
        }

        /// <summary>
        /// Resume a paused game.
        /// </summary>
        private void ResumeGame(LogicalGamerIndex lgi)
        {
            // Only the gamer who paused can resume; presses from others are ignored. Unpausing
            // happens before Closed is raised.
            if (OpenedBy == lgi)
            {
                GameBase.Game.Controller.UnPause(lgi);
                Close();
            }
        }

        /// <summary>
        /// Fires the Closed event.
        /// </summary>
        public void Close()
        {
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }

        /// <inheritdoc/>
        protected override void UpdateLayout()
        {
            base.UpdateLayout();
            // Float division keeps the centering exact. For example, a 1280-wide screen and a
            // 1000-wide overlay give x = 140.
            overlay.Position = new Vector2(
                (GameBase.TargetScreenSize.Width - overlay.Width) / 2F,
                (GameBase.TargetScreenSize.Height - overlay.Height) / 2F);
        }
    }
}
