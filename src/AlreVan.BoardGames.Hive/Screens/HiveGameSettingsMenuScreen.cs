/*
 * Settings screen where players choose colour and first move and see the active game modifiers,
 * over a hex background with menu music. When the screen becomes enabled, the settings are reset
 * to defaults unless the player is returning from the modifiers screen. The multiplayer variant
 * differs only in its previous-screen target.
 */
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveGameSettingsMenuScreen : SettingsMenuScreen<HiveGameData, HiveGameSettings, HivePlayerData>
    {
        
        #region Fields

        /// <summary>
        /// The music key is the Menu_Music enum name as a string, passed to the base constructor.
        /// </summary>
        private static string BG_MUSIC = HiveSound.Menu_Music.ToString();

        protected SimpleTextureView backgroundLayer;
        #endregion
        #region Constructors

        public HiveGameSettingsMenuScreen(Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
            : base(game, BG_MUSIC)
        {
            #region Background Layer

            backgroundLayer = new SimpleTextureView("Textures/small_hexes_bg")
            {
                HorizontalPercent = 1,
                VerticalPercent = 1
            };

            BackgroundLayer.AddView(backgroundLayer);


            #endregion
            #region Menu Setup

            SetupOptions();
            #endregion
        }
        #endregion

        #region Methods

        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            base.OnEnabledChanged(sender, args);

            // Coming back from the modifiers screen keeps the choices just made there; any other
            // arrival resets all settings to defaults.
            if (Enabled && Game.Data.PreviousScreenIdentifier != HiveScreenIdentifier.GameModifiersScreen)
                Game.Data.GameSettings.RestoreDefaults();
        }

        /// <summary>
        /// Starts by clearing existing settings, so calling it again rebuilds the list instead of
        /// adding to it.
        /// </summary>
        public virtual void SetupOptions()
        {
            ClearSettings();
            AddHeader(GameLocalization.PlayerSettings);
            AddTwoPlayerHeader(GameLocalization.PlayerOne, GameLocalization.PlayerTwo);

            AddSetting(new HivePlayerColorGameSettingsMenuOption(GameLocalization.Color, Game.Data));

            AddSetting(new HivePlayerFirstMoveGameSettingsMenuOption(GameLocalization.FirstMove, Game.Data));

            AddSpacer(40);

            AddHeader(GameLocalization.GameModifiers);
            // The modifiers row is added straight to the menu view rather than through AddSetting.
            menuView.AddMenuOption(new HiveGameModifiersMenuOption(GameLocalization.Active, Game.Data));
        }

        public override IMenuView CreateMenuView()
        {
            return new SettingsMenuView()
            {
                Position = new Vector2(0, 30)
            };
        }
        #endregion
    }

    public class HiveGameSettingsMenuScreen_Multi : HiveGameSettingsMenuScreen
    {
        public HiveGameSettingsMenuScreen_Multi(Game<HiveGameData, HiveGameSettings, HivePlayerData> game) : base(game)
        {
            // Sets the previous screen to the local multiplayer lobby; everything else is
            // inherited.
            SetPreviousScreen(HiveScreenIdentifier.LocalMultiplayerLobby);
        }

    }
}
