/*
 * Builds one lobby row for a hosted Hive game. It shows a tile for the host's color and first-move
 * settings, the host's name as shadowed text, and a small tile for each enabled option: tournament
 * rules, pillbug, mosquito and ladybug. On the first update, the name is shortened with a trailing
 * ellipsis until it fits within maxTextWidth. The option tiles are placed to the right of that
 * width.
 */
using System.Collections.Generic;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive.Views
{
	public class HiveLobbyListItemView : ListViewItem
	{
		TextSprite hostSprite;
		Tile hostFirstness;
		List<Tile> optionTiles;
		int maxTextWidth = 425;
		bool ellipsesed = false;
		string _hostsName;

		public HiveLobbyListItemView(string HostsName, HiveGameSettings GameSettings)
		{
			_hostsName = HostsName;
			int path = 0;
			IconIndex iconIndex = null;
			// Display the settings as best as we can as tiles.
			switch (GameSettings.Colors)
			{
				case HiveSetting_Colors.P1_IsBlack:
					path = 0;
					break;
				case HiveSetting_Colors.P1_IsWhite:
					path = 1;
					break;
				case HiveSetting_Colors.Random:
					path = 3;
					break;
			}
			switch (GameSettings.WhoGoesFirst)
			{
				case HiveSetting_WhoGoesFirst.P1:
					iconIndex = new IconIndex(7, 3);
					break;
				case HiveSetting_WhoGoesFirst.P2:
					// None.
					break;
				case HiveSetting_WhoGoesFirst.Random:
					iconIndex = new IconIndex(7, 0);
					break;
			}
			// The tile combines the color value chosen above with the first-move icon; iconIndex
			// stays null when P2 goes first.
			hostFirstness = new Tile(path, iconIndex, false, true);
			hostFirstness.Scale = new Vector2(0.59f, 0.59f);
			hostFirstness.Position = new Vector2(5f, 1f);
			hostFirstness.Color = Color.White;
			AddView(hostFirstness);


			// Just a banner sprite!
			hostSprite = new TextSprite();
			hostSprite.LineHeight = 38;
			hostSprite.Color = new Color(255, 255, 255);
			hostSprite.DropShadowColor = Color.Black;
			hostSprite.DropShadowOffset = new Vector2(3, 3);
			hostSprite.FontName = "Fonts/BankGothicMedium";
			hostSprite.Text = HostsName;
			hostSprite.Position = new Vector2(50, 0f);
						
			AddSprite(hostSprite);

			// Add some Sprites for the Host's settings.
			optionTiles = new List<Tile>();
			if (GameSettings.TournamentRules)
			{
				optionTiles.Add(new Tile(1, new IconIndex(7, 1), false, true));
			}
			if (GameSettings.PillbugEnabled)
			{
				optionTiles.Add(new Tile(HivePlayerArmyType.White, HiveGamePieceType.Pillbug, false, false, true));
			}
			if (GameSettings.MosquitoEnabled)
			{
				optionTiles.Add(new Tile(HivePlayerArmyType.White, HiveGamePieceType.Mosquito, false, false, true));
			}
			if (GameSettings.LadybugEnabled)
			{
				optionTiles.Add(new Tile(HivePlayerArmyType.White, HiveGamePieceType.Ladybug, false, false, true));
			}
			// Option tiles sit past the name area in 40-unit steps: with maxTextWidth 425, the
			// first is at x 480, the second at 520 and the third at 560.
			for (int i = 0; i < optionTiles.Count; ++i)
			{
				Tile tile = optionTiles[i];
				tile.Scale = new Vector2(0.59f, 0.59f);
				tile.Position = new Vector2(maxTextWidth + 55 + (i * 40), 1f);
				tile.Color = Color.White;
				AddView(tile);
			}
		}

		protected override void UpdateInternal(GameTime gameTime)
		{
			base.UpdateInternal(gameTime);

			// This should get unspooled once probably one time if it happens at all.  Clipping might be better though.
			if (!ellipsesed)
			{
				int spoolOut = 0;
				// Each pass drops one more trailing character of the stored full name and appends
				// "...", so the text is always rebuilt from _hostsName rather than from the
				// already shortened text; the flag set below keeps this to the first update.
				while (hostSprite.Width > maxTextWidth)
				{
					hostSprite.Text = _hostsName.Substring(0, _hostsName.Length - (++spoolOut)) + "...";
				}
				ellipsesed = true;
			}
		}
	}
}
