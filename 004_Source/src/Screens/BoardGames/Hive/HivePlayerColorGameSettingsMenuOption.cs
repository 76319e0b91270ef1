using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Screens
{
    /// <summary>
    /// Game setting option for the colors the two players play: player one white,
    /// player one black, or decided at random when the game starts.
    /// </summary>
    public class HivePlayerColorGameSettingsMenuOption : HivePlayerGameSettingMenuOption
    {
        #region Constructors

        public HivePlayerColorGameSettingsMenuOption(string label, HiveGameData GameData) : base(label, GameData)
        {
        }

        #endregion
        #region Other Methods

        protected override void CycleCurrentValue(int delta)
        {
            Data.GameSettings.Colors = CycleEnum(Data.GameSettings.Colors, delta);
        }

        public override void UpdateVisuals()
        {
            switch (Data.GameSettings.Colors)
            {
                case HiveSetting_Colors.P1_IsWhite:
                    leftTile.BackgroundIndex = 1;
                    rightTile.BackgroundIndex = 0;
                    centerText.Text = "White - Black";
                    break;

                case HiveSetting_Colors.P1_IsBlack:
                    leftTile.BackgroundIndex = 0;
                    rightTile.BackgroundIndex = 1;
                    centerText.Text = "Black - White";
                    break;

                case HiveSetting_Colors.Random:
                default:
                    leftTile.BackgroundIndex = 3;
                    rightTile.BackgroundIndex = 3;
                    centerText.Text = "Random";
                    break;
            }
            leftTile.IconIndex = null;
            rightTile.IconIndex = null;

            base.UpdateVisuals();
        }

        #endregion
    }
}
