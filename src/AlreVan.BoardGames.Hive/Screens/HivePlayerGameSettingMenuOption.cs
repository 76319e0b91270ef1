using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace AlreVan.BoardGames.Hive.Screens
{
    /// <summary>
    /// Base for settings options drawn as two player tiles with a text between them. A subclass
    /// changes its one setting in CycleCurrentValue and draws it in UpdateVisuals.
    /// </summary>
    public abstract class HivePlayerGameSettingMenuOption : HiveGameSettingMenuOption
    {
        #region Constructors and Fields
        protected Tile leftTile;
        protected Tile rightTile;
        protected TextSprite centerText;

        public HivePlayerGameSettingMenuOption(string label, HiveGameData GameData) : base(label, GameData)
        {
            leftTile = new Tile(-1, null, true, false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f),
            };

            rightTile = new Tile(-1, null, true, false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f),
            };

            centerText = new TextSprite()
            {
                LineHeight = 45,
                Color = Color.FromNonPremultiplied(255, 180, 51, 255),
                DropShadowColor = Color.Black,
                DropShadowOffset = new Vector2(3, 3),
                FontName = "Fonts/BankGothicMedium",

            };


            View.AddView(leftTile);
            View.AddView(rightTile);
            View.AddVisual(centerText);

        }

        protected abstract void CycleCurrentValue(int delta);

        protected override void OnSelected()
        {
            base.OnSelected();


            // Selecting the option steps the value forward by one, the same as pressing right.
            CycleCurrentValue(1);

        }


        #endregion
        #region Other Method

        public override void Update(GameTime gameTime, PlayerIndex playerWithControl)
        {
            base.Update(gameTime, playerWithControl);

            // Left is tested before right, so pressing both in the same frame steps back.
            if (InputHelper.GamePads[playerWithControl].WasPressed(Buttons.LeftThumbstickLeft) || InputHelper.GamePads[playerWithControl].WasPressed(Buttons.DPadLeft))
                CycleCurrentValue(-1);
            else if (InputHelper.GamePads[playerWithControl].WasPressed(Buttons.LeftThumbstickRight) || InputHelper.GamePads[playerWithControl].WasPressed(Buttons.DPadRight))
                CycleCurrentValue(1);
        }

        public override void UpdateVisuals()
        {
            base.UpdateVisuals();

            // Both tiles sit at half the height, with x at 46.875% and about 72.92% of the width.
            // A width of 960 gives x = 450 and x = 700.
            int tileHeightOffset = (int)(Height * 0.5f);
            leftTile.Position = new Vector2((int)(Width * 0.46875f), tileHeightOffset);
            rightTile.Position = new Vector2((int)(Width * 0.7291667f), tileHeightOffset);

            // The text is centered in the strip between the tiles, starting 4 px right of the left
            // tile. A width of 960 gives x = 454 and a width of 250.
            Rectangle bounds = new Rectangle((int)leftTile.Position.X + 4, 0, (int)(rightTile.Position.X - leftTile.Position.X), Height);
            centerText.CenterInBounds(bounds, false);
        }


        /// <summary>
        /// Returns the value delta steps away from CurrentValue in declaration order, wrapping at
        /// the ends. With three values, +1 from the last gives (2 + 1) mod 3 = 0.
        /// </summary>
        public static EType CycleEnum<EType>(EType CurrentValue, int delta)
        {
            Enum[] array = MotiveUtil.GetEnumValues(typeof(EType));
            // If CurrentValue matches no value, counting starts from the first value.
            int index = 0;

            for (int i = 0; i < array.Length; i++)
            {
                if (((EType)Enum.Parse(typeof(EType), array[i].ToString(), true)).Equals(CurrentValue))
                {
                    // There is no break, so when several names share one underlying value the last
                    // match sets the index.
                    index = i;
                }
            }

            int newIndex = MathExtensions.Mod(index + delta, array.Length);


            return (EType)Enum.Parse(typeof(EType), array[newIndex].ToString(), true);
        }

        public override bool ProcessInputs(LogicalGamerIndex lgi)
        {
            bool returnValue = base.ProcessInputs(lgi);

            // Left and right are handled only when the base did not already handle the input.
            if (!returnValue)
            {
                // Only logical gamer One can change the value here.
                if (lgi == LogicalGamerIndex.One)
                {
                    if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickRight) || InputHelper.GamePads[lgi].WasPressed(Buttons.DPadRight))
                    {
                        CycleCurrentValue(1);
                    }
                    else if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickLeft) || InputHelper.GamePads[lgi].WasPressed(Buttons.DPadLeft))
                        CycleCurrentValue(-1);
                }
            }

            return returnValue;
        }

        #endregion
    }

}
