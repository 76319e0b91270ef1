/*
 * Shows the Hive rules as vertical tabs, one texture page per topic. The Pillbug tab stacks its
 * rules page with a locked overlay and an Unlock button while the expansion is not unlocked.
 * Unlocking takes the player to the Steam store page when it can, or shows a message that depends
 * on Steam's mode. Steam DLC-installed and overlay-closed events only set a flag. The next
 * UpdateInternal then rebuilds every tab, so the Pillbug tab picks up the new unlock state.
 */
using System;
using AlreVan.BoardGames.BoardGameCommon;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Dialogs;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;

namespace AlreVan.BoardGames.Hive.Screens
{
	public class HiveRulesView : VerticalTabControlView
	{
		private const uint STORE_APP_ID = 0; //placeholder

		/// <summary>
		/// RebuildTabs takes pages from this array by index, for example index 13 for "The End of
		/// the Game". Inserting or reordering entries changes which page each tab shows.
		/// </summary>
		string[] TEXTURE_NAMES = new string[] {  "Textures/rules/page_0", "Textures/rules/page_1", "Textures/rules/page_2",
			"Textures/rules/page_3", "Textures/rules/page_4", "Textures/rules/page_5", "Textures/rules/page_6",
			"Textures/rules/page_7", "Textures/rules/page_8", "Textures/rules/page_9", "Textures/rules/page_10",
			"Textures/rules/pillbug_unlock", "Textures/rules/pillbug", "Textures/rules/page_11", "Textures/rules/tournament_rules" };
		
		/// <summary>
		/// This is set by the Steam event handlers and cleared in UpdateInternal, right after the
		/// rebuild it asks for.
		/// </summary>
		bool shouldRebuild = false;

		public HiveRulesView ()
		{
			RebuildTabs();

			// Either event may change Pillbug.IsUnlocked, for example after a purchase made
			// through the overlay, so both mark the tabs as stale.
			Steam.SteamDlcInstalled += (sender, e) => { shouldRebuild = true; };
			Steam.SteamOverlayOffEvent += (sender, args) => { shouldRebuild = true; };
		}

		public void RebuildTabs()
		{
			// Clearing first lets RebuildTabs run again without adding the tabs twice.
			ClearTabs();
			AddTab("Object of Hive", new SimpleTextureView(TEXTURE_NAMES[1]) { Dock = Dock.NoDocking });
			AddTab("Playing the Game", new SimpleTextureView(TEXTURE_NAMES[2]) { Dock = Dock.NoDocking });
			AddTab("Moving", new SimpleTextureView(TEXTURE_NAMES[3]) { Dock = Dock.NoDocking });
			AddTab("Queen & Beetle", new SimpleTextureView(TEXTURE_NAMES[4]) { Dock = Dock.NoDocking });
			AddTab("Beetle", new SimpleTextureView(TEXTURE_NAMES[5]) { Dock = Dock.NoDocking });
			AddTab("Grasshopper", new SimpleTextureView(TEXTURE_NAMES[6]) { Dock = Dock.NoDocking });
			AddTab("Spider", new SimpleTextureView(TEXTURE_NAMES[7]) { Dock = Dock.NoDocking });
			AddTab("Soldier Ant", new SimpleTextureView(TEXTURE_NAMES[8]) { Dock = Dock.NoDocking });

			SimpleView pillbugScreens = new SimpleView();
			pillbugScreens.AddVisual(new Sprite() { Texture = new ResourceTextureResolver(TEXTURE_NAMES[12]) });

			//Only show the option to pay for and unlock the pillbug if it doesn't already exist!
			if (!Pillbug.IsUnlocked)
			{
				// Sprites added later are layered over the Pillbug rules page, and the Unlock
				// legend is only added when the expansion is locked.
				pillbugScreens.AddVisual(new Sprite() { Texture = new ResourceTextureResolver("Textures/rules/locked") });

				LegendView unlockPillbug = new LegendView_Vertical(true);
				unlockPillbug.Position = new Vector2(400.0f, 40.0f);
				unlockPillbug.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Unlock", UnlockPillbug, OpenedBy));

				pillbugScreens.AddView(unlockPillbug);
			}
			
			AddTab("Pillbug Expansion", pillbugScreens);
			
			AddTab("One Hive rule", new SimpleTextureView(TEXTURE_NAMES[9]) { Dock = Dock.NoDocking });
			AddTab("Freedom to Move", new SimpleTextureView(TEXTURE_NAMES[10]) { Dock = Dock.NoDocking });
			AddTab("The End of the Game", new SimpleTextureView(TEXTURE_NAMES[13]) { Dock = Dock.NoDocking });
			AddTab("Tournament Rules", new SimpleTextureView(TEXTURE_NAMES[14]) { Dock = Dock.NoDocking });

			// After a rebuild, the earlier SelectedIndex is selected again. Because the tab order
			// never changes, that index still shows the same topic.
			if (SelectedIndex != null)
				Select(0, SelectedIndex.Value);
		}

		private void UnlockPillbug(LogicalGamerIndex lgi)
		{
			//No purchasing if we are in "DRM-Free Mode".
			if (Steam.IsDrmFreeMode)
			{
				// Buying is not offered in DRM-free mode, so only a notice is shown.
				MessageBoxUtil.Notify("Running in DRM-Free mode. To see the expansions, please run Steam or visit publisher.example");
			}
			else if (Steam.IsOverlayEnabled())
			{
				Steam.OpenFullGameStorePage(STORE_APP_ID);
			}
			else
			{
				// When the overlay is disabled the store page cannot be opened, so the player is
				// sent to Steam instead.
				MessageBoxUtil.Notify("You have disabled Steam community features (like the overlay which shows the DLC).\n\nTo see" +
					" the available DLC, please look in Steam.", 4000);
			}
		}

		protected override void UpdateInternal(GameTime gameTime)
		{
			base.UpdateInternal(gameTime);

			if (shouldRebuild)
			{
				RebuildTabs();
				shouldRebuild = false;
			}
		}
		
	}
}
