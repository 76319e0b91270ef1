/*
 * Single-player lobby for Hive. Each time it is enabled, it rebuilds two slots: an occupied
 * local-player slot and a computer slot. When the lobby finishes, it starts a new game, adds a
 * white local player and a black computer player driven by an easy AI agent, and then sets the AI
 * game-settings screen as the next screen.
 */
using AlreVan.BoardGames.Hive.AI;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Lobbies;
using System;

namespace AlreVan.BoardGames.Hive
{
	/// <summary>
	/// Used for the Single Player option. It creates two players automatically.
	/// </summary>
	public class HiveSinglePlayerLobbyScreen : LobbyScreen<HiveGameData, HiveGameSettings,HivePlayerData> {
#region Constants
		public static string DEFAULT_AI_NAME = "Computer";
		private static string BG_IMAGE = "Textures/small_hexes_bg";

		private static string BG_MUSIC = HiveSound.UnderPressurePause.ToString();
		/// <summary>
		/// Passed to the base constructor as both count arguments; it matches the two slots added
		/// when the screen is enabled.
		/// </summary>
		private static int MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY = 2;
#endregion

#region Constructor
		public HiveSinglePlayerLobbyScreen(Game<HiveGameData, HiveGameSettings, HivePlayerData> game):
				base(game, BG_MUSIC, MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY, MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY) {

			BackgroundLayer.AddView(new SimpleTextureView(BG_IMAGE){HorizontalPercent=1, VerticalPercent=-1});
			ForegroundLayer.AddView(new SimpleTextureView("Textures/hivelogo_fancy") {HorizontalPercent = .25f, Dock=Dock.TopCenter});
		}
#endregion

#region Event Listeners
		protected override void OnEnabledChanged(object sender, EventArgs args) {
			if(Enabled) {
				// Clearing first means enabling the screen again does not stack a second pair of
				// slots on top of the old ones.
				ClearSlots();
				LobbyPlayerSlot_LocalPlayer localPlayerSlot = new LobbyPlayerSlot_LocalPlayer(LogicalGamerIndex.One);
				// Only the local slot is marked occupied here; the computer slot is added with its
				// default state.
				localPlayerSlot.IsOccupied = true;
				AddSlot(localPlayerSlot);
				LobbyPlayerSlot_ComputerPlayer computerPlayerSlot = new LobbyPlayerSlot_ComputerPlayer(DEFAULT_AI_NAME);
				AddSlot(computerPlayerSlot);

			}
			// The base handler runs on both enable and disable, after any slot rebuild.
			base.OnEnabledChanged(sender,args);
		}

#endregion

#region Public Methods
		public override void OnFinished() {


			// Runs before either player is added to Game.Data.
			Game.Controller.NewGame();

			LocalPlayer<HivePlayerData, HivePlayerArmyType> localPlayer = new LocalPlayer<HivePlayerData,HivePlayerArmyType>(HivePlayerArmyType.White);
			localPlayer.Data.LogicalGamerIndex = LogicalGamerIndex.One;
			localPlayer.Controller = new HiveLocalPlayerController(localPlayer,(HiveController)Game.Controller);

			Game.Data.AddPlayer(localPlayer);

			LocalPlayer<HivePlayerData, HivePlayerArmyType> computerPlayer = new LocalPlayer<HivePlayerData, HivePlayerArmyType>(HivePlayerArmyType.Black);
			computerPlayer.Controller = new Hive.Controllers.HiveComputerPlayerController(computerPlayer,(HiveController)Game.Controller);

			// The agent is built from the computer player's controller and then handed back to
			// that same controller through SetAgent, so the controller and agent refer to each
			// other.
			AI.HiveAiAgent_Easy agent = new AI.HiveAiAgent_Easy((Controllers.HiveComputerPlayerController) computerPlayer.Controller);
			((Controllers.HiveComputerPlayerController) computerPlayer.Controller).SetAgent(agent);
			Game.Data.AddPlayer(computerPlayer);

			base.OnFinished();
			// Set after the base OnFinished has run, so this value is the one left in place.
			Game.Data.NextScreenIdentifier = HiveScreenIdentifier.GameSettingsScreen_WithAi;
		}
#endregion
	}
}
