/*
 * Runs the two-player online Hive lobby on top of a Steam-backed network session. Enabling the
 * screen resets the start flag, rebuilds the local and remote slots from the session's gamers and
 * subscribes to Steam lobby, sign-out and gamer-left events; disabling unsubscribes them and
 * disposes the session unless a game is starting. The Steam lobby callbacks each rebuild the
 * slots. OnFinished turns the slots into a White local player and a Black remote player. The host
 * then starts the game server, while a guest goes straight to the playing screen; _isStartingGame
 * keeps this from running twice.
 */
using System;
using Steamworks;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Lobbies;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.BoardGames.Hive.Screens.Lobbies
{
	public class HiveOnlineMultiplayerLobbyScreen : LobbyScreen<HiveGameData, HiveGameSettings, HivePlayerData>
	{
		private static string BG_IMAGE = "Textures/small_hexes_bg";
		private static string BG_MUSIC = HiveSound.BG_Hive_D.ToString();
		/// <summary>
		/// The same value is passed to the base constructor for both of its count arguments.
		/// </summary>
		private static int MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY = 2;

		private static String DEFAULT_REMOTE_NAME = "Waiting for opponent...";
		private static String DEFAULT_REMOTE_PICTURE_STRING = "Textures/64px-default_waiting_picture";
		private LobbyPlayerSlot_LocalPlayer localSlot;
		private LobbyPlayerSlot_RemotePlayer remoteSlot;

		/// <summary>
		/// Set only at the end of OnFinished and cleared when the screen is enabled.
		/// UpdateInternal, NetworkSession_GamerLeft, OnSteamLobbyGameCreated and the disable path
		/// all check it.
		/// </summary>
		private bool _isStartingGame = false;

		public HiveOnlineMultiplayerLobbyScreen( Game<HiveGameData, HiveGameSettings, HivePlayerData> game )
			: base(game, BG_MUSIC, MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY, MIN_OCCPIED_SLOTS_NEEDED_TO_PLAY)
		{
			BackgroundLayer.AddView(new SimpleTextureView(BG_IMAGE)
			{
				HorizontalPercent = -1f,
				VerticalPercent = -1f,
			});
			ForegroundLayer.AddView(new SimpleTextureView("Textures/hivelogo_fancy")
			{
				HorizontalPercent = 0.25f,
				Dock = Dock.TopCenter,
			});

			// Every path that abandons the lobby sets NextScreenIdentifier to this screen.
			PreviousScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
		}

		public override void UpdateInternal( GameTime gameTime )
		{
			base.UpdateInternal(gameTime);

			if (Game.Data.NetworkSession != null && !Game.Data.NetworkSession.IsDisposed)
			{
				// The session is pumped every frame while it exists and is not disposed.
				Game.Data.NetworkSession.Update();

				// A guest learns the host has started when the session reaches Playing; the flag
				// stops OnFinished from running again on later frames.
				if (Game.Data.NetworkSession.SessionState == NetworkSessionState.Playing && !_isStartingGame && !Game.Data.NetworkSession.IsHost)
				{
					OnFinished();
				}
			}
		}

		protected override void OnEnabledChanged( object sender, EventArgs args )
		{
			if (Enabled)
			{
				GameBase.Cursor = new Cursor(new ResourceTextureResolver("Textures/pointer"));

				// Cleared so the lobby can start a new game after re-entry, and so disabling the
				// screen disposes the session if no game starts.
				_isStartingGame = false;
				RefreshLobbyState();

				// add event handlers
				Steam.SteamLobbyEnteredEvent += this.OnSteamLobbyEntered;
				Steam.SteamLobbyCreatedEvent += this.OnSteamLobbyCreated;
				Steam.SteamLobbyChatUpdatedEvent += this.OnSteamLobbyChatUpdated;
				Steam.SteamLobbyDataUpdatedEvent += this.OnSteamLobbyDataUpdated;
				Steam.SteamLobbyGameCreatedEvent += this.OnSteamLobbyGameCreated;
				SignedInGamer.SignedOut += this.HiveOnlineMultiplayerLobbyScreen_SignedOut;
				// Unlike the disable branch, this line has no null check, so the session must
				// already exist when the screen is enabled; RefreshLobbyState above relies on the
				// same thing.
				Game.Data.NetworkSession.GamerLeft += this.NetworkSession_GamerLeft;
			}
			else
			{
				// remove event handlers
				Steam.SteamLobbyEnteredEvent -= this.OnSteamLobbyEntered;
				Steam.SteamLobbyCreatedEvent -= this.OnSteamLobbyCreated;
				Steam.SteamLobbyChatUpdatedEvent -= this.OnSteamLobbyChatUpdated;
				Steam.SteamLobbyDataUpdatedEvent -= this.OnSteamLobbyDataUpdated;
				Steam.SteamLobbyGameCreatedEvent -= this.OnSteamLobbyGameCreated;
				SignedInGamer.SignedOut -= this.HiveOnlineMultiplayerLobbyScreen_SignedOut;
				if (Game.Data.NetworkSession != null)
				{
					Game.Data.NetworkSession.GamerLeft -= this.NetworkSession_GamerLeft;
				}

				if (localSlot != null)
				{
					// Detaches the current local slot so it cannot call back into this screen
					// after it is disabled.
					localSlot.OnPlayerLeftSlot -= this.HiveOnlineMultiplayerLobbyScreen_PlayerLeftSlot;
				}
				SignedInGamer.SignedOut -= this.HiveOnlineMultiplayerLobbyScreen_SignedOut;
				if (Game.Data.NetworkSession != null)
				{
					Game.Data.NetworkSession.GamerLeft -= this.NetworkSession_GamerLeft;
				}

				// When a game is starting, the session is left open for the playing screen to use.
				if (!_isStartingGame && Game.Data.NetworkSession != null && !Game.Data.NetworkSession.IsDisposed)
				{
					Game.Data.NetworkSession.Dispose();
				}
			}

			base.OnEnabledChanged(sender, args);
		}

		private void RefreshLobbyState()
		{
			// Slots are rebuilt from scratch on every call, so each Steam lobby callback replaces
			// both slot objects.
			ClearSlots();

			this.localSlot = new LobbyPlayerSlot_LocalPlayer(LogicalGamerIndex.One);
			this.localSlot.IsOccupied = true;
			this.localSlot.OnPlayerLeftSlot += this.HiveOnlineMultiplayerLobbyScreen_PlayerLeftSlot;

			this.remoteSlot = new LobbyPlayerSlot_RemotePlayer(DEFAULT_REMOTE_NAME, DEFAULT_REMOTE_PICTURE_STRING);
			// The remote slot starts as a placeholder; IsOccupied is read after the loop, so it
			// reflects whatever SetNetworkGamer did with a remote gamer.
			this.remoteSlot.IsOccupied = false;

			GamerCollection<NetworkGamer> gamers = Game.Data.NetworkSession.AllGamers;
			foreach (NetworkGamer gamer in gamers)
			{
				if (gamer.IsLocal)
				{
					this.localSlot.SetNetworkGamer(gamer);
					this.localSlot.IsMultiplayerHost = gamer.IsHost;
				}
				else
				{
					this.remoteSlot.SetNetworkGamer(gamer);
				}
			}

			// With no gamers in the session, no slots are added.
			if (gamers.Count > 0)
			{
				// The host's slot always comes first: the local slot on the host, the remote slot
				// on a guest.
				if (this.localSlot.IsMultiplayerHost)
				{
					this.localSlot.IsWaitingForOpponent = !this.remoteSlot.IsOccupied;

					AddSlot(this.localSlot);
					AddSlot(this.remoteSlot);
				}
				else
				{
					AddSlot(this.remoteSlot);
					AddSlot(this.localSlot);
				}
			}
		}

		private void HiveOnlineMultiplayerLobbyScreen_PlayerLeftSlot( object sender, PlayerSlotArgs args )
		{
			// If the player who left is the host, the lobby is abandoned outright.
			if (Game.Data.NetworkSession.Host.Gamertag == args.GamerTagOfPlayer)
			{
				Game.Data.NextScreenIdentifier = PreviousScreenIdentifier;
			}
			else
			{
				bool keepGoing = true;
				// For anyone else, the lobby is left only when no other slot reports that it is
				// preventing backing out.
				for (int slotNum = 0; slotNum < NumSlots; slotNum++)
				{
					LobbyPlayerSlot slot = GetSlot(slotNum);
					if (slot.GetGamerTag() != args.GamerTagOfPlayer && slot.IsPreventingBackingOutOfLobby())
					{
						keepGoing = false;
					}
				}

				if (keepGoing)
				{
					Game.Data.NextScreenIdentifier = PreviousScreenIdentifier;
				}
			}
		}

		private void NetworkSession_GamerLeft( object sender, GamerLeftEventArgs args )
		{
			// if the host didn't start the game and this guy, the remote opponent, left, we should get out of here!
			if (!_isStartingGame && !this.localSlot.IsMultiplayerHost && !args.Gamer.IsLocal)
			{
				Game.Data.NextScreenIdentifier = PreviousScreenIdentifier;
			}
		}

		private void HiveOnlineMultiplayerLobbyScreen_SignedOut( object sender, SignedOutEventArgs args )
		{
		}

		public override void OnFinished()
		{
			// The local player is always White and the remote player always Black, whichever side
			// hosts.
			Controller.NewGame(false);

			LocalPlayer<HivePlayerData, HivePlayerArmyType> thisPlayer = new LocalPlayer<HivePlayerData, HivePlayerArmyType>(HivePlayerArmyType.White);
			thisPlayer.Data.LogicalGamerIndex = LogicalGamerIndex.One;
			thisPlayer.Controller = new HiveLocalPlayerController(thisPlayer, (HiveController)Game.Controller);

			AlreVan.GameCommon.Player.RemotePlayer<HivePlayerData, HivePlayerArmyType> otherPlayer = new AlreVan.GameCommon.Player.RemotePlayer<HivePlayerData, HivePlayerArmyType>(HivePlayerArmyType.Black, this.remoteSlot.GetNetworkGamer());
			otherPlayer.Controller = new HiveRemotePlayerController(otherPlayer, (HiveController)Game.Controller);
			otherPlayer.Data.GamerPicture = this.remoteSlot.GetGamerPicture();
			//let's download this guy's steam stats so we can display on the side how well he's done before
			Steam.Stats.RequestUserStats(int.Parse(otherPlayer.Data.GamerTag));

			// Players are added in slot order, so the host's player is added first on both
			// machines.
			for (int slotNum = 0; slotNum < NumSlots; slotNum++)
			{
				LobbyPlayerSlot slot = GetSlot(slotNum);
				if (slot is LobbyPlayerSlot_LocalPlayer)
				{
					Game.Data.AddPlayer(thisPlayer);
				}
				else if (slot is LobbyPlayerSlot_RemotePlayer)
				{
					Game.Data.AddPlayer(otherPlayer);
				}
			}

			base.OnFinished();

			Controller.SetGameType("Online Multiplayer");
			// On a guest, the physical PlayerIndex values of logical gamers One and Two are
			// swapped.
			if (thisPlayer.Data.NetworkGamer.IsGuest)
			{
				//swap gamer indexes
				PlayerIndex tempPlayerIndex = LogicalGamer.GetPlayerIndex(LogicalGamerIndex.Two);
				LogicalGamer.SetPlayerIndex(LogicalGamerIndex.Two, LogicalGamer.GetPlayerIndex(LogicalGamerIndex.One));
				LogicalGamer.SetPlayerIndex(LogicalGamerIndex.One, tempPlayerIndex);
			}

			// Both sides build their settings from the session properties rather than from local
			// choices.
			HiveGameSettings gameSettings = new HiveGameSettings(Game.Data.NetworkSession.SessionProperties);
			Game.Controller.ConfigureByGameSettings(gameSettings);

			if (thisPlayer.Data.NetworkGamer.IsHost)
			{
				Sound.PlayEffect(HiveSound.Effect_MouseEnter);

				if (DebugRenderer.Enabled)
				{
					MessageBoxUtil.Notify("Starting game server...");
				}
				// Handlers are attached before StartGame; if the Steam game server has not
				// initialized afterwards, they are removed again.
				Game.Controller.AttachSteamGameServerEventHandlers();
				Game.Data.NetworkSession.StartGame(
					"1.0.0.0",
					"hive",
					"hive",
					"Hive - the award-winning board game"
				);

				if (!Steam.SteamGameServerHasInitialized)
				{
					Game.Controller.DetachSteamGameServerEventHandlers();
				}
			}
			else
			{
				//this is the only way to start a network session for normal peeps
				//we could listen for steam event for the game server being created (SteamServersConnected)
				Game.Data.NextScreenIdentifier = ScreenIdentifier.PlayingMainGame;
			}

			// Set after either branch, so later Playing-state checks, gamer-left events and
			// game-created events do not restart or abandon the game.
			_isStartingGame = true;
		}

		public void OnSteamLobbyEntered( object sender, LobbyEnteredEventArgs args )
		{
			// A success response returns at once; every other code shows a message and sends the
			// player back.
			if (args.eChatRoomEnterResponse == 1u) //k_EChatRoomEnterResponseSuccess
			{
				return;
			}
			string errMsg;
			switch ( args.eChatRoomEnterResponse )
			{
				case 2: //k_EChatRoomEnterResponseDoesntExist
					errMsg = "Sorry, that lobby no longer exists.";
					break;
				case 3: //k_EChatRoomEnterResponseNotAllowed
					errMsg = "Sorry, you don't have permission to join that lobby.";
					break;
				case 4: //k_EChatRoomEnterResponseFull
					errMsg = "Sorry, that lobby is already full.";
					break;
				case 5: //k_EChatRoomEnterResponseError
					errMsg = "Sorry, there was an unexpected error joining that lobby.";
					break;
				case 6: //k_EChatRoomEnterResponseBanned
					errMsg = "Sorry, you have been banned from joining this lobby.";
					break;
				case 7: //k_EChatRoomEnterResponseLimited
					errMsg = "Sorry, your account is limited and cannot join this lobby.";
					break;
				case 8: //k_EChatRoomEnterResponseClanDisabled
					errMsg = "Sorry, this lobby is locked or disabled";
					break;
				case 9: //k_EChatRoomEnterResponseCommunityBan
					errMsg = "Sorry, your account is locked and cannot join this lobby.";
					break;
				case 10: //k_EChatRoomEnterResponseMemberBlockedYou
					errMsg = "Sorry, you are blocked from joining this lobby.";
					break;
				case 11: //k_EChatRoomEnterResponseYouBlockedMember
					errMsg = "Sorry, you have blocked another member from this lobby and cannot join.";
					break;
				default:
					errMsg = "Sorry, there was an unknown error joining this lobby.";
					break;
			}

			MessageBoxUtil.Notify(errMsg);
			// The player is returned to the previous screen after the message is shown.
			Game.Data.NextScreenIdentifier = PreviousScreenIdentifier;
		}

		public void OnSteamLobbyCreated( object sender, LobbyCreatedEventArgs args )
		{
			if (DebugRenderer.Enabled)
			{
				MessageBoxUtil.Notify("Steam Lobby has been fully created.");
			}

			// Each lobby callback rebuilds the slots, so slot state always follows the current
			// session gamers.
			RefreshLobbyState();
		}

		public void OnSteamLobbyChatUpdated( object sender, LobbyChatUpdatedEventArgs args )
		{
			if (DebugRenderer.Enabled)
			{
				MessageBoxUtil.Notify("Got a notice that LobbyChatUpdated... this usually means someone joined or left.");
			}

			RefreshLobbyState();
		}

		public void OnSteamLobbyDataUpdated( object sender, LobbyDataUpdatedEventArgs args )
		{
			if (DebugRenderer.Enabled)
			{
				MessageBoxUtil.Notify("Got a notice that LobbyDataUpdated ... this may be for the lobby data or lobby member data");
			}

			RefreshLobbyState();
		}

		public void OnSteamLobbyGameCreated( object sender, LobbyGameCreatedEventArgs args )
		{
			if (DebugRenderer.Enabled)
			{
				MessageBoxUtil.Notify("A SteamGameServer HAS BEEN CREATED!!\n\nWE MUST NOW CONNECT TO IT!");
			}

			// The time of the last received network data is reset to the current game time just
			// before connecting to the game server.
			Game.Controller.LastNetworkDataReceivedTime = Game.Controller.CurrentGameTime;

			Game.Controller.GameData.NetworkSession.ConnectToSteamGameServer(args.steamId_gameServer);

			//start the game!
			if (!_isStartingGame)
			{
				// On the host, OnFinished has already set the flag, so only a guest that has not
				// started yet begins the game here.
				OnFinished();
			}
		}
	}
}
