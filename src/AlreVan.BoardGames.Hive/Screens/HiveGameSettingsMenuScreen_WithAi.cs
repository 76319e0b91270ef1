/*
 * A settings screen for a game against the AI: Back returns to the main menu, and a Difficulty
 * option is added to the base settings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using AlreVan.GameCommon.Screens;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveGameSettingsMenuScreen_WithAi : HiveGameSettingsMenuScreen
    {
        public HiveGameSettingsMenuScreen_WithAi(Game<HiveGameData, HiveGameSettings, HivePlayerData> game)
            : base(game)
        {
            this.SetPreviousScreen(ScreenIdentifier.MainMenu);

            backgroundLayer.VerticalPercent = -1;
        }

        public override void SetupOptions()
        {
            base.SetupOptions();

            // base.SetupOptions runs first so that the base settings already exist when Difficulty
            // is inserted at index 4.
            InsertSetting(4, new HivePlayerDifficultyGameSettingsMenuOption("Difficulty", this.Game.Data));
        }
    }
}
