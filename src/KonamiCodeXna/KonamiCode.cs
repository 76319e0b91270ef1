namespace KonamiCodeXna
{

	/// <summary>
	/// The KonamiCode class monitors the keyboard
	/// state, and determines whether the correct
	/// series of keys were pressed by the user.
	/// </summary>
	public class KonamiCode
	{
		/// <summary>
		/// The keyboard and gamepad sequences are matched separately, each with its own progress
		/// counter.
		/// </summary>
		private Microsoft.Xna.Framework.Input.Keys[] correctKeySequence = new Microsoft.Xna.Framework.Input.Keys[] { Microsoft.Xna.Framework.Input.Keys.Up, Microsoft.Xna.Framework.Input.Keys.Up, Microsoft.Xna.Framework.Input.Keys.Down, Microsoft.Xna.Framework.Input.Keys.Down, Microsoft.Xna.Framework.Input.Keys.Left, Microsoft.Xna.Framework.Input.Keys.Right, Microsoft.Xna.Framework.Input.Keys.Left, Microsoft.Xna.Framework.Input.Keys.Right, Microsoft.Xna.Framework.Input.Keys.B, Microsoft.Xna.Framework.Input.Keys.A };
		private Microsoft.Xna.Framework.Input.Buttons[] correctButtonSequence = new Microsoft.Xna.Framework.Input.Buttons[] {Microsoft.Xna.Framework.Input.Buttons.DPadUp, Microsoft.Xna.Framework.Input.Buttons.DPadUp,
                  Microsoft.Xna.Framework.Input.Buttons.DPadDown, Microsoft.Xna.Framework.Input.Buttons.DPadDown,
                  Microsoft.Xna.Framework.Input.Buttons.DPadLeft, Microsoft.Xna.Framework.Input.Buttons.DPadRight,
                  Microsoft.Xna.Framework.Input.Buttons.DPadLeft, Microsoft.Xna.Framework.Input.Buttons.DPadRight,
                  Microsoft.Xna.Framework.Input.Buttons.B, Microsoft.Xna.Framework.Input.Buttons.A };

		/// <summary>
		/// Index of the next expected key, always from 0 to Length − 1 between calls, because
		/// reaching Length resets it to 0.
		/// </summary>
		private int numCorrectKeyboard;
		/// <summary>
		/// Progress keyed by the int value of PlayerIndex. A missing key means step 0.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, int> numCorrectByPlayerIndex;
		/// <summary>
		/// Missing until a player's first check, so that first check counts any held button as a
		/// new press.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, Microsoft.Xna.Framework.Input.GamePadState> previousGamePadStateByPlayerIndex;

		/// <summary>
		/// Represents the keyboard state on the previous frame
		/// </summary>
		private Microsoft.Xna.Framework.Input.KeyboardState previousKeyState;

		/// <summary>
		/// Built on first use from the distinct buttons in the sequence.
		/// </summary>
		private System.Collections.Generic.IList<Microsoft.Xna.Framework.Input.Buttons> buttonsToCheck;

		event CodeEnteredEventHandler codeEnteredRight;
		public event CodeEnteredEventHandler CodeEnteredRight
		{
			add { codeEnteredRight += value; }
			remove { codeEnteredRight -= value; }
		}

		event CodeEnteredEventHandler codeEnteredWrong;
		public event CodeEnteredEventHandler CodeEnteredWrong
		{
			add { codeEnteredWrong += value; }
			remove { codeEnteredWrong -= value; }
		}

		/// <summary>
		/// Construct a new KonamiCode detector.
		/// </summary>
		public KonamiCode()
		{
			numCorrectKeyboard = 0;
			numCorrectByPlayerIndex = new System.Collections.Generic.Dictionary<int, int>();
			previousGamePadStateByPlayerIndex = new System.Collections.Generic.Dictionary<int, Microsoft.Xna.Framework.Input.GamePadState>();
		}

		/// <summary>
		/// Checks the keyboard for the next key of the sequence.
		/// </summary>
		public void checkKeyboard()
		{
			// Call once per frame. New presses are judged against the state saved at the end of
			// the previous call.
			bool rightCode = false;

			// Fetch the keyboard state
			Microsoft.Xna.Framework.Input.KeyboardState keyboardState = Microsoft.Xna.Framework.Input.Keyboard.GetState();

			// Only a frame with a newly pressed key counts. Holding a key neither advances nor
			// resets progress.
			if (WasAnyKeyPressed(keyboardState))
			{
				// If this is the right key, say that it was.
				if (WasKeyPressed(correctKeySequence[numCorrectKeyboard], keyboardState))
				{
					// Right if the expected key went down this frame, even with other keys. A new
					// key that is not the expected one resets progress.
					rightCode = true;
				}

				// Record the result
				RecordSuccessByPlayerIndex(rightCode, null);
			}

			// Record the keyboard state
			previousKeyState = keyboardState;
		}//end checkKeyboard()

		/// <summary>
		/// Call once per frame for each player. Progress and the previous state are kept per player
		/// index.
		/// </summary>
		public void checkPlayerIndex(Microsoft.Xna.Framework.PlayerIndex playerIndex)
		{
			bool rightCode = false;
			int numCorrectForPlayerIndex = 0;
			if(numCorrectByPlayerIndex.ContainsKey((int) playerIndex))
			{
				numCorrectForPlayerIndex = numCorrectByPlayerIndex[(int) playerIndex];
			}

			// Fetch the gamepad state for this player index
			Microsoft.Xna.Framework.Input.GamePadState currentGamePadState = Microsoft.Xna.Framework.Input.GamePad.GetState(playerIndex);

			// Only buttons in the sequence are watched, so any other button neither advances nor
			// resets progress.
			if (IsAnyButtonPressed(playerIndex, currentGamePadState))
			{
				// If this is the right key, say that it was.
				if (WasButtonPressed(correctButtonSequence[numCorrectForPlayerIndex], playerIndex, currentGamePadState))
				{
					rightCode = true;
				}


				// Record the result
				RecordSuccessByPlayerIndex(rightCode, playerIndex);
			}

			// Record the gamePad state
			previousGamePadStateByPlayerIndex[(int) playerIndex] = currentGamePadState;
		}//end checkPlayerIndex(PlayerIndex)

		public bool WasAnyKeyPressed(Microsoft.Xna.Framework.Input.KeyboardState keyboardState)
		{
			// Get the keys from the keyboard we want
			Microsoft.Xna.Framework.Input.Keys[] pressedKeys = keyboardState.GetPressedKeys();
			bool wasAnyKeyPressed = false;

			// First, discard the case where no keys were pressed, since that will never count
			if (pressedKeys.Length != 0 && (pressedKeys.Length != 1 || pressedKeys[0] != Microsoft.Xna.Framework.Input.Keys.None))
			{
				// A key counts as new only if it was not in last frame's list. E.g. holding Up and
				// then pressing Down counts because of Down.
				Microsoft.Xna.Framework.Input.Keys[] pressedKeysPrev = previousKeyState.GetPressedKeys();

				// Check every key that was pressed...
				for (int i = 0; i < pressedKeys.Length && !wasAnyKeyPressed; ++i)
				{
					Microsoft.Xna.Framework.Input.Keys currentKey = pressedKeys[i];

					// ... to see if it was pressed last frame
					bool found = false;
					for (int j = 0; j < pressedKeysPrev.Length && !found; j++)
					{
						found = currentKey == pressedKeysPrev[j];
					}

					// If it's not, then we say that a key was pressed this frame.
					if (!found)
					{
						wasAnyKeyPressed = true;
					}
				}
			}

			return wasAnyKeyPressed;
		}//end WasAnyKeyPressed

		/// <summary>
		/// Returns whether the supplied key was pressed
		/// </summary>
		/// <param name="keyToCheck">The key to check</param>
		/// <returns>Whether the key was pressed this frame</returns>
		private bool WasKeyPressed(Microsoft.Xna.Framework.Input.Keys keyToCheck, Microsoft.Xna.Framework.Input.KeyboardState keyboardState)
		{
			// A key is pressed when it is up in the previous state, and down in the current state.
			return previousKeyState.IsKeyUp(keyToCheck) && keyboardState.IsKeyDown(keyToCheck);
		}

		private bool IsAnyButtonPressed(Microsoft.Xna.Framework.PlayerIndex playerIndex, Microsoft.Xna.Framework.Input.GamePadState currentGamePadState)
		{
			bool isPressed = false;

			// Get all buttons that need to be checked.
			if (buttonsToCheck == null)
			{
				// The dictionary drops duplicates. E.g. DPadUp appears twice in the sequence but
				// is checked once, giving six buttons in all.
				System.Collections.Generic.Dictionary<int, bool> buttonMap = new System.Collections.Generic.Dictionary<int, bool>();
				foreach (Microsoft.Xna.Framework.Input.Buttons button in correctButtonSequence)
				{
					buttonMap[(int) button] = false;
				}
				buttonsToCheck = new System.Collections.Generic.List<Microsoft.Xna.Framework.Input.Buttons>();
				foreach (int buttonId in buttonMap.Keys)
				{
					Microsoft.Xna.Framework.Input.Buttons button = (Microsoft.Xna.Framework.Input.Buttons) buttonId;
					buttonsToCheck.Add(button);
				}
			}

			for (int i = 0; i < buttonsToCheck.Count; i++)
			{
				Microsoft.Xna.Framework.Input.Buttons button = buttonsToCheck[i];
				isPressed = isPressed || WasButtonPressed(button, playerIndex, currentGamePadState);
				if (isPressed) break;
			}

			return isPressed;
		}//end IsAnyButtonPressed(PlayerIndex)

		private bool WasButtonPressed(Microsoft.Xna.Framework.Input.Buttons button, Microsoft.Xna.Framework.PlayerIndex playerIndex, Microsoft.Xna.Framework.Input.GamePadState currentGamePadState)
		{
			bool wasPressed;
			// On a player's first check there is no previous state, so any button held down counts
			// as pressed.
			if (previousGamePadStateByPlayerIndex.ContainsKey((int) playerIndex))
			{
				wasPressed = previousGamePadStateByPlayerIndex[(int) playerIndex].IsButtonUp(button) && currentGamePadState.IsButtonDown(button);
			}
			else
			{
				wasPressed = currentGamePadState.IsButtonDown(button);
			}

			return wasPressed;
		}//end WasButtonPressed(Buttons)

		/// <param name="playerIndex">null if the keyboard is being used</param>
		public void RecordSuccessByPlayerIndex(bool rightCode, Microsoft.Xna.Framework.PlayerIndex? playerIndex)
		{
			// A null playerIndex means the keyboard. The keyboard and each gamepad keep separate
			// progress.
			if (rightCode)
			{
				if (playerIndex == null)
				{
					// Next check, see if the konami code's been pressed
					numCorrectKeyboard++;
					// Progress resets to 0 before the event, so the code can be entered again at
					// once.
					if (numCorrectKeyboard >= correctKeySequence.Length)
					{
						numCorrectKeyboard = 0;
						KonamiCodeEventArgs args = new KonamiCodeEventArgs(playerIndex);
						codeEnteredRight(this, args);
					}
				}
				else
				{
					if (numCorrectByPlayerIndex.ContainsKey((int) playerIndex.Value))
					{
						numCorrectByPlayerIndex[(int) playerIndex.Value] = numCorrectByPlayerIndex[(int) playerIndex.Value] + 1;
					}
					else
					{
						numCorrectByPlayerIndex[(int) playerIndex.Value] = 1;
					}
					// Next check, see if the konami code's been pressed for this playerIndex.
					if (numCorrectByPlayerIndex[(int) playerIndex.Value] >= correctButtonSequence.Length)
					{
						numCorrectByPlayerIndex[(int) playerIndex.Value] = 0;
						KonamiCodeEventArgs args = new KonamiCodeEventArgs(playerIndex);
						codeEnteredRight(this, args);
					}
				}
			}
			else
			{
				// A wrong press restarts from step 0 and does not count as a first step. E.g. Up
				// Up Up Down… fails and the whole code must be entered again.
				if (playerIndex == null)
				{
					numCorrectKeyboard = 0;
				}
				else
				{
					numCorrectByPlayerIndex[(int) playerIndex.Value] = 0;
				}
				// The wrong event carries the same player index, null for the keyboard.
				KonamiCodeEventArgs args = new KonamiCodeEventArgs(playerIndex);
				if (codeEnteredWrong != null)
					codeEnteredWrong(this, args);
			}
		}//end RecordSuccessByPlayerIndex()
	}//end class KonamiCode
}//end namespace KonamiCodeXna
