using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.GamerServices;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Class that allows us to determine Gamepad and keyboard inputs
    /// </summary>
    public class GamePadHelper
    {
        /// <summary>
        /// Placeholder only; the constructor overwrites it before anything reads it.
        /// </summary>
        PlayerIndex playerIndex = Microsoft.Xna.Framework.PlayerIndex.One;
        GamePadState previousState;
        GamePadState state;
        KeyboardState previousKeyState;
        KeyboardState keyState;
        MouseState previousMouseState;
        MouseState mouseState;
        MouseButton prevMouseButtons;
        MouseButton mouseButtons;

        /// <summary>
        /// When a device is disallowed, Update sets both its previous and current state to these
        /// empty states. Equal states yield no press or release edges and no input-mode switch.
        /// </summary>
        private static MouseState EmptyMouseState = new MouseState();
        private static KeyboardState EmptyKeyState = new KeyboardState();
        private static GamePadState EmptyGamePadState = new GamePadState();

        /// <summary>
        /// Gets the most recent input mode, between gamepad and keyboard+mouse.
        /// </summary>
        public InputMode InputMode { get; private set; }

        /// <summary>
        /// Holds the position of the cursor on the screen.  This value can be null if
        /// the keyboard and mouse are not allowed.
        /// Always use this instead of using the mouse state.
        /// </summary>
        public Vector2? CursorPosition { get; private set; }

        /// <summary>
        /// Get/set the allowed input modes.  The input modes determine which types of input
        /// devices (gamepad or keyboard+mouse) are allowed to count.
        /// </summary>
        public InputMode AllowedInputModes
        {
            get { return allowedInputModes; }
            set
            {
                // Assigning the current value does nothing, so the previous states are not reset.
                if (value != allowedInputModes)
                {
                    bool oldKeyboardMouse = AllowedToUseKeyboardAndMouse;
                    bool oldGamepad = AllowedToUseGamePad;

                    allowedInputModes = value;

                    // If the allowed input modes changed from not having keyboard&mouse to having them, then we must reset
                    // the previous states of the keyboard and mouse to the current states.  This is so that we don't get
                    // false JustPressed detections next frame if a key was pressed but we were, at the time, not allowing input.
                    if (!oldKeyboardMouse && AllowedToUseKeyboardAndMouse)
                    {
                        // Previous is set equal to current, so the first frame after enabling sees
                        // no change.
                        previousMouseState = mouseState = Mouse.GetState();
                        previousKeyState = keyState = Keyboard.GetState();
                    }

                    // Do the same for GamePad if it was off before.
                    if (!oldGamepad && AllowedToUseGamePad)
                    {
                        previousState = state = GamePad.GetState(playerIndex);
                    }
                }
            }
        }

        /// <summary>
        /// If true, the keyboard and mouse will be used.  Otherwise, they will be fully ignored.
        /// </summary>
        public bool AllowedToUseKeyboardAndMouse
        {
            get { return (AllowedInputModes & InputMode.KeyboardMouse) != 0; }
        }

        /// <summary>
        /// If true, the gamepad will be used.  Otherwise, it will be ignored.
        /// </summary>
        public bool AllowedToUseGamePad
        {
            get { return (AllowedInputModes & InputMode.GamePad) != 0; }
        }

        /// <summary>
        /// The mapping between gamepad buttons and keys.  For D-Pad directions, we map them
        /// to the arrow keys.
        /// </summary>
        Dictionary<int, Keys> _keyMapping = new Dictionary<int, Keys>();

        /// <summary>
        /// Both devices are allowed from the start; the constructor's Update relies on this.
        /// </summary>
        InputMode allowedInputModes = InputMode.GamePad | InputMode.KeyboardMouse;

        /// <summary>
        /// Creates a new GamepadHandler to monitor the specified player's
        /// gamepad.
        /// </summary>
        /// <param name="player"></param>
        public GamePadHelper(PlayerIndex player)
        {
            // button to key mapping
            _keyMapping.Add(16, Keys.Enter);
            // Keys are Buttons values cast to int, matching the (int)button lookups below.
            // Dictionary.Add throws on a repeated key, so each value must appear once.
            _keyMapping.Add(32, Keys.Back);
            _keyMapping.Add(4096, Keys.A);
            _keyMapping.Add(8192, Keys.B);
            _keyMapping.Add(16384, Keys.X);
            _keyMapping.Add(32768, Keys.Y);
            // dpad
            _keyMapping.Add(1, Keys.Up);
            _keyMapping.Add(2, Keys.Down);
            _keyMapping.Add(4, Keys.Left);
            _keyMapping.Add(8, Keys.Right);
            // A second set of button values also maps onto the arrow keys, so more than one button
            // can produce the same key.
            _keyMapping.Add(268435456, Keys.Up);
            _keyMapping.Add(536870912, Keys.Down);
            _keyMapping.Add(2097152, Keys.Left);
            _keyMapping.Add(1073741824, Keys.Right);
            // misc
            _keyMapping.Add(256, Keys.Insert);
            _keyMapping.Add(512, Keys.PageUp);

            // Must be set before ReloadThumbstickPreferences and Update, which both read
            // playerIndex.
            this.playerIndex = player;

            // Get thumb stick preferences from the gamer.
            ReloadThumbstickPreferences();

            // These are static events; the handlers are removed only in the finalizer.
            SignedInGamer.SignedIn += GamePadHelper_SignedIn;
            SignedInGamer.SignedOut += GamePadHelper_SignedOut;

            // Fills state before GamePadIsConnected reads it. If input is disabled or the guide is
            // visible, state stays default and the mode starts as KeyboardMouse.
            Update(Keyboard.GetState(), Mouse.GetState());

            // Start by assuming that the input mode is due to the gamepad, unless it's disconnected.
            if (GamePadIsConnected())
            {
                InputMode = InputMode.GamePad;
            }
            else
            {
                InputMode = InputMode.KeyboardMouse;
            }

            // This equals the field initializer, so the setter does nothing here.
            AllowedInputModes = InputMode.GamePad | InputMode.KeyboardMouse;
        }

        ~GamePadHelper()
        {
            SignedInGamer.SignedIn -= GamePadHelper_SignedIn;
            SignedInGamer.SignedOut -= GamePadHelper_SignedOut;
        }

        private void ReloadThumbstickPreferences()
        {
            // Only the no-gamer case is handled; otherwise _movementThumbstick keeps its current
            // value.
            SignedInGamer gamer = LogicalGamer.GetSignedInGamer(LogicalGamer.GetLogicalIndex(playerIndex));

            // If no gamer present, go with default
            if (gamer == null)
            {
                _movementThumbstick = Thumbstick.Left;
            }
        }

        /// <summary>
        /// When a player signs in, reload the thumbstick values.
        /// </summary>
        public void GamePadHelper_SignedIn(object sender, SignedInEventArgs args)
        {
            ReloadThumbstickPreferences();
        }

        /// <summary>
        /// When a player signs out, reload the thumbstick values.
        /// </summary>
        public void GamePadHelper_SignedOut(object sender, SignedOutEventArgs args)
        {
            ReloadThumbstickPreferences();
        }

        /// <summary>
        /// Determines whether a gamepad button is down
        /// </summary>
        /// <param name="button">the button to check</param>
        /// <returns>True if the button is down</returns>
        public bool IsDown(Buttons button)
        {
            // While the guide is visible, every query reports no input.
            return !GuideUtil.IsVisible && (state.IsButtonDown(button));
        }

        /// <summary>
        /// Determines whether a gamepad button is up
        /// </summary>
        /// <param name="button">The Button to test</param>
        /// <returns>True if the button is up</returns>
        public bool IsUp(Buttons button)
        {
            bool mapped = _keyMapping.ContainsKey((int)button);
            // True if the guide is visible, the pad button is up, or the mapped key is up.
            // Unmapped buttons check only the pad.
            return (GuideUtil.IsVisible) ||
                (state.IsButtonUp(button) ||
                (mapped && keyState.IsKeyUp(_keyMapping[(int)button])));
        }

        /// <summary>
        /// Determines whether a key is down
        /// </summary>
        /// <param name="key">test key</param>
        /// <returns>true if key is currently down</returns>
        public bool IsDown(Keys key)
        {
            return !GuideUtil.IsVisible && (keyState.IsKeyDown(key));
        }

        /// <summary>
        /// Determine if either shift is down.
        /// </summary>
        /// <returns></returns>
        public bool IsShiftDown()
        {
            return (IsDown(Keys.LeftShift) || IsDown(Keys.RightShift));
        }

        /// <summary>
        /// Determines whether a key is up
        /// </summary>
        /// <param name="key">test key</param>
        /// <returns>true if up, false if not</returns>
        public bool IsUp(Keys key)
        {
            // While the guide is visible this returns false, so a key then reads as neither down
            // nor up.
            return !GuideUtil.IsVisible && (keyState.IsKeyUp(key));
        }

        /// <summary>
        /// Determines whether a button was pressed on the gamepad or keyboad
        /// </summary>
        /// <param name="button">The button to check</param>
        /// <returns>True if the button was pressed on the gamepad or keyboard</returns>
        public bool WasPressed(Buttons button)
        {
            bool mapped = _keyMapping.ContainsKey((int)button);
            // Either a pad edge or an edge on the mapped key counts. mapped is tested first, so
            // the indexer never sees an unmapped button.
            return (!GuideUtil.IsVisible && AllowedToUseGamePad && previousState.IsButtonUp(button) && state.IsButtonDown(button)) ||
                   (AllowedToUseKeyboardAndMouse && mapped != false && previousKeyState.IsKeyUp(_keyMapping[(int)button]) && keyState.IsKeyDown(_keyMapping[(int)button]));
        }

        /// <summary>
        /// Determines whether a button has been released.
        /// </summary>
        /// <param name="button">returns true if button was pressed</param>
        /// <returns></returns>
        public bool WasButtonReleased(Buttons button)
        {
            // AllowedToUseGamePad is not checked here. When the pad is disallowed, both states are
            // empty, so this stays false.
            return !GuideUtil.IsVisible && (previousState.IsButtonDown(button)) && (state.IsButtonUp(button));
        }

        /// <summary>
        /// Determine if a button was pressed.
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool WasButtonPressed(Buttons button)
        {
            return !GuideUtil.IsVisible && (previousState.IsButtonUp(button)) && (state.IsButtonDown(button));
        }

        /// <summary>
        /// Determines whether a key was pushed on the keyboard.
        /// </summary>
        /// <param name="keyToTest">The key to check</param>
        /// <returns>return true of key was pressed</returns>
        public bool WasKeyPressed(Keys keyToTest)
        {
            return !GuideUtil.IsVisible && (previousKeyState.IsKeyUp(keyToTest)) && (keyState.IsKeyDown(keyToTest));
        }

        /// <summary>
        /// Determines whether a key was released on the keyboard.
        /// </summary>
        /// <param name="keyToTest"></param>
        /// <returns></returns>
        public bool WasKeyReleased(Keys keyToTest)
        {
            return !GuideUtil.IsVisible && (previousKeyState.IsKeyDown(keyToTest)) && (keyState.IsKeyUp(keyToTest));
        }

        /// <summary>
        /// Determines whether a button was released on the gamepad or keyboard
        /// </summary>
        /// <param name="button">The button to check</param>
        /// <returns>True if the button was released</returns>
        public bool WasReleased(Buttons button)
        {
            bool mapped = _keyMapping.ContainsKey((int)button);
            // Same rule as WasPressed, with the edge reversed.
            return (!GuideUtil.IsVisible && AllowedToUseGamePad && previousState.IsButtonDown(button) && state.IsButtonUp(button)) ||
                   (AllowedToUseKeyboardAndMouse && mapped != false && previousKeyState.IsKeyDown(_keyMapping[(int)button]) && keyState.IsKeyUp(_keyMapping[(int)button]));
        }

        /// <summary>
        /// Determine how much the mouse wheel has scrolled.  If it returns >0, the mouse wheel
        /// has scrolled up.  If it returns <0, the mouse wheel has scrolled down.
        /// </summary>
        /// <returns>how far the mouse wheel has scrolled</returns>
        public int GetScrollDelta()
        {
            if (GuideUtil.IsVisible)
            {
                return 0;
            }

            // Worked example: previous 240 and current 120 return 120. Equal values return 0.
            return (previousMouseState.ScrollWheelValue - mouseState.ScrollWheelValue);
        }

        /// <summary>
        /// Get which mouse buttons have been set since the last time Update was called.
        /// </summary>
        public MouseButton MouseButtonsPressed
        {
            // XOR keeps the bits that changed, and AND with the current set keeps the new ones.
            // Example: previous Left|Right, now Left|Middle gives changed Right|Middle, then
            // Middle.
            get { return (mouseButtons ^ prevMouseButtons) & (mouseButtons); }
        }

        /// <summary>
        /// Get which mouse buttons have been released since the last time Update was called.
        /// </summary>
        public MouseButton MouseButtonsReleased
        {
            // Same example: changed Right|Middle AND previous Left|Right gives Right.
            get { return (mouseButtons ^ prevMouseButtons) & (prevMouseButtons); }
        }

        /// <summary>
        /// Determines if the specified button has been pressed.  Returns true if the button
        /// wasn't pressed, yet is pressed, in the last Update call.
        /// </summary>
        public bool WasMousePressed(MouseButton button)
        {
            // For a combined flag, every bit must be set now, and not all of them may have been
            // set before.
            return !GuideUtil.IsVisible && (prevMouseButtons & button) != button && (mouseButtons & button) == button;
        }

        /// <summary>
        /// Determines if the specified button has been released. Returns true if the button was
        /// pressed, yet isn't pressed, in the last Update call.
        /// </summary>
        public bool WasMouseReleased(MouseButton button)
        {
            return !GuideUtil.IsVisible && (prevMouseButtons & button) == button && (mouseButtons & button) != button;
        }

        /// <summary>
        /// Determines if the mouse has moved since the last Update call.
        /// </summary>
        /// <returns></returns>
        public bool WasMouseMoved()
        {
            return !GuideUtil.IsVisible && (previousMouseState.X != mouseState.X || previousMouseState.Y != mouseState.Y);
        }

        Thumbstick _movementThumbstick = Thumbstick.Left;

        /// <summary>
        /// Gets the thumbstick used for avatar movement.
        /// </summary>
        /// <returns></returns>
        public Thumbstick GetMovementThumbstick()
        {
            return _movementThumbstick;
        }

        /// <summary>
        /// Gets the state of the thumb-stick used for movement.
        /// </summary>
        public Vector2 GetMovementThumbstickState()
        {
            if (GuideUtil.IsVisible)
            {
                return Vector2.Zero;
            }
            return GetThumbstickState(GetMovementThumbstick());
        }

        /// <summary>
        /// Gets the state of the specified thumbstick.
        /// </summary>
        /// <param name="Thumbstick">Which thumbstick.</param>
        /// <returns>The state of the specified thumbstick.</returns>
        public Vector2 GetThumbstickState(Thumbstick Thumbstick)
        {
            // Reads the last state stored by Update, not a live poll.
            Vector2 state = (Thumbstick == Thumbstick.Left) ?
                this.state.ThumbSticks.Left : this.state.ThumbSticks.Right;

            if (GuideUtil.IsVisible)
            {
                return Vector2.Zero;
            }
            return state;
        }

        /// <summary>
        /// Returns true if the state of the specified thumbstick is "significant".
        /// </summary>
        /// <param name="thumbstick">The thumbstick to check.</param>
        /// <returns>Is the value of the specified thumbstick "significant"?</returns>
        public bool ThumbstickMovementIsSignificant(Thumbstick Thumbstick)
        {
            return ThumbstickMovementIsSignificant(GetThumbstickState(Thumbstick));
        }

        /// <summary>
        /// Returns true if the specified thumbstick state would be considered "significant".
        /// </summary>
        /// <param name="thumbstickState">The Vector2 storing the thumbstick state.</param>
        /// <returns>Is the specified thumbstick state "significant"?</returns>
        public static bool ThumbstickMovementIsSignificant(Vector2 thumbstickState)
        {
            // 35 percent means a dead zone of radius 0.35 in stick units.
            float PERCENT_THRESHOLD = 35f;
            return ThumbstickMovementIsSignificant(thumbstickState, PERCENT_THRESHOLD);
        }

        /// <summary>
        /// Returns true if the specified thumbstick state would be considered "significant".
        /// </summary>
        /// <param name="thumbstickState">The Vector2 storing the thumbstick's state.</param>
        /// <param name="percentToIgnore">The threshold percentage of movement below which the thumbstick is ignored.</param>
        /// <returns>Is the specified thumbstick state "significant"?</returns>
        public static bool ThumbstickMovementIsSignificant(Vector2 thumbstickState, float percentToIgnore)
        {
            bool is_significant = true;

            // Values within the threshold will be ignored
            if (percentToIgnore > 0)
            {
                const float PERCENTAGE_MAX = 100.0f;

                // The interior of the circle is the area filtered by threshold.
                float x = thumbstickState.X;
                float y = thumbstickState.Y;

                // If the values of the thumbstick only exist in the circle that is ignored entirely, then it isn't significant.
                float percentage = percentToIgnore / PERCENTAGE_MAX;
                // Squared lengths are compared to avoid a square root. (0.2, 0.2) gives 0.08 <
                // 0.1225, which is ignored; (0.3, 0.3) gives 0.18, which is significant.
                if ((x * x + y * y) < (percentage * percentage))
                {
                    is_significant = false;
                }
            }

            return is_significant;
        }

        /// <summary>
        /// Gets the angle in degrees between the +x axis and the thumbstick direction vector.
        /// </summary>
        /// <param name="thumbstickState">The thumbstick state.</param>
        /// <returns></returns>
        public static float GetThumbstickAngle(Vector2 thumbstickState)
        {
            float degreeMeasure = 0;

            float x = thumbstickState.X;
            float y = thumbstickState.Y;
            // Atan2 yields -180..180 degrees, negative only when y is below zero. For example, (0,
            // -1) gives -90, which is stored as 270.
            float angle = (float)System.Math.Atan2(y, x);
            degreeMeasure = MathHelper.ToDegrees(angle);
            // Add 360 because we don't want to have negative angles.  Doing this keeps
            // an angle that should be -130, at 230.  They mean the same thing, but this
            // makes it easier to work with when determining if the angle has passed a threshold.
            if (y < 0)
            {
                degreeMeasure = 360 + degreeMeasure;
            }
            return degreeMeasure;
        }

        /// <summary>
        /// Determines if a gamepad is currently connected
        /// </summary>
        /// <returns>True if the gamepad is connected</returns>
        public bool GamePadIsConnected()
        {
            // Reflects the last Update. While the gamepad is disallowed, state is empty and this
            // reports false.
            return state.IsConnected;
        }

        /// <summary>
        /// Updates the states of the keyboard, gamepad and mouse.
        /// </summary>
        public void Update(KeyboardState newKeyState, MouseState newMouseState)
        {
            // Update the mouse and keyboard and gamepad states.
            if (InputHelper.InputEnabled && !GuideUtil.IsVisible)
            {
                if (AllowedToUseGamePad)
                {
                    // Previous must be copied before current is replaced, or every edge test
                    // compares a state with itself.
                    previousState = state;
                    state = GamePad.GetState(playerIndex);
                }
                else
                {
                    previousState = EmptyGamePadState;
                    state = EmptyGamePadState;
                }

                if (AllowedToUseKeyboardAndMouse)
                {
                    previousMouseState = mouseState;
                    mouseState = newMouseState;
                    previousKeyState = keyState;
                    keyState = newKeyState;
                }
                else
                {
                    previousMouseState = EmptyMouseState;
                    mouseState = EmptyMouseState;
                    previousKeyState = EmptyKeyState;
                    keyState = EmptyKeyState;
                }

                // The set is rebuilt from scratch so released buttons drop out. With the mouse
                // disallowed, the empty state yields None.
                prevMouseButtons = mouseButtons;
                mouseButtons = MouseButton.None;

                // Quick check for pressed buttons
                mouseButtons |= (mouseState.LeftButton == ButtonState.Pressed) ? MouseButton.Left : MouseButton.None;
                mouseButtons |= (mouseState.MiddleButton == ButtonState.Pressed) ? MouseButton.Middle : MouseButton.None;
                mouseButtons |= (mouseState.RightButton == ButtonState.Pressed) ? MouseButton.Right : MouseButton.None;

                // Update the input mode if we have input
                // Test mouse first, since a gamepad can't use the mouse and won't run any movement events.
                if (!AllowedToUseGamePad || !previousMouseState.Equals(mouseState) || !previousKeyState.Equals(keyState))
                {
                    InputMode = InputMode.KeyboardMouse;
                }
                else if (!AllowedToUseKeyboardAndMouse || (!previousState.Buttons.Equals(state.Buttons)
                    || ThumbstickMovementIsSignificant(Thumbstick.Left) || ThumbstickMovementIsSignificant(Thumbstick.Right)))
                {
                    InputMode = InputMode.GamePad;
                }
            }

            // Uses the passed newMouseState, not the stored mouseState. With no game instance, the
            // previous position is kept.
            if (AllowedToUseKeyboardAndMouse)
            {
                if (GameBase.Game != null)
                {
                    CursorPosition = GameBase.Game.TranslateCursorPosition(newMouseState);
                }
            }
            else
            {
                // A null position makes Cursor.Draw skip drawing.
                CursorPosition = null;
            }
        }

        /// <summary>
        /// Returns the active player's GamePadHelper.  This method attempts to handle any null
        /// references and just returns null instead.
        /// </summary>
        /// <param name="GameData">The game data for the played.</param>
        /// <returns>The player's GamePadHelper object, or null if one couldn't be
        /// immediately obtained.</returns>
        public static GamePadHelper GetActiveGamePad(IGameData GameData)
        {
            GamePadHelper gph = null;

            // Returns null if the game data, active player, its data, or its logical index is
            // null.
            if (GameData != null && GameData.GetActivePlayer() != null &&
                GameData.GetActivePlayer().Data != null &&
                GameData.GetActivePlayer().Data.LogicalGamerIndex != null)
            {
                gph = InputHelper.GamePads[GameData.GetActivePlayer().Data.LogicalGamerIndex.Value];
            }

            return gph;
        }
    }
}
