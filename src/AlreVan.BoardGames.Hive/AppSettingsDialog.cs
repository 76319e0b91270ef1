/*
 * Builds a settings dialog inside a fixed 880 by 620 box at (200, 50). It has a white background,
 * a legend whose Back entry (B button or Escape) closes it, and a menu of audio and display
 * options. The two volume sliders start from the current Sound levels. Each accepted change goes
 * straight back into Sound through the AudioLevelChanged handlers. Closing only raises Closed; the
 * dialog does not remove itself.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon.Screens;

namespace AlreVan.BoardGames.Hive
{
    public class AppSettingsDialog : View, IDialogView
    {
        private RectangleSprite _background;
        private LegendView _legend;
        private SettingsMenuView _menuView;

        /// <summary>
        /// Kept as fields so the change handlers can read each row's current AudioLevel.
        /// </summary>
        private AudioLevelOption musicLevelCtrl;
        private AudioLevelOption sfxLevelCtrl;

        public event EventHandler<EventArgs> Closed;

        public void Close()
        {
            // With no subscribers Close does nothing.
            if (Closed != null)
            {
                Closed(this, System.EventArgs.Empty);
            }
        }

        #region Properties
        public LogicalGamerIndex OpenedBy { get; set; }
        public IScreen ParentScreen { get; set; }
        #endregion

        public AppSettingsDialog()
        {
            Rectangle Bounds = new Rectangle(200, 50, 880, 620);

            _background = new RectangleSprite();
            _background.SetSize(new Vector2(Bounds.Width, Bounds.Height));
            _background.Position = new Vector2(Bounds.Left, Bounds.Top);
            _background.Color = Color.White;
            AddSprite(_background);

            _legend = new LegendView(true);
            _legend.LegendBoundary = Bounds;
            _legend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back", Back));
            AddView(_legend);

            _menuView = new SettingsMenuView();
            _menuView.SetOptionViewingArea(Bounds);
            // The menu starts 75 pixels below the top of the box. Its options end up in the order
            // audio header, music, effects, display header, display mode, fullscreen.
            _menuView.Position = new Vector2(Bounds.Left, Bounds.Top + 75);
            // Header width is Bounds.Width + 100, that is 980.
            _menuView.AddMenuOption(new HeaderMenuOption("Audio Options", Bounds.Width + 100, 56));

            musicLevelCtrl = new AudioLevelOption("Music Volume", Sound.MusicVolume);
            musicLevelCtrl.AudioLevelChanged += new EventHandler<EventArgs>(musicLevelCtrl_AudioLevelChanged);
            _menuView.AddMenuOption(musicLevelCtrl);

            sfxLevelCtrl = new AudioLevelOption("Effects Volume", Sound.EffectsVolume);
            sfxLevelCtrl.AudioLevelChanged += new EventHandler<EventArgs>(sfxLevelCtrl_AudioLevelChanged);
            _menuView.AddMenuOption(sfxLevelCtrl);

            AddView(_menuView);

            _menuView.AddMenuOption(new HeaderMenuOption("Display Options", Bounds.Width + 100, 56));
            _menuView.AddMenuOption(new DisplayModeOption("Tile Display Mode (F2)"));
            _menuView.AddMenuOption(new FullScreenOption("Fullscreen Mode (F11)"));
        }

        private void musicLevelCtrl_AudioLevelChanged(object sender, EventArgs e)
        {
            Sound.MusicVolume = musicLevelCtrl.AudioLevel;
        }

        private void sfxLevelCtrl_AudioLevelChanged(object sender, EventArgs e)
        {
            Sound.EffectsVolume = sfxLevelCtrl.AudioLevel;
        }

        private void Back(LogicalGamerIndex lgi)
        {
            // Only the gamer recorded in OpenedBy can close the dialog; a Back press from any
            // other gamer is ignored.
            if (lgi == OpenedBy)
            {
                Close();
            }
        }
    }
}
