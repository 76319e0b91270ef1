/*
 * Lets the player cycle which player moves first, and shows the choice as center text and icons on
 * two tiles. The tile backgrounds come from the colors setting, not from this one, so they follow
 * whatever colors choice is current.
 */
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Screens
{
    /// <summary>
    /// Game setting option for which player makes the first move: player one,
    /// player two, or decided at random when the game starts.
    /// </summary>
    public class HivePlayerFirstMoveGameSettingsMenuOption : HivePlayerGameSettingMenuOption
    {
        #region Constructors

        public HivePlayerFirstMoveGameSettingsMenuOption(string label, HiveGameData GameData) : base(label, GameData)
        {
        }

        #endregion
        #region Other Methods

        protected override void CycleCurrentValue(int delta)
        {
            Data.GameSettings.WhoGoesFirst = CycleEnum(Data.GameSettings.WhoGoesFirst, delta);
        }

        public override void UpdateVisuals()
        {
            // The tiles show the players' colors, marked by who goes first.
            HivePlayerColorGameSettingsMenuOption.ShowPlayerColors(Data.GameSettings.Colors, leftTile, rightTile);

            // Only the first mover's tile gets icon (7, 3), and the other tile's icon is cleared.
            // Random and any unknown value put icon (7, 0) on both tiles.
            switch (Data.GameSettings.WhoGoesFirst)
            {
                case HiveSetting_WhoGoesFirst.P1:
                    leftTile.IconIndex = new IconIndex(7, 3);
                    rightTile.IconIndex = null;
                    centerText.Text = "Player 1";
                    break;

                case HiveSetting_WhoGoesFirst.P2:
                    leftTile.IconIndex = null;
                    rightTile.IconIndex = new IconIndex(7, 3);
                    centerText.Text = "Player 2";
                    break;

                case HiveSetting_WhoGoesFirst.Random:
                default:
                    leftTile.IconIndex = new IconIndex(7, 0);
                    rightTile.IconIndex = new IconIndex(7, 0);
                    centerText.Text = "Random";
                    break;
            }

            base.UpdateVisuals();
        }

        #endregion
    }
}
