/*
 * A game settings screen for hosting an online match. When the player finishes it, OnFinished
 * disposes any earlier network session and creates a new one for the first signed-in local gamer.
 * The session's properties come from the current game settings. On success the controller hooks
 * the session's events and the next screen is the online lobby. Each of the three caught exception
 * types logs a message, shows a notice and sends the player back to the online multiplayer main
 * menu instead.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework.Steam.Net;
using Microsoft.Xna.Framework.Steam.GamerServices;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveGameSettingsMenuScreen_Online : HiveGameSettingsMenuScreen
    {
        /// <summary>
        /// Defaults to PlayerMatch in the constructor; it is read only when OnFinished creates the
        /// session, so a change must be made before then.
        /// </summary>
        public NetworkSessionType NetworkSessionType { get; set; }

        public HiveGameSettingsMenuScreen_Online(Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
            : base(game)
        {
            this.SetPreviousScreen(ScreenIdentifier.OnlineMultiplayerMainMenu);
            // Game.Data.NextScreenIdentifier, set in OnFinished, is the value that chooses lobby
            // or main menu after a create attempt.
            this.SetNextScreen(ScreenIdentifier.OnlineMultiplayerLobby);

            NetworkSessionType = NetworkSessionType.PlayerMatch;
        }

        public override void OnFinished()
        {
            base.OnFinished();

            // The IsDisposed check keeps a session that was already disposed from being disposed a
            // second time.
            if (this.Game.Data.NetworkSession != null && !this.Game.Data.NetworkSession.IsDisposed)
            {
                this.Game.Data.NetworkSession.Dispose();
            }

            // Up to two local gamers may join the session, and no slots are held back as private.
            int maxLocalGamers = 2;
            int privateSlotCount = 0;

            NetworkSessionProperties networkSessionProperties = this.Game.Controller.GameData.GameSettings.ToNetworkSessionProperties();

            try
            {
                List<SignedInGamer> signedInLocal = new List<SignedInGamer>(1);
                signedInLocal.Add(LogicalGamer.GetSignedInGamer(LogicalGamerIndex.One));
                this.Game.Data.NetworkSession = NetworkSession.Create(NetworkSessionType, signedInLocal, maxLocalGamers, privateSlotCount, networkSessionProperties);
                // Host migration is allowed, and players cannot join once the game has started.
                this.Game.Data.NetworkSession.AllowHostMigration = true;
                this.Game.Data.NetworkSession.AllowJoinInProgress = false;

                // The events are hooked only after the new session is stored in Game.Data and
                // configured, and this step is skipped if Create throws.
                this.Game.Controller.HookNetworkSessionEvents();

                this.Game.Data.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerLobby;
            }
            catch (NetworkException ex)
            {
                // When Create throws, Game.Data.NetworkSession is not reassigned.
                Logger.log(LogLevel.Warning, "Network Exception while trying to create game: " + ex.Message);
                this.Game.Data.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
                MessageBoxUtil.Notify("There was a network error. Unable to create a game right now.\n\nAre you using an Xbox LIVE Gold account?");
            }
            catch (InvalidOperationException ex)
            {
                Logger.log(LogLevel.Warning, "InvalidOperationException while trying to create game: " + ex.Message);
                this.Game.Data.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
                MessageBoxUtil.Notify("Something else was using the network. Please try again in a moment.\n\nIf this happens a couple of times in a row, please restart the game.", 5000);
            }
            catch (GamerPrivilegeException ex)
            {
                Logger.log(LogLevel.Error, "GamerPrivilegeException while trying to create game: " + ex.Message);
                this.Game.Data.NextScreenIdentifier = ScreenIdentifier.OnlineMultiplayerMainMenu;
                MessageBoxUtil.Notify("None of the current players appear to be connected to Steam account with access to the game.\n\nPlease connect to Steam and try again.\n\nIf this is a mistake, please contact support@vendor.example", 5000);
            }
        }
    }

}
