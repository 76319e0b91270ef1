using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using AlreVan.GameCommon.Screens;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Base of every screen of the game: three layers of views (background, content with its 3D
    /// camera, foreground), a main legend, modal dialogs, background music, and the routing of the
    /// players' input to the controls of its views.
    /// </summary>
    /// <remarks>
    /// The <see cref="ScreenTransitioner"/> enables and shows the active screen.  Each frame an
    /// enabled screen runs <see cref="UpdateInternal"/> (or <see cref="IdleUpdate"/> while a transition
    /// keeps input disabled), updates its views, then hands the keyboard, gamepads and mouse to its
    /// controls: the focused control (the first that allows navigation to it) gets ProcessInputs, every
    /// control with hotkeys gets its keys, and the mouse goes to the control under the cursor as
    /// read from the pick buffer.  While a dialog is shown, only the topmost dialog gets input.
    /// </remarks>
    public abstract class Screen<TGameData, TGameSettings, TPlayerData> : IScreen<TGameData, TGameSettings, TPlayerData>
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        #region Constants

        /// <summary>
        /// Control IDs run from 1 to this value; 0 is never given out, so a pick carrying 0 matches
        /// no control.
        /// </summary>
        private const int MAX_CONTROL_ID = 255;

        private static readonly LogicalGamerIndex[] AllGamers = new LogicalGamerIndex[]
        {
            LogicalGamerIndex.One, LogicalGamerIndex.Two, LogicalGamerIndex.Three, LogicalGamerIndex.Four
        };

        private static readonly MouseButton[] AllMouseButtons = new MouseButton[]
        {
            MouseButton.Left, MouseButton.Middle, MouseButton.Right
        };

        #endregion

        #region Events

        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> VisibleChanged;

        #endregion

        #region Fields

        /// <summary>
        /// The legend of buttons and keys along the bottom of the screen.
        /// </summary>
        protected LegendView _mainLegend;

        private bool _enabled;
        private bool _visible;
        private bool _enableBuyNow;
        private BuyNowView _buyNowView;

        private string _backgroundMusicName;
        private SoundEffectInstance _backgroundMusic;

        private ScreenLayer<TGameData, TGameSettings, TPlayerData> _dialogLayer;
        private List<IDialogView> _dialogs = new List<IDialogView>();

        private Dictionary<IControl, int> _controlIDs = new Dictionary<IControl, int>();
        private Dictionary<int, IControl> _controlsByID = new Dictionary<int, IControl>();
        private List<IControl> _controls = new List<IControl>();
        private List<IControl> _inputControls = new List<IControl>();
        private IControl _focusedControl;
        private Dictionary<IDialogView, IControl> _dialogFocus = new Dictionary<IDialogView, IControl>();
        private IControl _hoveredControl;

        #endregion

        #region Construction

        /// <summary>
        /// bgMusic names a HiveSound member; see StartMusic.
        /// </summary>
        public Screen(Game<TGameData, TGameSettings, TPlayerData> game, string bgMusic)
        {
            this.Game = game;
            this._backgroundMusicName = bgMusic;
            this.BackgroundColor = Color.Black;

            BackgroundLayer = new ScreenLayer<TGameData, TGameSettings, TPlayerData>(this);
            ContentLayer = new ScreenLayer<TGameData, TGameSettings, TPlayerData>(this);
            ForegroundLayer = new ScreenLayer<TGameData, TGameSettings, TPlayerData>(this);
            _dialogLayer = new ScreenLayer<TGameData, TGameSettings, TPlayerData>(this, false);

            _mainLegend = new LegendView(true);
            ForegroundLayer.AddView(_mainLegend);
        }

        #endregion

        #region Properties

        public Game<TGameData, TGameSettings, TPlayerData> Game { get; private set; }

        IGame IScreen.Game
        {
            get { return Game; }
        }

        public TGameData Data
        {
            get { return Game.Data; }
        }

        public ScreenLayer<TGameData, TGameSettings, TPlayerData> BackgroundLayer { get; private set; }
        public ScreenLayer<TGameData, TGameSettings, TPlayerData> ContentLayer { get; private set; }
        public ScreenLayer<TGameData, TGameSettings, TPlayerData> ForegroundLayer { get; private set; }

        /// <summary>
        /// The camera of the content layer, which shows the screen's 3D visuals.
        /// </summary>
        public Camera PrimaryCamera
        {
            get { return ContentLayer.Camera; }
        }

        /// <summary>
        /// The color the screen is cleared to before its layers are drawn.
        /// </summary>
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Shows the "Buy &amp; Unlock full game" hint on this screen (the hint itself only shows in trial mode).
        /// </summary>
        public bool EnableBuyNow
        {
            get { return _enableBuyNow; }
            set
            {
                if (_enableBuyNow != value)
                {
                    _enableBuyNow = value;
                    if (_enableBuyNow)
                    {
                        // The view is made once and kept, so turning the hint off and on again
                        // re-adds the same instance.
                        if (_buyNowView == null)
                            _buyNowView = new BuyNowView();
                        ForegroundLayer.AddView(_buyNowView);
                    }
                    else
                    {
                        ForegroundLayer.RemoveView(_buyNowView);
                    }
                }
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    // Subscribers hear of the change only through the base OnEnabledChanged, so an
                    // override that skips the base call also silences EnabledChanged.
                    OnEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    if (VisibleChanged != null)
                        VisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Overridables

        /// <summary>
        /// Called when the screen is enabled (it became the active screen) or disabled.  Starts the
        /// screen's music when enabled and pauses it when disabled, and lets go of input state.
        /// </summary>
        protected virtual void OnEnabledChanged(object sender, EventArgs args)
        {
            if (Enabled)
            {
                // Resizing on enable makes the layout match the output size as it is now.
                Resize();
                StartMusic(false);
            }
            else
            {
                PauseMusic();
                // Focus, hover and mouse capture are let go, so no control stays focused, hovered
                // or capturing while the screen is inactive.
                ReleaseInput();
            }

            if (EnabledChanged != null)
                EnabledChanged(this, args);
        }

        /// <summary>
        /// The screen's own logic, run every frame while the screen is enabled and input is enabled.
        /// </summary>
        public virtual void UpdateInternal(GameTime gameTime)
        {
        }

        /// <summary>
        /// Run instead of UpdateInternal while input is disabled (during a screen transition), for
        /// work that must go on while the screen takes no input.
        /// </summary>
        public virtual void IdleUpdate(GameTime gameTime)
        {
        }

        /// <summary>
        /// The output size changed; screens with size-dependent state (cameras) override this.
        /// </summary>
        public virtual void Resize()
        {
            UpdateLayout();
        }

        /// <summary>
        /// Ends the layout pass of the views, after they have laid themselves out in their update,
        /// so that views can be added and removed again.
        /// </summary>
        public virtual void UpdateLayout()
        {
            BackgroundLayer.UnlockLayout();
            ContentLayer.UnlockLayout();
            ForegroundLayer.UnlockLayout();
            _dialogLayer.UnlockLayout();
        }

        /// <summary>
        /// Routes the mouse to the control under the cursor.  PickResult is what the game controller
        /// decoded from the pick buffer under the cursor, or null when nothing is there.
        /// </summary>
        protected virtual void HandleMouseNavigation(IMousePickingResult pickResult)
        {
            LogicalGamerIndex? mouseGamer = GetMouseGamer();
            if (mouseGamer == null)
                return;
            // With no gamer on keyboard and mouse, hover is left as it was, even if the cursor
            // moved.
            LogicalGamerIndex lgi = mouseGamer.Value;

            IControl pickedControl = null;
            int subComponentID = -1;
            ControlPickResult controlPick = pickResult as ControlPickResult;
            if (controlPick != null)
            {
                IControl control;
                // Only controls taking input count, so while a dialog is shown, the controls
                // beneath it are neither hovered nor clicked.
                if (_controlsByID.TryGetValue(controlPick.ControlID, out control) && _inputControls.Contains(control))
                {
                    pickedControl = control;
                    subComponentID = controlPick.SubComponentID;
                }
            }

            // Leave goes to the old control before Enter goes to the new one; a control under the
            // cursor on consecutive frames is not entered again.
            if (pickedControl != _hoveredControl)
            {
                if (_hoveredControl != null)
                    _hoveredControl.Leave(lgi);
                _hoveredControl = pickedControl;
                if (_hoveredControl != null)
                    _hoveredControl.Enter(lgi);
            }

            if (pickedControl != null && InputHelper.WasMouseMoved())
            {
                pickedControl.MouseMove(lgi, subComponentID);
            }

            int scrollDelta = InputHelper.GetScrollDelta();
            if (pickedControl != null && scrollDelta != 0)
            {
                pickedControl.Scroll(lgi, scrollDelta);
            }

            // The buttons are flags and each of the three is checked on its own; a press and a
            // release in the same frame are both handled, the press first.
            MouseButton pressed = InputHelper.MouseButtonsPressed;
            MouseButton released = InputHelper.MouseButtonsReleased;
            for (int i = 0; i < AllMouseButtons.Length; i++)
            {
                MouseButton button = AllMouseButtons[i];

                if ((pressed & button) == button && pickedControl != null)
                {
                    // A click focuses only a control that allows navigation to it, but MouseDown
                    // reaches the control either way.
                    if (pickedControl.AllowNavigationTo)
                        SetFocus(pickedControl);
                    pickedControl.MouseDown(lgi, button, subComponentID);
                }

                if ((released & button) == button)
                {
                    // The control that captured the mouse hears about the release wherever it happens;
                    // -1 tells it the release was not over it.
                    Pair<IControl, int> captured = InputHelper.CapturedControl;
                    if (captured != null && captured.First != null)
                    {
                        if (captured.First == pickedControl)
                            captured.First.MouseUp(lgi, button, subComponentID);
                        else
                            captured.First.MouseUp(lgi, button, -1);
                    }
                    else if (pickedControl != null)
                    {
                        pickedControl.MouseUp(lgi, button, subComponentID);
                    }
                }
            }
        }

        #endregion

        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            // With input disabled, IdleUpdate runs in place of UpdateInternal; the layers update
            // either way.
            if (InputHelper.InputEnabled)
                UpdateInternal(gameTime);
            else
                IdleUpdate(gameTime);

            BackgroundLayer.Update(gameTime);
            ContentLayer.Update(gameTime);
            ForegroundLayer.Update(gameTime);
            _dialogLayer.Update(gameTime);
            UpdateLayout();

            // Controls are gathered after the layers updated, so views added this frame get IDs
            // and pick colors before the mouse is read.
            RefreshControls();

            // Update also runs while disabled; input is then neither routed nor consumed.
            if (Enabled && InputHelper.InputEnabled)
            {
                ProcessInput();
            }
        }

        /// <summary>
        /// Draws the layers, each through its render strategy into a buffer of its own, and composes
        /// them over the background color into the screen target, which is left set.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch batch, RenderTarget2D screenTarget)
        {
            GraphicsDevice device = GameBase.GraphicsDevice;
            device.SetRenderTarget(screenTarget);
            device.Clear(BackgroundColor);

            DrawLayer(BackgroundLayer, gameTime, batch, screenTarget);
            DrawLayer(ContentLayer, gameTime, batch, screenTarget);
            DrawLayer(ForegroundLayer, gameTime, batch, screenTarget);
            DrawLayer(_dialogLayer, gameTime, batch, screenTarget);

            device.SetRenderTarget(screenTarget);
        }

        private void DrawLayer(ScreenLayer<TGameData, TGameSettings, TPlayerData> layer, GameTime gameTime, SpriteBatch batch, RenderTarget2D screenTarget)
        {
            if (!layer.ShouldDraw)
                return;

            // Each layer is drawn into an aux buffer of its own, released once it is composed onto
            // the screen target.
            RenderTarget2D layerTarget = GameBase.GetAuxBuffer();
            layer.Draw(gameTime, layerTarget, batch);

            GameBase.GraphicsDevice.SetRenderTarget(screenTarget);
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // AlphaBlend lets the transparent parts of a layer show the layers below and the
            // background color.
            batch.Draw(layerTarget, Vector2.Zero, Color.White);
            batch.End();

            GameBase.ReleaseAuxBuffer(layerTarget);
        }

        #endregion

        #region Dialogs

        /// <summary>
        /// Shows a dialog over the screen until it closes.  While it is shown it alone gets input;
        /// dialogs shown from a dialog stack on top of it.
        /// </summary>
        public void ShowDialog(IDialogView Dialog, LogicalGamerIndex LogicalGamerIndex)
        {
            // A dialog already shown is ignored, so Closed is never subscribed twice.
            if (Dialog == null || _dialogs.Contains(Dialog))
                return;

            Dialog.ParentScreen = this;
            Dialog.OpenedBy = LogicalGamerIndex;
            Dialog.Closed += Dialog_Closed;

            _dialogs.Add(Dialog);
            _dialogLayer.AddView(Dialog);
        }

        private void Dialog_Closed(object sender, EventArgs e)
        {
            IDialogView dialog = sender as IDialogView;
            // Remove fails for dialogs this screen does not hold, and those are left alone; any
            // shown dialog may close, not only the topmost.
            if (dialog != null && _dialogs.Remove(dialog))
            {
                dialog.Closed -= Dialog_Closed;
                _dialogLayer.RemoveView(dialog);

                IControl dialogFocus;
                // The closed dialog's saved focus is blurred and dropped; the screen's focus and
                // the other dialogs' focus stay as they were.
                if (_dialogFocus.TryGetValue(dialog, out dialogFocus))
                {
                    _dialogFocus.Remove(dialog);
                    dialogFocus.Blur();
                }
            }
        }

        #endregion

        #region Music

        /// <summary>
        /// Starts (or resumes) the screen's background music, a <see cref="HiveSound"/> named by the
        /// string the screen was made with.
        /// </summary>
        public void StartMusic(bool forceRestart)
        {
            HiveSound song;
            // The name must match a HiveSound member (Enum.TryParse here is case-sensitive);
            // otherwise nothing starts and _backgroundMusic keeps the instance it had.
            if (!String.IsNullOrEmpty(_backgroundMusicName) && Enum.TryParse<HiveSound>(_backgroundMusicName, out song))
            {
                _backgroundMusic = Sound.PlayMusic(song, forceRestart);
            }
        }

        public void PauseMusic()
        {
            // Only a playing instance is paused; disposed, stopped or already paused ones are left
            // as they are.
            if (_backgroundMusic != null && !_backgroundMusic.IsDisposed && _backgroundMusic.State == SoundState.Playing)
            {
                _backgroundMusic.Pause();
            }
        }

        public string GetBackgroundMusicName()
        {
            return _backgroundMusicName;
        }

        public SoundEffectInstance GetBackgroundMusic()
        {
            return _backgroundMusic;
        }

        /// <summary>
        /// Keeps playing the song of the previous screen, which has the same music, as this screen's.
        /// </summary>
        public void TakeOverPlayingSong(SoundEffectInstance cueToTakeOver)
        {
            _backgroundMusic = cueToTakeOver;
        }

        /// <summary>
        /// Forgets the song (another screen took it over), so disabling this screen leaves it playing.
        /// </summary>
        public void ClearBackgroundMusic()
        {
            _backgroundMusic = null;
        }

        public void Shutdown()
        {
            if (_backgroundMusic != null && !_backgroundMusic.IsDisposed)
            {
                _backgroundMusic.Stop();
            }
            // Cleared even when the instance was already disposed, so later PauseMusic calls do
            // nothing.
            _backgroundMusic = null;
        }

        #endregion

        #region Controls and Input

        /// <summary>
        /// Gives a control a control ID, which it encodes into the pick colors of its parts.
        /// </summary>
        public void RegisterControl(IControl Control)
        {
            // A control that is already registered keeps its ID; RefreshControls calls this every
            // frame.
            if (_controlIDs.ContainsKey(Control))
                return;

            // Takes the lowest free ID, so an ID freed by UnregisterControl goes to the next new
            // control.
            for (int id = 1; id <= MAX_CONTROL_ID; id++)
            {
                if (!_controlsByID.ContainsKey(id))
                {
                    _controlIDs[Control] = id;
                    _controlsByID[id] = Control;
                    Control.ControlID = id;
                    Control.UpdatePickIDs();
                    return;
                }
            }
            // The control stays without an ID and RefreshControls tries it again every frame,
            // logging this each time.
            Logger.log(LogLevel.WARNING, "A screen has more than " + MAX_CONTROL_ID + " controls; " + Control + " cannot be picked with the mouse.");
        }

        public void UnregisterControl(IControl Control)
        {
            int id;
            if (_controlIDs.TryGetValue(Control, out id))
            {
                _controlIDs.Remove(Control);
                _controlsByID.Remove(id);
            }
            // Focus and hover are cleared even for a control that never got an ID.
            if (_focusedControl == Control)
            {
                _focusedControl.Blur();
                _focusedControl = null;
            }
            foreach (IDialogView dialog in _dialogs)
            {
                IControl dialogFocus;
                if (_dialogFocus.TryGetValue(dialog, out dialogFocus) && dialogFocus == Control)
                {
                    dialogFocus.Blur();
                    _dialogFocus.Remove(dialog);
                    break;
                }
            }
            if (_hoveredControl == Control)
            {
                _hoveredControl = null;
            }
        }

        /// <summary>
        /// Registers the controls of the views being drawn, lets go of the ones gone, and works out
        /// which of them take input: all of them, or those of the topmost dialog.
        /// </summary>
        private void RefreshControls()
        {
            _controls.Clear();
            BackgroundLayer.CollectControls(_controls);
            ContentLayer.CollectControls(_controls);
            ForegroundLayer.CollectControls(_controls);
            _dialogLayer.CollectControls(_controls);

            // Gone controls are gathered first because UnregisterControl removes keys from
            // _controlIDs, which must not change while it is being enumerated.
            List<IControl> gone = null;
            foreach (IControl registered in _controlIDs.Keys)
            {
                if (!_controls.Contains(registered))
                {
                    if (gone == null)
                        gone = new List<IControl>();
                    gone.Add(registered);
                }
            }
            if (gone != null)
            {
                for (int i = 0; i < gone.Count; i++)
                    UnregisterControl(gone[i]);
            }

            for (int i = 0; i < _controls.Count; i++)
            {
                RegisterControl(_controls[i]);
                // UpdatePickIDs runs every frame for every control, not only when it is first
                // given an ID.
                _controls[i].UpdatePickIDs();
            }

            _inputControls.Clear();
            if (_dialogs.Count > 0)
            {
                // Only the topmost dialog's controls take input; the dialogs below it and the
                // screen's own controls get none.
                ScreenLayer<TGameData, TGameSettings, TPlayerData>.CollectControls(_dialogs[_dialogs.Count - 1], _inputControls);
            }
            else
            {
                // Order is background, content, foreground, then dialog layer; it decides which
                // control FindFocusTarget falls back to.
                _inputControls.AddRange(_controls);
            }
        }

        /// <summary>
        /// Hands this frame's input to the controls.  The set of controls and the focus are fixed for
        /// the whole frame, so one key press is never acted on twice by controls it brought up.
        /// </summary>
        private void ProcessInput()
        {
            IControl focused = FindFocusTarget();
            // Focus is settled before any input is handled, so a control that gains focus this
            // frame gets this frame's keys.
            SetFocus(focused);

            List<IControl> controls = new List<IControl>(_inputControls);

            // Keyboard and gamepad navigation for the focused control.
            if (focused != null)
            {
                // Gamers are asked in order One to Four; the first for whom ProcessInputs returns
                // true ends the loop, and the later gamers are not asked this frame.
                for (int i = 0; i < AllGamers.Length; i++)
                {
                    LogicalGamerIndex lgi = AllGamers[i];
                    if (IsAllowed(focused, lgi) && focused.ProcessInputs(lgi))
                        break;
                }
            }

            // Hotkeys: each control acts at most once per frame, for the first gamer pressing its key.
            for (int c = 0; c < controls.Count; c++)
            {
                IHasHotkeys hotkeys = controls[c] as IHasHotkeys;
                if (hotkeys == null)
                    continue;

                for (int i = 0; i < AllGamers.Length; i++)
                {
                    LogicalGamerIndex lgi = AllGamers[i];
                    if (!IsAllowed(hotkeys, lgi))
                        continue;

                    GamePadHelper pad = InputHelper.GamePads[lgi];
                    // A press is checked before a release and either one ends the gamer loop, so a
                    // control gets at most one of OnHotkeyDown and OnHotkeyUp per frame.
                    if ((hotkeys.ControllerButton.HasValue && pad.WasButtonPressed(hotkeys.ControllerButton.Value))
                        || (hotkeys.KeyboardKey.HasValue && pad.WasKeyPressed(hotkeys.KeyboardKey.Value)))
                    {
                        hotkeys.OnHotkeyDown(lgi);
                        break;
                    }
                    if ((hotkeys.ControllerButton.HasValue && pad.WasButtonReleased(hotkeys.ControllerButton.Value))
                        || (hotkeys.KeyboardKey.HasValue && pad.WasKeyReleased(hotkeys.KeyboardKey.Value)))
                    {
                        hotkeys.OnHotkeyUp(lgi);
                        break;
                    }
                }
            }

            // The mouse.
            InputHelper.UpdatePickValue();
            // The mouse is handled last, after keyboard navigation and hotkeys, and a click may
            // still move the focus.
            HandleMouseNavigation(Game.Controller.DecodePick(InputHelper.PickValue));
        }

        /// <summary>
        /// The control keyboard and gamepad navigation goes to: the focused one while it still allows
        /// it, else the first control taking input that allows navigation to it.  The screen and each
        /// dialog keep their own focus, so a control keeps its focus (and its hover) while a dialog
        /// is shown over it.
        /// </summary>
        private IControl FindFocusTarget()
        {
            IControl current = GetScopeFocus();
            // The current focus is kept only while it still allows navigation and takes input;
            // otherwise the first such control in _inputControls wins.
            if (current != null && current.AllowNavigationTo && _inputControls.Contains(current))
                return current;

            for (int i = 0; i < _inputControls.Count; i++)
            {
                if (_inputControls[i].AllowNavigationTo)
                    return _inputControls[i];
            }
            return null;
        }

        private IControl GetScopeFocus()
        {
            if (_dialogs.Count == 0)
                return _focusedControl;

            IControl dialogFocus;
            // A dialog with no stored focus yields null, so FindFocusTarget falls back to its
            // first navigable control.
            _dialogFocus.TryGetValue(_dialogs[_dialogs.Count - 1], out dialogFocus);
            return dialogFocus;
        }

        /// <summary>
        /// Moves the focus of the screen, or of the topmost dialog while one is shown.
        /// </summary>
        private void SetFocus(IControl control)
        {
            IControl current = GetScopeFocus();
            if (current != control)
            {
                if (current != null)
                    current.Blur();

                // In a dialog, focusing null removes the dialog's entry rather than storing null.
                if (_dialogs.Count == 0)
                    _focusedControl = control;
                else if (control != null)
                    _dialogFocus[_dialogs[_dialogs.Count - 1]] = control;
                else
                    _dialogFocus.Remove(_dialogs[_dialogs.Count - 1]);

                // Blur on the old control always runs before Focus on the new one.
                if (control != null)
                    control.Focus();
            }
        }

        private static bool IsAllowed(IControl control, LogicalGamerIndex lgi)
        {
            // A control with no AllowedGamer accepts every gamer.
            return !control.AllowedGamer.HasValue || control.AllowedGamer.Value == lgi;
        }

        /// <summary>
        /// The gamer using the keyboard and mouse, if any.
        /// </summary>
        private static LogicalGamerIndex? GetMouseGamer()
        {
            // The first gamer, in order One to Four, allowed the keyboard and mouse is the mouse
            // gamer.
            for (int i = 0; i < AllGamers.Length; i++)
            {
                if (InputHelper.GamePads[AllGamers[i]].AllowedToUseKeyboardAndMouse)
                    return AllGamers[i];
            }
            return null;
        }

        /// <summary>
        /// Lets go of focus, hover and mouse capture when the screen stops being the active one.
        /// </summary>
        private void ReleaseInput()
        {
            if (_focusedControl != null)
            {
                _focusedControl.Blur();
                _focusedControl = null;
            }
            foreach (IControl dialogFocus in _dialogFocus.Values)
            {
                dialogFocus.Blur();
            }
            _dialogFocus.Clear();

            if (_hoveredControl != null)
            {
                // With no mouse gamer left, Leave is sent for gamer One.
                _hoveredControl.Leave(GetMouseGamer() ?? LogicalGamerIndex.One);
                _hoveredControl = null;
            }
            InputHelper.ReleaseMouseCapture();
        }

        #endregion
    }
}
