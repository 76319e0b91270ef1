using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace AlreVan.GameCommon.Screens
{
	/// <summary>
	/// The Unlock screen is used to unlock extras in games.  You can subclass this screen to provide game-specific unlock
	/// information and form factors, but the basic guts of this class are designed to be game-agnostic.
	/// 
	/// This screen is concerned with three main features (in a very basic, dumb, way):
	/// 1) The local user cans see what unlockable extras are available, what they unlock, and have links to how-to-unlock them.
	/// 2) Clicking on an extra-unlocking link will show the user how to get the unlocking code, and the unlocking code itself.
	/// 3) The user can enter an unlock code, which will run the 'ProcessUnlockCode' method.  This method is not implemented strictly in
	/// the UnlockScreen class, but if defined, will unlock some crazy thing in the VERY SPECIFIC subclass.
	/// 
	/// </summary>
	/// <typeparam name="TGameData"></typeparam>
	/// <typeparam name="TGameSettings"></typeparam>
	/// <typeparam name="TPlayerData"></typeparam>
	public abstract class UnlockScreen <
				TGameData,
				TGameSettings,
				TPlayerData
	>  : Screen <
				TGameData,
				TGameSettings,
				TPlayerData
	> where
			TGameData : IGameData <
						TGameSettings,
						TPlayerData
			> ,new() where
			TGameSettings : IGameSettings,new() where
			TPlayerData : IPlayerData,
			new() {
		
		// Note: You need to do this to get around platform restrictions like you can't access a static member from above.
		// This will look like this: HiveSound.Music_MainMenu.ToString()
		private static string BG_MUSIC = HiveSound.Music_Ambiance.ToString();
		
		private LegendView _legendView;
		private TextBlobView _explanationLayer;
		private UnlockScreen_AllExtrasView _extrasView;
		
		public abstract void ProcessUnlockCode(string codeEntered);
		
		/// <summary>
		/// This should return a unique-to-this-user game code that can be used to unlock extras in other games.  This means that
		/// we need a way to tell when someone is playing the game on XBLA full, XBLA Trial, the iPhone, DS, WindowsPC, etc. because they have
		/// different unlock codes.
		/// </summary>
		/// <returns></returns>
		public abstract string GetCodeFromThisGame();
		
		/// <summary>
		/// Uses the ambiance track as the default background music.
		/// </summary>
		public UnlockScreen(Game<TGameData, TGameSettings, TPlayerData> game): this(game, BG_MUSIC) {
		}
		
		public UnlockScreen(Game <
			TGameData,
			TGameSettings,
			TPlayerData
		>  game,string backgroundMusic): base(game, backgroundMusic) {
			BackgroundColor = Color.Black;
			
			// Screen layout is 2-sided, where the left hand side contains legend, and a text widget.
			Rectangle windowSafeBounds = MotiveUtil.GetTitleSafeArea_WithWindowsScaling();
			
			// Half the safe width, rounded down: a width of 1279 gives 639 here and 640 on the
			// right, so the two sides always span the whole width.
			int quarterWidth = (int)Math.Floor((double)windowSafeBounds.Width / 2);
			Rectangle leftSide = new Rectangle (windowSafeBounds.X,
			                                    windowSafeBounds.Y,
			                                    quarterWidth,
			                                    windowSafeBounds.Height);
			
			// The right side starts exactly where the left ends and takes the remainder.
			Rectangle rightSide = new Rectangle (windowSafeBounds.X + quarterWidth,
			                                     windowSafeBounds.Y,
			                                     windowSafeBounds.Width - quarterWidth,
			                                     windowSafeBounds.Height);
			
			
			// Layer that always displays some explanatory text.
			_explanationLayer = new TextBlobView();
			_explanationLayer.BorderColor = Color.Black;
			_explanationLayer.BoundingRectangle = leftSide;
			_explanationLayer.Message = GetExplanationMessage();
			ForegroundLayer.AddView(_explanationLayer);
			
			// The extras layer should show all the unlockable extras
			_extrasView = new UnlockScreen_AllExtrasView(GetUnlockableExtras());
			_extrasView.BoundingRectangle = rightSide;
			ForegroundLayer.AddView(_extrasView);
			
			
			/***********************************************************
			 * These layers control the actual operation of the screen *
			 ***********************************************************/
			// This layer contains legend entries for exiting to the main menu, or choosing to continue your game.
			_legendView = new LegendView(true);
			_legendView.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Enter Code", null, LogicalGamerIndex.One));
			_legendView.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back to Main Menu", null, LogicalGamerIndex.One));

			ForegroundLayer.AddView(_legendView);
			
		}
		
		protected override void OnEnabledChanged(object sender, EventArgs args) {
			base.OnEnabledChanged(sender, args);
			if (Enabled) {
                // Heights are recomputed on every enable and use the legend's Height as the bottom
                // edge, less a 10 pixel gap. With Height 620 and Y 60 the height becomes 550.
                int legendOffset = 10;
                // Make the explanation layer and extras views take up the proper space
                _explanationLayer.BoundingRectangle = new Rectangle(_explanationLayer.BoundingRectangle.X,
                    _explanationLayer.BoundingRectangle.Y,
                    _explanationLayer.BoundingRectangle.Width,
                    (int)_legendView.Height - _explanationLayer.BoundingRectangle.Y - legendOffset
                );

                _extrasView.BoundingRectangle = new Rectangle(_extrasView.BoundingRectangle.X,
                    _extrasView.BoundingRectangle.Y,
                    _extrasView.BoundingRectangle.Width,
                    (int)_legendView.Height - _extrasView.BoundingRectangle.Y - legendOffset
                );
				
				// Rebuilt on each enable so the trial state, the game code and any extras unlocked
				// since the last visit are shown.
				_explanationLayer.Message = GetExplanationMessage();
				_extrasView.Refresh(GetUnlockableExtras());
			}
		}
		
		protected virtual string GetExplanationMessage() {
			string message = "If you have a code to unlock extras for this game, press \"A\" to enter the code.";
			
			string game_code = GetCodeFromThisGame();
			// With no code, only the first sentence appears. In trial mode a purchase hint
			// replaces the code; otherwise the code itself is shown.
			if (!string.IsNullOrEmpty(game_code)) {
				if (GuideUtil.IsTrialMode) {
					message += "\n\n\nBuy the full version of this game to get a code that you can use to unlock extras in other games. The code will appear here after you buy the game.";
				} else {
					message += "\n\n\n\nIf you play other games by AlreVan Game Studios, use this code to show that you've bought this game:";
					message += "\n\nYour Unlock Code:\n" + game_code;
				}
			}
			
			return message;
		}
		
		public override void UpdateInternal(GameTime gameTime) {
			base.UpdateInternal(gameTime);
			
			// Pad input is ignored while the guide is on screen.
			if (!GuideUtil.IsVisible) {
				// An A press ends this update early, so B is not checked in the same frame.
				if (InputHelper.GamePads[LogicalGamerIndex.One].WasPressed(Buttons.A)) {
					return;
				}
				
				// This is the back button function - returns the user to the main menu.
				if (InputHelper.GamePads[LogicalGamerIndex.One].WasPressed(Buttons.B)) {
					// Only requests the main menu as the next screen.
					Game.Data.NextScreenIdentifier = ScreenIdentifier.MainMenu;
				}
				
			}
		}
		
		private void UnlockCodeEntered_Callback(IAsyncResult result) {
			// Null or unfinished results and empty input are dropped, so ProcessUnlockCode never
			// receives an empty code.
			if (result != null && result.IsCompleted) {
				string codeEntered = GuideUtil.EndShowKeyboardInput(result);
				if (!String.IsNullOrEmpty(codeEntered)) {
					ProcessUnlockCode(codeEntered);
				}
			}
		}
		
		/// <summary>
		/// Returns a new empty list each call, meaning no extras by default.
		/// </summary>
		public virtual List<UnlockableExtra> GetUnlockableExtras() {
			List<UnlockableExtra> extras = new List<UnlockableExtra>();
			return extras;
		}
	}
}
