/*
 * Connects a screen to the game controller's pause state, the Steam overlay and the system guide.
 * Pausing stops the music and shows a pause overlay dialog for the gamer who paused. Unpausing
 * restarts the music and only flags the overlay, which UpdateInternal closes on the next update
 * before calling the controller's Update. The Steam overlay handlers record whether the game was
 * already paused when the overlay opened, and silently unpause on close only if it was not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Drawing;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace AlreVan.GameCommon
{
	using AlreVan.GameCommon.Dialogs;

	public class GameScreen<TGameData, TGameSettings, TPlayerData> : Screen<TGameData, TGameSettings, TPlayerData>
		where TGameData : GameCommon.IGameData<TGameSettings, TPlayerData>, new()
		where TGameSettings : GameCommon.IGameSettings, new()
		where TPlayerData : GameCommon.IPlayerData, new()
	{
		bool _wasPausedUponOverlayInitiation = false;
		IDialogView _activePauseOverlay = null;
		bool _closePauseOverlay = false;

		public GameScreen(Game<TGameData, TGameSettings, TPlayerData> game)
			: base(game, HiveSound.Music_Game.ToString())
		{
			Game.Controller.PauseToggled += GameScreen_PauseWasToggled;

			Steamworks.Steam.SteamOverlayOnEvent += new EventHandler(Steam_SteamOverlayOnEvent);
			Steamworks.Steam.SteamOverlayOffEvent += new EventHandler(Steam_SteamOverlayOffEvent);
		}

		void Steam_SteamOverlayOnEvent(object sender, EventArgs e)
		{
			_wasPausedUponOverlayInitiation = Game.Controller.GameData.IsPaused;
		}

		void Steam_SteamOverlayOffEvent(object sender, EventArgs e)
		{
			if (!_wasPausedUponOverlayInitiation)
			{
				Game.Controller.UnPauseSilently();
			}

			_wasPausedUponOverlayInitiation = false;
		}

		public virtual IDialogView GetPauseOverlayView()
		{
			return new PauseOverlayView<TGameData>(Game.Data, GetRulesView(), GetSettingsView());
		}

		public virtual IDialogView GetRulesView()
		{
			return null;
		}

		public virtual IDialogView GetSettingsView()
		{
			return null;
		}

		public override void IdleUpdate(GameTime gameTime)
		{
			Game.Controller.IdleUpdate(gameTime);
		}

        /// <summary>
        /// This is a Controller update vs. a game state update. The Controller has its own controller.update method
        /// which updates the state of the game based upon elapsed time, player input, etc.
        /// </summary>
		public override void UpdateInternal(GameTime gameTime)
		{
			base.UpdateInternal(gameTime);

			// If we're taking over the whole screen, make sure we're paused first.
			if (GuideUtil.IsVisible && !Game.Controller.GameData.IsPaused)
			{
                // While the guide is visible, the game is paused silently on any update that finds
                // it running. Because of the else, this branch also holds back closing a pending
                // pause overlay until the guide is gone or the game is already paused.
                Game.Controller.PauseSilently();
			}
			else if (_closePauseOverlay && _activePauseOverlay != null)
			{
				// Closes the overlay that the unpause handler flagged, then resets both fields so
				// the close happens once.
				_activePauseOverlay.Close();
				_activePauseOverlay = null;
				_closePauseOverlay = false;
			}

			// Update pause state
			Game.Controller.Update(gameTime);

			// Rebuilt from scratch on each update. It collects, in player order, the distinct
			// PlayerIndex values of players that have a logical gamer index, so players sharing
			// one PlayerIndex are counted once.
			playerIndexesLookedAt.Clear();

			for (int i = 0; i < Game.Data.Players.Count; ++i)
			{
				IPlayer<TPlayerData> player = Game.Data.Players[i];

				if (player.Data.LogicalGamerIndex != null)
				{
					PlayerIndex playerIndex = LogicalGamer.GetPlayerIndex(player.Data.LogicalGamerIndex.Value);

					if (playerIndexesLookedAt.Contains(playerIndex))
					{
						continue;
					}
					else
					{
						playerIndexesLookedAt.Add(playerIndex);
					}
				}
			}
		}
        
        PlayerIndex? rulesPlayer = null;
		List<PlayerIndex> playerIndexesLookedAt = new List<PlayerIndex>();

		public void GameScreen_PauseWasToggled(object sender, PauseToggledEventArgs args)
		{
			if (args.IsPausedNow)
			{
				PauseMusic(); // Stop the Game Screen's Music. 

				// Whoever paused the game.
				LogicalGamerIndex logicalGamerIndex = LogicalGamerIndex.One;
				// Maps PlayerWhoPaused to a LogicalGamerIndex when its numeric value is 0 to 3.
				// For example, value 2 gives (LogicalGamerIndex)2, and any other value leaves One.
				for (int index = 0; index < 4; index++)
				{
					if (index == (int)args.PlayerWhoPaused)
					{
						logicalGamerIndex = (LogicalGamerIndex)index;
						break;
					}
				}

				// Kept in _activePauseOverlay so that the unpause path can close it later.
				_activePauseOverlay = GetPauseOverlayView();
				ShowDialog(_activePauseOverlay, logicalGamerIndex);
			}
			else
			{
				// Single player resume.
				_closePauseOverlay = true;
				StartMusic(false);
			}
		}
	}
}
