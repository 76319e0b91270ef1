using System.Collections.Generic;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Screens
{
    /// <summary>
    /// Game setting option for the difficulty of the computer player, shown by the
    /// name of the AI at that level.
    /// </summary>
    public class HivePlayerDifficultyGameSettingsMenuOption : HivePlayerGameSettingMenuOption
    {
        #region Fields

        /// <summary>
        /// The name of the computer player at each difficulty level; it is also the
        /// name the computer player plays under.
        /// </summary>
        public static readonly Dictionary<HiveSetting_AiDifficulty, string> AiDifficultyNameByLevel = new Dictionary<HiveSetting_AiDifficulty, string>
        {
            { HiveSetting_AiDifficulty.Easy, "Brood" },
            { HiveSetting_AiDifficulty.Medium, "Drone" },
            { HiveSetting_AiDifficulty.Hard, "Worker" },
            { HiveSetting_AiDifficulty.Expert, "Queen" },
            { HiveSetting_AiDifficulty.Insane, "Hive Mind" },
        };

        #endregion
        #region Constructors

        public HivePlayerDifficultyGameSettingsMenuOption(string label, HiveGameData GameData) : base(label, GameData)
        {
            // The difficulty is one value for the game, not one per player.
            leftTile.IsVisible = false;
            rightTile.IsVisible = false;
        }

        #endregion
        #region Other Methods

        protected override void CycleCurrentValue(int delta)
        {
            // Cycling wraps, so stepping past the last difficulty returns to the first.
            Data.GameSettings.AiDifficulty = CycleEnum(Data.GameSettings.AiDifficulty, delta);
        }

        public override void UpdateVisuals()
        {
            // Every AiDifficulty value needs an entry in AiDifficultyNameByLevel, or this lookup
            // throws KeyNotFoundException.
            centerText.Text = AiDifficultyNameByLevel[Data.GameSettings.AiDifficulty];

            base.UpdateVisuals();
        }

        #endregion
    }
}
