/*
 * A dialog view that lists Hive statistics in two columns, personal stats on the left and global
 * stats on the right, with a legend to close it or open the Steam stats overlay.
 * RefreshStatsDictionaries reads each stat through HiveStats.GetStat into two label-to-value
 * dictionaries and sets a flag. The next UpdateInternal call rebuilds the row views from those
 * dictionaries, so a refresh may be requested at any time and the layout happens during update.
 * Legend actions only work for the gamer stored in OpenedBy. Close raises Closed so that the owner
 * can remove the dialog.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Screens;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;

namespace AlreVan.BoardGames.Hive.Screens
{
    public class HiveStatsView : View, IDialogView
    {
        /// <summary>
        /// Row Y is STATS_Y_OFFSET + 40 + index * ROW_HEIGHT_PX, so the third row (index 2) sits at
        /// 135 + 40 + 60 = 235.
        /// </summary>
        private const int ROW_HEIGHT_PX = 30;
        private const int GLOBAL_STATS_X_OFFSET = 700;
        private const int USER_STATS_X_OFFSET = 100;
        private const int STATS_Y_OFFSET = 135;

        Dictionary<string, string> playerStats;
        Dictionary<string, string> globalStats;

        /// <summary>
        /// A dirty flag: set by RefreshStatsDictionaries and cleared once UpdateInternal has
        /// rebuilt the rows.
        /// </summary>
        bool updateViews = false;

        RectangleSprite backgroundSprite;

        LegendView legendView;

        TextSprite playerStatsHeader;
        TextSprite globalStatsHeader;

        public HiveStatsView()
        {
            backgroundSprite = new RectangleSprite();
            // The panel covers (50, 50) to (1230, 670) and holds both stat columns at X 100 and X
            // 700.
            backgroundSprite.SetSize(new Vector2(1180, 620));
            backgroundSprite.Position = new Vector2(50, 50);
            AddSprite(backgroundSprite);

            legendView = new LegendView(true);
            legendView.Position = new Vector2(0, -50);
            legendView.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Close", CloseDialog));

            // In DRM-free mode the Achievements entry is not added, so the legend offers only
            // Close.
            if (!Steamworks.Steam.IsDrmFreeMode)
            { 
                legendView.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "View Achievements", ViewAchievements));
            }

            AddView(legendView);

            playerStatsHeader = new TextSprite();
            playerStatsHeader.FontName = "Fonts/GillSansBold";
            playerStatsHeader.LineHeight = 40;
            playerStatsHeader.Color = new Color(255, 180, 51, 255);
            playerStatsHeader.Text = "Personal Stats";
            // The X of 100 matches USER_STATS_X_OFFSET, so the header lines up with its rows,
            // which start 40 px below it.
            playerStatsHeader.Position = new Vector2(100, STATS_Y_OFFSET);
            playerStatsHeader.DropShadowColor = Color.Black;
            playerStatsHeader.DropShadowOffset = new Vector2(2, 2);
            AddSprite(playerStatsHeader);

            globalStatsHeader = new TextSprite();
            globalStatsHeader.FontName = "Fonts/GillSansBold";
            globalStatsHeader.LineHeight = 40;
            globalStatsHeader.Color = new Color(255, 180, 51, 255);
            globalStatsHeader.Text = "Hive Global Stats";
            globalStatsHeader.Position = new Vector2(GLOBAL_STATS_X_OFFSET, STATS_Y_OFFSET);
            globalStatsHeader.DropShadowColor = Color.Black;
            globalStatsHeader.DropShadowOffset = new Vector2(2, 2);
            AddSprite(globalStatsHeader);

            // Filling the dictionaries here sets updateViews, so the first update builds the rows.
            RefreshStatsDictionaries();

        }

        private void CloseDialog(LogicalGamerIndex lgi)
        {
            // Presses from any gamer other than the one who opened the dialog are ignored.
            if (lgi == this.OpenedBy)
            {
                this.Close();
            }
        }

        private void ViewAchievements(LogicalGamerIndex lgi)
        {
            if (lgi == this.OpenedBy)
            {
                // If the overlay is off, a notice points the player to the Steam profile instead.
                if (Steamworks.Steam.IsOverlayEnabled())
                {
                    Steamworks.Steam.ActivateStatsOverlay();
                }
                else
                {
                    MessageBoxUtil.Notify("You have disabled Steam community features (like the overlay which shows the Stats & Achievements).\n\nTo see your stats & achievements, please look on your Steam profile.", 4000);
                }
            }
        }

        public void RefreshStatsDictionaries()
        {
            // The dictionaries are reused and cleared, not added to. Dictionary.Add throws on a
            // duplicate key, so a second refresh without Clear would fail.
            if (playerStats == null)
            {
                playerStats = new Dictionary<string, string>();
            }
            else
            {
                playerStats.Clear();
            }

            if (globalStats == null)
            {
                globalStats = new Dictionary<string, string>();
            }
            else
            {
                globalStats.Clear();
            }

            // Multi-part records are built by joining the stat values with dashes, for example 12
            // wins, 3 draws and 5 losses give "12-3-5".
            playerStats.Add("Record (wins-draws-losses)", HiveStats.GetStat("wins") + "-" + HiveStats.GetStat("draws") + "-" + HiveStats.GetStat("losses"));
            playerStats.Add("Games Played", HiveStats.GetStat("games_played").ToString());
            playerStats.Add("Record vs. Brood AI", HiveStats.GetStat("ai_wins_vs_brood") + "-" + HiveStats.GetStat("ai_losses_vs_brood"));
            playerStats.Add("Record vs. Drone AI", HiveStats.GetStat("ai_wins_vs_drone") + "-" + HiveStats.GetStat("ai_losses_vs_drone"));
            playerStats.Add("Record vs. Worker AI", HiveStats.GetStat("ai_wins_vs_worker") + "-" + HiveStats.GetStat("ai_losses_vs_worker"));
            playerStats.Add("Record vs. Queen AI", HiveStats.GetStat("ai_wins_vs_queen") + "-" + HiveStats.GetStat("ai_losses_vs_queen"));
            playerStats.Add("Record vs. Hive Mind AI", HiveStats.GetStat("ai_wins_vs_hivemind") + "-" + HiveStats.GetStat("ai_losses_vs_hivemind"));

            playerStats.Add("Online Record (wins-losses)", HiveStats.GetStat("wins_online") + "-" + HiveStats.GetStat("losses_online"));
            playerStats.Add("Current Online Win-streak", HiveStats.GetStat("winstreak_online").ToString());

            playerStats.Add("Wins-Losses as White", HiveStats.GetStat("wins_as_white") + "-" + HiveStats.GetStat("losses_as_white"));
            playerStats.Add("Wins-Losses as Black", HiveStats.GetStat("wins_as_black") + "-" + HiveStats.GetStat("losses_as_black"));

            globalStats.Add("Total Games Played", HiveStats.GetStat("global_games_played").ToString());
            globalStats.Add("Total Games Ending in Draw", HiveStats.GetStat("global_draws").ToString());
            globalStats.Add("Number of Tiles Played", HiveStats.GetStat("global_tiles_played").ToString());
            globalStats.Add("Number of Tiles Moved", HiveStats.GetStat("global_tiles_moved").ToString());

            globalStats.Add("Wins by Black", HiveStats.GetStat("global_wins_by_black").ToString());
            globalStats.Add("Wins by White", HiveStats.GetStat("global_wins_by_white").ToString());
            globalStats.Add("Wins by First Mover", HiveStats.GetStat("global_wins_by_firstmover").ToString());
            globalStats.Add("Wins by Second Mover", HiveStats.GetStat("global_wins_by_secondmover").ToString());

            globalStats.Add("Brood AI Record", HiveStats.GetStat("global_ai_wins_by_brood") + "-" + HiveStats.GetStat("global_ai_losses_by_brood"));
            globalStats.Add("Drone AI Record", HiveStats.GetStat("global_ai_wins_by_drone") + "-" + HiveStats.GetStat("global_ai_losses_by_drone"));
            globalStats.Add("Worker AI Record", HiveStats.GetStat("global_ai_wins_by_worker") + "-" + HiveStats.GetStat("global_ai_losses_by_worker"));
            globalStats.Add("Queen AI Record", HiveStats.GetStat("global_ai_wins_by_queen") + "-" + HiveStats.GetStat("global_ai_losses_by_queen"));
            globalStats.Add("Hive Mind AI Record", HiveStats.GetStat("global_ai_wins_by_hivemind") + "-" + HiveStats.GetStat("global_ai_losses_by_hivemind"));

            updateViews = true;
        }

        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            if (updateViews)
            {
                // The old rows are cleared before new ones are added, so a refresh never stacks
                // rows. legendView is added again after the loops.
                ClearViews();

                // Add new stat views
                int index = 0;
                foreach (KeyValuePair<string, string> kvp in playerStats)
                {
                    StatView statView = new StatView()
                    {
                        Label = kvp.Key,
                        Value = kvp.Value
                    };
                    // Personal rows sit in the left column at X 100, one row every 30 px.
                    statView.Position = new Vector2(USER_STATS_X_OFFSET, STATS_Y_OFFSET + 40 + index * ROW_HEIGHT_PX);
                    AddView(statView);
                    index++;
                }

                index = 0;
                foreach (KeyValuePair<string, string> kvp in globalStats)
                {
                    StatView statView = new StatView()
                    {
                        Label = kvp.Key,
                        Value = kvp.Value
                    };
                    // Global rows use the same vertical spacing at X 700, so the two columns line
                    // up row for row.
                    statView.Position = new Vector2(GLOBAL_STATS_X_OFFSET, STATS_Y_OFFSET + 40 + index * ROW_HEIGHT_PX);
                    AddView(statView);
                    index++;
                }

                AddView(legendView);
                // Cleared so that the rows are rebuilt only once per refresh, not on every frame.
                updateViews = false;
            }
        }

        public event EventHandler<EventArgs> Closed;
        public void Close()
        {
            // With no subscriber, Close does nothing.
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Set by whoever opens the dialog; CloseDialog and ViewAchievements compare the pressing
        /// gamer against it.
        /// </summary>
        public LogicalGamerIndex OpenedBy { get; set; }
        public IScreen ParentScreen { get; set; }
    }
}
