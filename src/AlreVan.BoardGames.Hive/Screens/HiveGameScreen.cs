/*
 * Builds the in-game screen in layers: a background texture, a cel-shaded 3D board view with a
 * camera that frames the board's bounding sphere, a HUD, and a game-over view. Start or Escape
 * pauses the game while it is running. On each update the pointer is shown only when some player's
 * gamepad is allowed to use keyboard and mouse.
 */
using System;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.BoardGameCommon.Screens;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Screens;
using KonamiCodeXna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.BoardGames.Hive.Screens {
	public class HiveGameScreen : BoardGameScreen<HiveGameData, HiveGameSettings, HivePlayerData> {

		private BoundingSphereCamera camera;

		public override void Resize() {
			// Takes the aspect ratio from the target screen size and not from the window.
			camera.AspectRatio				= GameBase.TargetScreenSize.Width / (Single)GameBase.TargetScreenSize.Height;
			camera.ViewAngle				= 45.0f;
			base.Resize();
		}

		public static Cursor Cursor;
		public HiveGameScreen( Game<HiveGameData, HiveGameSettings, HivePlayerData> Game )
			: base( Game ) {

			// Setup Background
			BackgroundLayer.AddView( new SimpleTextureView( "Textures/main_game_bg" ) {
				HorizontalPercent			= 1f,
				VerticalPercent				= 1f
			} );

			// Board View
			var boardView				= new HiveBoardView( Game.Data );
			// Aims the camera at the board view's bounding sphere so that the board stays framed.
			camera						= new BoundingSphereCamera() {
				BoundingSphereTarget	= boardView
			};
			ContentLayer.Camera			= camera;
			ContentLayer.RenderStrategy	= new CelShadedRenderStrategy();
			ContentLayer.AddView( boardView );

			//Subscribe to secret KonamiCode event
			HiveController controller	= (HiveController)Game.Controller;
			// Subscribes the board view to the controller's code-entry event. This needs the
			// controller to be a HiveController, or the cast throws.
			controller.KonamiCode.CodeEnteredRight += boardView.Controller_KonamiCodeEnteredRight;

			// HUD
			var hudView					= new HiveHUDView( Game.Data );
			ForegroundLayer.AddView( hudView );

			// GameOverView
			ForegroundLayer.AddView( new GameOverView<HiveGameData>( Game.Data ) );

			// Pause
			_mainLegend.AddLegendEntry(
				new LegendHiddenEntry( Buttons.Start, Keys.Escape, "Pause", PauseGame, null )
			);
		}

		/// <summary>
		/// Ignores pause requests once the game is over.
		/// </summary>
		private void PauseGame( LogicalGamerIndex lgi ) {
			if( !Game.Data.IsGameOver ) {
				Game.Controller.Pause( lgi );
			}
		}

		protected override void OnEnabledChanged( object sender, EventArgs args ) {
			base.OnEnabledChanged( sender, args );
			if( Enabled ) {
				// Replaces the static cursor each time the screen becomes enabled, and
				// UpdateInternal later shows or hides it.
				Cursor = new Cursor( new ResourceTextureResolver( "Textures/pointer" ) );
			}
		}

		public override void UpdateInternal( GameTime gameTime ) {
			// Update As Usual
			base.UpdateInternal( gameTime );
			// Check Keyboard and Mouse Permissions
			bool allowedToUseKeyboardAndMouse = false;
			// Skips players without a logical gamer index and stops at the first player whose pad
			// allows keyboard and mouse.
			for( int i = 0; i < Data.Players.Count && !allowedToUseKeyboardAndMouse; i++ ) {
				if( Data.Players[i].Data.LogicalGamerIndex != null ) {
					var gamerIndex = Data.Players[i].Data.LogicalGamerIndex.Value;
					var playerIndex = LogicalGamer.GetPlayerIndex( gamerIndex );
					allowedToUseKeyboardAndMouse = InputHelper.GamePads[playerIndex].AllowedToUseKeyboardAndMouse;
				}
			}
			GameBase.Cursor = allowedToUseKeyboardAndMouse ? Cursor : Cursor.None;
		}

		public override IDialogView GetRulesView() {
			return new HiveRulesView();
		}

		public override IDialogView GetSettingsView() {
			return new AppSettingsDialog();
		}

		public override IDialogView GetPauseOverlayView() {
			// Builds new rules and settings dialogs on every call.
			var pauseOverlayView = new PauseOverlayView<HiveGameData>( Game.Data, GetRulesView(), GetSettingsView(), "Textures/pause_overlay_hive" );
			return pauseOverlayView;
		}

	}

}
