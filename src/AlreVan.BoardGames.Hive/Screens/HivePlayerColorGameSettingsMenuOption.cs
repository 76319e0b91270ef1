/*
 * Lets the player cycle the colors setting and shows the choice as center text and two colored
 * tiles. ShowPlayerColors is also called by the first-move option, so both options color their
 * tiles the same way. Cycling only rewrites Data.GameSettings.Colors; the text and tiles change
 * the next time UpdateVisuals runs.
 */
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
            // The cycled value is written straight into the game data's settings, which the
            // first-move option also reads for its tile backgrounds.
            Data.GameSettings.Colors = CycleEnum(Data.GameSettings.Colors, delta);
        }

        public override void UpdateVisuals()
        {
            ShowPlayerColors(Data.GameSettings.Colors, leftTile, rightTile);
            // Any value other than the two fixed choices falls through to the Random text.
            switch (Data.GameSettings.Colors)
            {
                case HiveSetting_Colors.P1_IsWhite:
                    centerText.Text = "White - Black";
                    break;

                case HiveSetting_Colors.P1_IsBlack:
                    centerText.Text = "Black - White";
                    break;

                case HiveSetting_Colors.Random:
                default:
                    centerText.Text = "Random";
                    break;
            }
            // Icons are cleared because this option shows colors only, while the first-move option
            // puts its markers in IconIndex on the same kind of tiles.
            leftTile.IconIndex = null;
            rightTile.IconIndex = null;

            base.UpdateVisuals();
        }

        /// <summary>
        /// Colors the two players' tiles as the colors setting has them (grey for random).
        /// </summary>
        internal static void ShowPlayerColors(HiveSetting_Colors colors, Tile left, Tile right)
        {
            // The two fixed choices swap background indexes 0 and 1 between the tiles; Random and
            // any unknown value give both tiles index 3.
            switch (colors)
            {
                case HiveSetting_Colors.P1_IsWhite:
                    left.BackgroundIndex = 1;
                    right.BackgroundIndex = 0;
                    break;

                case HiveSetting_Colors.P1_IsBlack:
                    left.BackgroundIndex = 0;
                    right.BackgroundIndex = 1;
                    break;

                case HiveSetting_Colors.Random:
                default:
                    left.BackgroundIndex = 3;
                    right.BackgroundIndex = 3;
                    break;
            }
        }

        #endregion
    }
}
