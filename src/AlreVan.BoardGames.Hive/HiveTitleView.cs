/*
 * Draws the title screen as a zig-zag column of ten random game tiles, each a distinct army and
 * piece pairing, with a logo view chosen by the display mode. The display-mode, DLC-installed and
 * overlay-off events only raise a flag. The next update then tears down the tiles and logos. The
 * same update refills the column, so the rebuild happens on the update pass rather than inside the
 * event handler.
 */
using System;
using System.Collections.Generic;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework;
using AlreVan.BoardGames.Hive.Views;
using AlreVan.BoardGames.Hive.GamePieces;
using Steamworks;

namespace AlreVan.BoardGames.Hive
{
	public class HiveTitleView : View
	{
		HiveGameData GameData;
		SimpleView hiveLogoView;
		SimpleView hiveCarbonLogoView;
		bool updateBugs;
		List<Tile> tiles = new List<Tile>();
		float tileScale = 0.5263158f;
		System.Random r = new System.Random();
		/// <summary>
		/// Pairings already placed on screen, so no two tiles repeat an army and piece combination;
		/// cleared together with the tiles.
		/// </summary>
		List<Tuple<HivePlayerArmyType, HiveGamePieceType>> inUse = new List<Tuple<HivePlayerArmyType, HiveGamePieceType>>();

		public HiveTitleView(HiveGameData gameData)
		{
			GameData = gameData;
			hiveLogoView = new SimpleView();
			var hiveLogoSprite = new Sprite();
			hiveLogoSprite.Scale = new Vector2(0.66667f);
			hiveLogoSprite.Texture = new ResourceTextureResolver("Textures/hivelogo_fancy");
			hiveLogoSprite.Position = new Vector2(90-25, 265);
			hiveLogoView.AddVisual(hiveLogoSprite);
			hiveCarbonLogoView = new SimpleView();
			var hiveCarbonLogoSprite = new Sprite();
			hiveCarbonLogoSprite.Scale = new Vector2(0.66667f);
			hiveCarbonLogoSprite.Texture = new ResourceTextureResolver("Textures/hivelogo_carbon");
			hiveCarbonLogoSprite.Position = new Vector2(90-25, 265);
			hiveCarbonLogoView.AddVisual(hiveCarbonLogoSprite);
			var alreVanLogoSprite = new Sprite();
			alreVanLogoSprite.Texture = new ResourceTextureResolver("Textures/alrevan_logo");
			alreVanLogoSprite.Position = new Vector2 (1080,650);
			alreVanLogoSprite.Scale = new Vector2 (.2f);
			// The same sprite is added to both logo views, so it shows whichever display mode is
			// active.
			hiveCarbonLogoView.AddVisual(alreVanLogoSprite);
			hiveLogoView.AddVisual(alreVanLogoSprite);

			if(GameData.DisplayMode == HiveDisplayMode.Carbon)
				AddView(hiveCarbonLogoView);
			else
				AddView(hiveLogoView);

			GameData.DisplayModeChanged += delegate {
				updateBugs = true;
			};

			Steam.SteamDlcInstalled += delegate {
				updateBugs = true;
			};

			Steam.SteamOverlayOffEvent += delegate {
				updateBugs = true;
			};
		}

		protected override void UpdateLayout()
		{
			base.UpdateLayout();
		}

		/// <summary>
		/// Removes every tile and both logos and forgets the used pairings. The next UpdateInternal
		/// then sees fewer than ten tiles and rebuilds the whole column.
		/// </summary>
		public void UpdateBugs()
		{
			for (int i = 0; i < tiles.Count; i++)
			{
				RemoveView (tiles [i]);
			}
			RemoveView (hiveLogoView);
			RemoveView (hiveCarbonLogoView);
			inUse.Clear ();
			tiles.Clear ();
		}

		protected override void UpdateInternal(GameTime gameTime)
		{
			base.UpdateInternal(gameTime);

			if (updateBugs) {
				UpdateBugs ();
				updateBugs = false;
			}

			// The logo is removed and then re-added after the new tiles, so it is always added
			// after them.
			if (tiles.Count < 10)
			{
				RemoveView (hiveLogoView);
				RemoveView (hiveCarbonLogoView);
				while (tiles.Count < 10)
				{
					// Odd-indexed tiles shift right by round(272 × 0.5263158 × 0.75) = 107, giving
					// x = 150 or 257. Each tile also steps down about 61 units from y = 86.
					int YMove = tiles.Count % 2 != 0 ? (int)System.Math.Round(272f*tileScale*.75f) : 0;
					Tuple<HivePlayerArmyType, HiveGamePieceType> spotVal = new Tuple<HivePlayerArmyType, HiveGamePieceType> (RandomArmyType (), RandomPieceType ());
					// Redraws until an unused pairing appears. With the Pillbug locked, only five
					// piece types × two armies = 10 pairings exist, exactly the ten tiles needed.
					while (inUse.Contains (spotVal) == true) {
						spotVal = new Tuple<HivePlayerArmyType, HiveGamePieceType> (RandomArmyType (), RandomPieceType ());
					}
					inUse.Add (spotVal);
					Tile titleTile = new Tile (spotVal.Item1, spotVal.Item2, false, true, false);
					titleTile.Color = Color.White;
					// Roughly half the tiles show their insect.
					titleTile.ShowInsect = r.Next (2) > 0;
					titleTile.Position = new Vector2 (150+(1*YMove), 86f + tiles.Count * 232 * tileScale * .5f);
					titleTile.Scale = new Vector2 (tileScale);
					tiles.Add (titleTile);
					AddView (titleTile);
				}
				if (GameData.DisplayMode == HiveDisplayMode.Carbon)
					AddView (hiveCarbonLogoView);
				else
					AddView (hiveLogoView);
			}
		}

		private HivePlayerArmyType RandomArmyType()
		{
			var result = HivePlayerArmyType.White;

			// Next(2) yields only 0 or 1, so the default branch is not reached.
			var intResult = r.Next(2);
			switch (intResult)
			{
			case 0:
				result = HivePlayerArmyType.White;
				break;
			case 1:
				result = HivePlayerArmyType.Black;
				break;
			default:
				result = HivePlayerArmyType.White;
				break;
			}
			return result;
		}

		private HiveGamePieceType RandomPieceType()
		{
			var intResult = r.Next(8);

			HiveGamePieceType result = HiveGamePieceType.Ant;
			switch (intResult)
			{
			// Values 3 and 4 redraw recursively, so only Ant, Beetle, Grasshopper, Queen, Spider
			// and, when unlocked, Pillbug can be returned.
			case 0:
				result = HiveGamePieceType.Ant;
				break;
			case 1:
				result = HiveGamePieceType.Beetle;
				break;
			case 2:
				result = HiveGamePieceType.Grasshopper;
				break;
			case 3:
				result = RandomPieceType();
				break;
			case 4:
				result = RandomPieceType();
				break;
				case 5:
					// A locked Pillbug also triggers a redraw rather than a fallback piece.
					if (Pillbug.IsUnlocked)
						result = HiveGamePieceType.Pillbug;
					else
						result = RandomPieceType ();
				break;
			case 6:
				result = HiveGamePieceType.Queen;
				break;
			case 7:
				result = HiveGamePieceType.Spider;
				break;
			default:
				result = HiveGamePieceType.Ant;
				break;
			}
			
			return result;
		}
	}
}
