/*
 * Runs the online lobby menu for Hive, with background art and main-menu music. It supplies Hive's
 * list and lobby views and starts new games either straight from default settings or through the
 * online settings screen. It fills placeholder lobby and server lists with random settings and
 * times. When enabled, it maps logical gamer 0 to the first connected gamepad.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.BoardGames.Hive.Views;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.Net;
using Steamworks;

namespace AlreVan.BoardGames.Hive.Screens {
	public class HiveOnlineGamesMenuScreen : OnlineGamesMenuScreen<HiveGameData, HiveGameSettings, HivePlayerData> {

		private static String BG_IMAGE = "Textures/small_hexes_bg";
		private static String BG_MUSIC = HiveSound.BackgroundMusic_MainMenu.ToString();

		/// <summary>
		/// Reused by each dummy-list call, which clears them first, so repeated calls return the
		/// same list instance with new contents.
		/// </summary>
		private BList<Object> dummyList				= Factory<BList<Object>>.Create();
		private BList<Object> dummyListServers			= Factory<BList<Object>>.Create();
		private Random rand							= new Random();

		public HiveOnlineGamesMenuScreen( Game<HiveGameData, HiveGameSettings, HivePlayerData> game )
			: base( game, BG_MUSIC, ScreenIdentifier.OnlineMultiplayerLobby ) {
			BackgroundLayer.AddView( new SimpleTextureView( BG_IMAGE ) { HorizontalPercent = 1, VerticalPercent = -1 } );
		}

		protected override ListView CreateGameListView() {
			return new HiveGameListView();
		}

		protected override IGameLobbyView CreateGameLobbyView() {
			return new HiveLobbyView();
		}

		protected override void CreateGame( bool quickCreateWithNoGui ) {
			// Set Game Settings Screen To Online Hive
			var settingsScreen = (HiveGameSettingsMenuScreen_Online)Game.GetScreenByIdentifier( HiveScreenIdentifier.GameSettingsScreen_Online );
			// Sets player-match sessions before either branch, so both the quick path and the
			// settings screen use it.
			settingsScreen.NetworkSessionType = NetworkSessionType.PlayerMatch;
			// Quick Create With No GUI?
			if( quickCreateWithNoGui ) {
				// Restore Game Settings To Defaults
				if( Game.Controller.GameData.GameSettings == null ) {
					Game.Controller.GameData.GameSettings = new HiveGameSettings();
				}
				Game.Controller.GameData.GameSettings.RestoreDefaults();
				// Finish It
				settingsScreen.OnFinished();
			}
			// Send User To Settings Screen
			else {
				// Switches to the online settings screen instead, where the user picks the
				// options.
				Game.Data.NextScreenIdentifier = HiveScreenIdentifier.GameSettingsScreen_Online;
			}
		}

		protected override AlreVan.GameCommon.IReadOnlyList<object> CreateDummyGameLobbyList() {
			dummyList.Clear();
			for( Int32 i = 0; i < 5; i++ ) {
				// Adds five entries, each with its own random settings and a zero Steam ID.
				dummyList.Add( new LobbyListing( "TEST NAME " + i, GetRandomGameSettings(), new CSteamID( 0 ) ) );
			}
			return dummyList;
		}
		protected override AlreVan.GameCommon.IReadOnlyList<object> CreateDummyGameServerList() {
			dummyListServers.Clear();
			Random rand = new Random();
			for( Int32 i = 0; i < 5; i++ ) {
				TimeZone curTimeZone = TimeZone.CurrentTimeZone;
				DateTime currentUniversalTime = curTimeZone.ToUniversalTime( DateTime.Now );
				// Random.Next(0, 30) excludes 30, so each start time is 0 to 29 minutes before the
				// current UTC time.
				dummyListServers.Add( new GameServerListing( "SoandSo vs WhatsHisFace", currentUniversalTime - TimeSpan.FromMinutes( rand.Next( 0, 30 ) ), new CSteamID( 0 ) ) );
			}
			return dummyListServers;
		}

		protected override HiveGameSettings GetRandomGameSettings() {
			// Next(3) gives 0 to 2, cast to each enum, and each Next(2) == 0 turns a flag on about
			// half the time.
			return new HiveGameSettings() {
				WhoGoesFirst = (HiveSetting_WhoGoesFirst)rand.Next( 3 ),
				Colors = (HiveSetting_Colors)rand.Next( 3 ),
				PillbugEnabled = rand.Next( 2 ) == 0,
				LadybugEnabled = rand.Next( 2 ) == 0,
				MosquitoEnabled = rand.Next( 2 ) == 0,
				TournamentRules = rand.Next( 2 ) == 0
			};
		}

		protected override void OnEnabledChanged( object sender, EventArgs args ) {
			base.OnEnabledChanged( sender, args );
			if( Enabled ) {
				GameBase.Cursor = new Cursor( new ResourceTextureResolver( "Textures/pointer" ) );
				var newPI = PlayerIndex.One;
				// Checks pads One to Four in order and keeps the first connected one. If none is
				// connected, it keeps PlayerIndex.One.
				for( Int32 i = 0; i < 4; i++ ) {
					if( InputHelper.GamePads[(PlayerIndex)i].GamePadIsConnected() ) {
						newPI = (PlayerIndex)i;
						break;
					}
				}
				LogicalGamer.SetPlayerIndex( 0, newPI );
			}
		}

	}
}
