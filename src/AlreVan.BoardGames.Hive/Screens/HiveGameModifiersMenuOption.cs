/*
 * Menu row showing which game modifiers are active. It shows a tile each for tournament rules,
 * Pillbug, Ladybug and Mosquito, or the text "None" when none are on. Selecting the row points the
 * game data at the modifiers screen. UpdateVisuals reads the current settings, shows only the
 * enabled tiles and centres them as a row.
 */
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Screens;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveGameModifiersMenuOption : HiveGameSettingMenuOption
    {
        
        #region Constructor

        private Tile tournamentModeTile;
        private Tile pillbugTile;
        private Tile ladybugTile;
        private Tile mosquitoTile;
        private TextSprite noneText;

        public HiveGameModifiersMenuOption(string label, HiveGameData GameData)
            : base(label, GameData)
        {
            // All four tiles share the same colour and scale, and the tournament tile's width is
            // used later as the spacing for every tile.
            tournamentModeTile = new Tile(1, new IconIndex(7, 1),true,false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f),
            };

            View.AddView(tournamentModeTile);

            pillbugTile = new Tile(HivePlayerArmyType.White, HiveGamePieceType.Pillbug,false,true,false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f)
            };

            View.AddView(pillbugTile);

            ladybugTile = new Tile(HivePlayerArmyType.White, HiveGamePieceType.Ladybug,false,true,false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f)
            };

            View.AddView(ladybugTile);

            mosquitoTile = new Tile(HivePlayerArmyType.White, HiveGamePieceType.Mosquito,false, true, false)
            {
                Color = Color.White,
                Scale = new Vector2(0.43f)
            };

            View.AddView(mosquitoTile);

            noneText = new TextSprite()
            {
                LineHeight = 45,
                Color = Color.FromNonPremultiplied(255, 180, 51, 255),
                DropShadowColor = Color.Black,
                DropShadowOffset = new Vector2(3, 3),
                FontName = "Fonts/BankGothicMedium",
                Text = "None"
            };
            View.AddVisual(noneText);

        }

        protected override void OnSelected()
        {
            base.OnSelected();

            // The next screen is recorded in the shared game data rather than opened here.
            Data.NextScreenIdentifier = HiveScreenIdentifier.GameModifiersScreen;
        }

        #endregion
        #region Other Methods

        public override void UpdateVisuals()
        {
            base.UpdateVisuals();

            // Counts the visible tiles so the row can be centred and so "None" appears only when
            // the count is zero.
            int numberOfIconsToDisplay = 0;
            tournamentModeTile.IsVisible = this.Data.GameSettings.TournamentRules;
            if (tournamentModeTile.IsVisible)
                numberOfIconsToDisplay++;

            pillbugTile.IsVisible = this.Data.GameSettings.PillbugEnabled;
            if (pillbugTile.IsVisible)
                numberOfIconsToDisplay++;

            ladybugTile.IsVisible = this.Data.GameSettings.LadybugEnabled;
            if (ladybugTile.IsVisible)
                numberOfIconsToDisplay++;

            mosquitoTile.IsVisible = this.Data.GameSettings.MosquitoEnabled;
            if (mosquitoTile.IsVisible)
                numberOfIconsToDisplay++;

            noneText.IsVisible = numberOfIconsToDisplay == 0;
            

            // Each slot is one tile width plus 6 pixels of gap, and the row is centred at 60% of
            // the option's width and half its height.
            int tileWidth = (int)tournamentModeTile.Width + 6;
            int tileHeightOffset = (int)(Height * 0.5f);
            Vector2 tileOrigin = new Vector2((int)(Width * 0.6f), tileHeightOffset);

            noneText.CenterInBounds(new Rectangle((int)tileOrigin.X, (int)tileOrigin.Y, 0, 0), false);

            // Shifts the first tile left by half the row's span. With 3 tiles and a 50-pixel slot,
            // the tiles sit at X-50, X and X+50; with one tile it sits at X.
            Vector2 mostLeftTile = new Vector2(tileOrigin.X - (numberOfIconsToDisplay - 1) * 0.5f * tileWidth, tileOrigin.Y);
            Vector2 hexWidth = new Vector2(tileWidth, 0);
            
            // Visible tiles take consecutive slots in a fixed order: tournament, Pillbug, Ladybug,
            // Mosquito.
            int numHexes = 0;
            if (tournamentModeTile.IsVisible)
                tournamentModeTile.Position = mostLeftTile + hexWidth * numHexes++;

            if (pillbugTile.IsVisible)     
                pillbugTile.Position = mostLeftTile + hexWidth * numHexes++;

            if (ladybugTile.IsVisible)
                ladybugTile.Position = mostLeftTile + hexWidth * numHexes++;

            if (mosquitoTile.IsVisible)
                mosquitoTile.Position = mostLeftTile + hexWidth * numHexes++;

            
        }
        #endregion

    }
}
