/*
 * Shows a heads-up display for Hive through two player panels, left and right, which are added as
 * child views. Pause and game-over events are passed straight to both panels. A change of players
 * only sets a flag, and the panels get their players on the next UpdateInternal call. Each update
 * also checks the board for stacked pieces and tells both panels whether the board has more than
 * one level.
 */
using System;

using AlreVan.GameCommon;

using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Views
{
	/// <summary>
	/// This class defines a HUD onto the game of Hive.
	/// </summary>
	public class HiveHUDView : GameView<HiveGameData>
	{
		#region Member Fields

		PlayerRepresentation _player1Representation;
		PlayerRepresentation _player2Representation;

		/// <summary>
		/// Event handlers set these flags; UpdateInternal reads and clears them on the next update.
		/// </summary>
		bool plyFinished = false;
		bool playersChanged = false;

		#endregion

		#region Constructor

		public HiveHUDView(HiveGameData GameData)
			: base(GameData)
		{
			this.GameData.PlayersChanged += this.GameData_PlayersChanged;
			this.GameData.GameOverStateChangedCallback += this.GameData_GameOverStateChangedCallback;
			this.GameData.PauseStateChanged += this.GameData_PauseStateChanged;
            this.GameData.PlyAnimationFinished += this.GameData_PlayAnimationFinished;

            // Both panels start with no player until the first players-changed refresh calls
            // SetPlayer.
            this._player1Representation = new PlayerRepresentation(this.GameData, Player: null, PlayerPosition: PlayerPosition.Left);
            base.AddView(this._player1Representation);

            this._player2Representation = new PlayerRepresentation(this.GameData, Player: null, PlayerPosition: PlayerPosition.Right);
            base.AddView(this._player2Representation);
		}

		#endregion

		#region Event Handlers

		private void GameData_PauseStateChanged(object sender, EventArgs e)
		{
			if (this._player1Representation != null)
			{
				this._player1Representation.PauseStateChanged(this.GameData.IsPaused);
			}

			if (this._player2Representation != null)
			{
				this._player2Representation.PauseStateChanged(this.GameData.IsPaused);
			}
		}

		#endregion

		#region Update and Render

		protected override void UpdateInternal(GameTime gameTime)
		{
			base.UpdateInternal(gameTime);

			// Clearing the flag after the refresh means several PlayersChanged events before one
			// update lead to only one refresh.
			if (this.playersChanged)
			{
				this.UpdatePlayerRepresentations();
				this.playersChanged = false;
			}

			if (this.plyFinished)
			{
				this.plyFinished = false;
			}

			this.TryShowX();
		}

		private void TryShowX()
		{
			bool showX = false;

            // A space with more than one occupant has a piece stacked on another, so one such
            // space is enough to stop the scan.
            foreach( var kvp in GameData.Board.SpacesDict )
            {
                var boardSpace = kvp.Value;

                if ( boardSpace.NumOccupants > 1 )
                {
                    showX = true;
                    break;
                }
            }

			if (this._player1Representation != null)
			{
				// This is set on every update, so it turns false again once no space is stacked,
				// while ShowTheX is only called when it is true.
				this._player1Representation.BoardHasMultipleLevels = showX;
			}

			if (this._player2Representation != null)
			{
				this._player2Representation.BoardHasMultipleLevels = showX;
			}

			if (showX)
			{
				if (this._player1Representation != null)
				{
					this._player1Representation.ShowTheX();
				}

				if (this._player2Representation != null)
				{
					this._player2Representation.ShowTheX();
				}
			}
		}

		#endregion

		#region Event Handlers

		public void GameData_PlayAnimationFinished(object sender, EventArgs e)
        {
			this.plyFinished = true;
        }
 
		public void GameData_PlayersChanged(object sender, PlayersChangedEventArgs e)
		{
			this.playersChanged = true;
		}

		private void UpdatePlayerRepresentations( )
		{
			// Once the game is over, the panels keep the players they last had.
			if (this.GameData.IsGameOver == false)
			{
				// With only one player in the list, p2 is null and the right panel is given no
				// player.
				IPlayer<HivePlayerData> p1 = (this.GameData.Players.Count > 0) ? this.GameData.Players[0] : null;
				IPlayer<HivePlayerData> p2 = (this.GameData.Players.Count > 1) ? this.GameData.Players[1] : null;

                // The second argument is true when the opponent is remote or not human, such as a
                // local AI player, and false when there is no opponent.
                this._player1Representation.SetPlayer(p1, (p2 != null) ? (p2.IsLocal == false || p2.IsHuman == false) : false);
                this._player2Representation.SetPlayer(p2, (p1 != null) ? (p1.IsLocal == false || p1.IsHuman == false) : false);
			}
		}

		private void GameData_GameOverStateChangedCallback(object sender, EventArgs e)
		{
			if (this._player1Representation != null )
			{
				this._player1Representation.GameOverStateChanged(this.GameData.IsGameOver);
			}

			if (this._player2Representation != null)
			{
				this._player2Representation.GameOverStateChanged(this.GameData.IsGameOver);
			}
		}

		#endregion
	}
}
