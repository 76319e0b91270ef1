/*
 * Builds a dialog with a column of tab labels on the left and one content view per tab on the
 * right, centred on the target screen size. TabView draws one label over a background and border,
 * and takes its fill colour from the static colours on VerticalTabControlView, with hover taking
 * precedence over selection. The tabs and views lists are kept in parallel: AddTab appends one
 * entry to each, and Select, layout and picking pair them by index. Gamepad up/down input, mouse
 * picks and the Back legend button feed into Select, Hover or Close, and Close raises Closed.
 */
namespace AlreVan.GameCommon.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using AlreVan.GameCommon.Screens;
    using Microsoft.Xna.Framework.Input;

    /// <summary>
    /// The background and border get their size only from UpdateBounds, which UpdateLayout calls
    /// with the shared tab cell size.
    /// </summary>
    public class TabView : View
    {
        TextSprite label;
        RectangleSprite background;
        BorderSprite border;

        bool _isSelected = false;
        bool _isHovered = false;

        /// <summary>
        /// Size of the text label alone; UpdateLayout adds TabPadding on each side to get the tab's
        /// cell size.
        /// </summary>
        public Vector2 ContentSize { get { return label.Size; } }

        /// <summary>
        /// The pick colour is stored on the background sprite; UpdatePickIDs sets it for each tab
        /// index.
        /// </summary>
        public Color? PickID { get { return background.PickID; } set { background.PickID = value; } }

        public bool IsSelected
        {
            get { return _isSelected; }
            // Both setters repaint at once, so the fill always reflects the latest pair of flags.
            set { _isSelected = value; UpdateBackgroundColor(); }
        }

        public bool IsHovered
        {
            get { return _isHovered; }
            set { _isHovered = value; UpdateBackgroundColor(); }
        }

        /// <summary>
        /// Hover wins over selection. A tab that is both hovered and selected, as Select leaves it,
        /// shows DEFAULT_HOVERED_BG_COLOR. Only a selected tab that has lost hover, after
        /// ClearHover or a Hover on another index, shows DEFAULT_SELECTED_BG_COLOR.
        /// </summary>
        private void UpdateBackgroundColor()
        {
            if (_isHovered)
            {
                background.Color = VerticalTabControlView.DEFAULT_HOVERED_BG_COLOR;
                return;
            }

            if (_isSelected)
            {
                background.Color = VerticalTabControlView.DEFAULT_SELECTED_BG_COLOR;
                return;
            }

            background.Color = VerticalTabControlView.DEFAULT_BG_COLOR;
        }

        public TabView(string TabText, string FontName, int LineHeight)
        {
            this.background = new RectangleSprite();
            this.background.Color = VerticalTabControlView.DEFAULT_BG_COLOR;
            
            AddSprite(background);

            this.border = new BorderSprite();
            this.border.Color = VerticalTabControlView.DEFAULT_BORDER_COLOR;
            AddSprite(this.border);

            this.label = new TextSprite { Text = TabText, LineHeight = LineHeight };
            this.label.FontName = FontName;
            this.label.Color = Color.Black;
            AddSprite(this.label);
        }

        /// <summary>
        /// Only the size of Bounds is used for the background and border, while the label is
        /// centred inside the full rectangle. UpdateLayout passes an origin of 0,0 and positions
        /// the tab itself.
        /// </summary>
        public void UpdateBounds(Rectangle Bounds)
        {
            this.background.SetSize(new Vector2(Bounds.Width, Bounds.Height));
            this.border.SetSize(new Vector2(Bounds.Width, Bounds.Height));
            // The border sits one unit up and left of the background and has the same size.
            this.border.Position = new Vector2(-1, -1);
            this.label.CenterInBounds(Bounds, false);
        }
    }

    /// <summary>
    /// This class implements a simple tab control view which is displayed inside a dialog.
    /// The tab control is rendered vertically, with tabs on the left, and the actual content
    /// on the right.
    /// </summary>
	public class VerticalTabControlView : View, IItemsControl, IDialogView
    {
        /// <summary>
        /// These public statics are read by every TabView on construction and on each repaint, so
        /// changing them changes later tab colours in all dialogs.
        /// </summary>
        public static Color DEFAULT_BG_COLOR = Color.White;
        public static Color DEFAULT_HOVERED_BG_COLOR = Color.FromNonPremultiplied(250, 167, 29, 100);
        public static Color DEFAULT_SELECTED_BG_COLOR = Color.FromNonPremultiplied(250, 167, 29, 255);
        public static Color DEFAULT_FONT_COLOR = Color.Black;
        public static Color DEFAULT_BORDER_COLOR = Color.Black;

        /// <summary>
        /// Copied into TabPadding and BorderThickness by the constructor, so later changes to these
        /// statics do not reach existing dialogs; DEFAULT_FONT is read on each AddTab.
        /// </summary>
        static int DEFAULT_TAB_PADDING = 5;
        static int DEFAULT_BORDER_THICKNESS = 1;
        static string DEFAULT_FONT = "Fonts/GillSansBold";

        public event EventHandler<EventArgs> Closed;

        RectangleSprite background;
        BorderSprite border;
        LegendButtonEntry backButton;

        List<Pair<string, TabView>> tabs = new List<Pair<string, TabView>>();
        List<Pair<string, View>> views = new List<Pair<string, View>>();

        /// <summary>
        /// Default constructor for VerticalTabControlView
        /// </summary>
        public VerticalTabControlView()
        {
            this.background = new RectangleSprite();
            AddSprite(this.background);

            this.border = new BorderSprite();
            AddSprite(this.border);

            // BgColor and BorderColor write straight through to the sprites, so they can only be
            // set after the sprites above exist.
            this.BgColor = VerticalTabControlView.DEFAULT_BG_COLOR;
            this.HighlightedBgColor = DEFAULT_HOVERED_BG_COLOR;
            this.UnHighlightedBgColor = this.BgColor;
            this.FontColorHighlightedTab = DEFAULT_FONT_COLOR;
            this.FontColorUnHighlightedTab = this.FontColorHighlightedTab;
            this.BorderColor = DEFAULT_BORDER_COLOR;

            this.TabPadding = VerticalTabControlView.DEFAULT_TAB_PADDING;
            this.BorderThickness = VerticalTabControlView.DEFAULT_BORDER_THICKNESS;
                  
            // Add legend view
            LegendView legendView = new LegendView(true);

            legendView.PickableFontColor = Color.Black;
            legendView.PickableDropShadowColor = Color.Black;
            legendView.NonPickableFontColor = Color.Black;
            legendView.NonPickableDropShadowColor = Color.Black;

            // The Back entry responds to gamepad B or Escape and calls GoBack, which raises
            // Closed. Its AllowedGamer also holds the gamer returned by OpenedBy.
            this.backButton = new LegendButtonEntry(
                Buttons.B, Keys.Escape, "Back",
                new GamerAction(this.GoBack), LogicalGamerIndex.One, true);

            legendView.Position = new Vector2(-325, -37);
            legendView.AddLegendEntry(this.backButton);
                   
            AddView(legendView);
        }

        public bool Enter(LogicalGamerIndex lgi)
        {
            // Don't hover the first tab, user must use keyboard/gamepad/guitar to do that.
            return true;
        }

        public bool Leave(LogicalGamerIndex lgi)
        {
            return true;
        }

        public void Focus()
        {
        }

        public void Blur()
        {
        }

        /// <summary>
        /// Scroll input is always reported as unhandled.
        /// </summary>
        public bool Scroll(LogicalGamerIndex lgi, int Delta)
        {
            return false;
        }

		public bool ProcessInputs(LogicalGamerIndex lgi)
		{
			bool handled = false;

			// Down is checked before up, so if both are pressed in the same frame only
			// NavigateDown runs. Its NavigationResult is discarded, and any recognised press
			// counts as handled, even when navigation leaves the list.
			if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickDown)
				|| InputHelper.GamePads[lgi].WasPressed(Buttons.DPadDown))
			{
				this.NavigateDown(lgi);

				handled = true;
			}
			else if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickUp)
				|| InputHelper.GamePads[lgi].WasPressed(Buttons.DPadUp))
			{
				this.NavigateUp(lgi);

				handled = true;
			}

			return handled;
		}

        public void Close()
        {
            // Closed is raised only if a handler is attached; Close does not remove or hide the
            // view itself.
            if (this.Closed != null)
            {
                this.Closed(this, EventArgs.Empty);
            }
        }

		#region GamerActions
		private void GoBack(LogicalGamerIndex lgi)
        {
			Close();
        }
		#endregion
        
		/// <summary>
		/// Each call adds a TabView and its content view as children and appends to both lists in
		/// the same order, which keeps tabs[i] matched with views[i]. Content starts hidden. When
		/// nothing is selected yet, index 0 is selected at once, so the first tab added becomes the
		/// visible one.
		/// </summary>
		protected void AddTab(string tabName, View tabView)
        {
            TabView tab = new TabView(tabName, VerticalTabControlView.DEFAULT_FONT, 30);

            tabView.IsVisible = true;

            this.tabs.Add(new Pair<string, TabView>(tabName, tab));
            AddView(tab);

            this.views.Add(new Pair<string, View>(tabName, tabView));
            tabView.IsVisible = false;
            AddView(tabView);

            if (!this.SelectedIndex.HasValue)
            {
                this.Select(LogicalGamerIndex.One, 0);
            }
        }

        /// <summary>
        /// Sizes every tab cell to the widest and tallest label plus padding, sizes the content
        /// area to the largest content view, and centres the whole block on
        /// GameBase.TargetScreenSize. Example: TabPadding 5, labels 80x30 and 120x30, content views
        /// 400x300 and 350x200, and a 1280x720 target. Cells are 130x40, tabTotalHeight is 80 and
        /// the block is 530x300, so l = 375 and t = 210. With thickness 1, the background and
        /// border span 532x302 from (374, 209).
        /// </summary>
        protected override void UpdateLayout()
        {
            base.UpdateLayout();

            int maxLabelWidth = 0;
            int maxLabelHeight = 0;
            int tabTotalHeight = 0;

            int maxContentWidth = 0;
            int maxContentHeight = 0;
			System.Drawing.Size screenSize = GameBase.TargetScreenSize;

            foreach (Pair<string, TabView> p in this.tabs)
            {
                Vector2 contentSize = p.Second.ContentSize;
                maxLabelWidth = Math.Max(maxLabelWidth, (int)contentSize.X + this.TabPadding * 2);
                maxLabelHeight = Math.Max(maxLabelHeight, (int)contentSize.Y + 2 * this.TabPadding);
                // tabTotalHeight sums the individual label heights, but each tab is placed at
                // maxLabelHeight * i; the two agree only when all labels are the same height.
                tabTotalHeight += (int)contentSize.Y + 2 * this.TabPadding;
            }


            foreach (Pair<string, View> p in this.views)
            {
                maxContentWidth = Math.Max(maxContentWidth, (int)p.Second.Width);
                maxContentHeight = Math.Max(maxContentHeight, (int)p.Second.Height);
            }

            int totalWidth = maxLabelWidth + maxContentWidth;
            // The block is as tall as the taller of the tab column and the content area. If it is
            // larger than the screen, l or t goes negative and the block overhangs both edges
            // equally.
            int totalHeight = Math.Max(tabTotalHeight, maxContentHeight);

            int l = (screenSize.Width - totalWidth) / 2;
            int t = (screenSize.Height - totalHeight) / 2;

            // Background and border are grown by BorderThickness on each side around the block.
            this.background.Position = new Vector2(l - this.BorderThickness, t - this.BorderThickness);
            this.background.SetSize(new Vector2(totalWidth + this.BorderThickness * 2, totalHeight + this.BorderThickness * 2));

            this.border.Position = new Vector2(l - this.BorderThickness, t - this.BorderThickness);
            this.border.SetSize(new Vector2(totalWidth + this.BorderThickness * 2, totalHeight + this.BorderThickness * 2));

            // Update tab layout
            for (int i = 0; (i < this.tabs.Count) && (i < this.views.Count); i++)
            {
                // The loop stops at the shorter list, so a tab without a matching view is not
                // positioned.
                Pair<string, TabView> tab = this.tabs[i];
                Pair<string, View> view = this.views[i];

                // Tabs stack downward from the block's top-left corner. All content views share
                // one position to the right of the tab column, and only the selected one is
                // visible.
                tab.Second.Position = new Vector2(l, t) + new Vector2(0, maxLabelHeight * i);
                tab.Second.UpdateBounds(new Rectangle(0, 0, maxLabelWidth, maxLabelHeight));

                view.Second.Position = new Vector2(l + maxLabelWidth, t);
            }
        }

		/// <summary>
		/// Removes every tab and content view from the children and empties both lists.
		/// SelectedIndex and HoveredIndex keep their previous values.
		/// </summary>
		protected void ClearTabs()
		{
			for (int i = 0; i < this.tabs.Count; ++i)
			{
				RemoveView(this.tabs[i].Second);
			}

			for (int i = 0; i < this.views.Count; ++i)
			{
				RemoveView(this.views[i].Second);
			}
			
			this.tabs.Clear();
			this.views.Clear();
		}

        #region IItemsControl members

        public int ControlID
        {
            get; set;
        }

        bool SelectRelative(LogicalGamerIndex lgi, int VisibleIndex)
        {
            return this.Select(lgi, this.VisibleIndexToIndex(VisibleIndex));
        }
        /// <summary>
        /// Makes only the content view at IndexToSelect visible and marks its tab both hovered and
        /// selected, clearing those flags on all other tabs. For an index outside 0 to views.Count
        /// - 1, every view is hidden, every tab is unmarked, SelectedIndex becomes null and false
        /// is returned; HoveredIndex keeps its old value in that case.
        /// </summary>
        public bool Select(LogicalGamerIndex lgi, int IndexToSelect)
        {
            bool Selected = false;

            for (int i = 0; i < this.views.Count; i++)
            {
                this.views[i].Second.IsVisible = (i == IndexToSelect);
                // Chained assignment: IsSelected is set first, then the same value is assigned to
                // IsHovered.
                this.tabs[i].Second.IsHovered = this.tabs[i].Second.IsSelected = (i == IndexToSelect);

                if (this.views[i].Second.IsVisible)
                {
                    Selected = true;
                    this.SelectedIndex = i;
                    this.HoveredIndex = i;
                }
            }

            if (!Selected)
            {
                this.SelectedIndex = null;
            }

            return Selected;
        }
        /// <summary>
        /// Moves only the hover highlight, leaving selection and visible content unchanged. An
        /// out-of-range index, such as -1, unhovers every tab and sets HoveredIndex to null.
        /// </summary>
        private bool Hover(int IndexToHover)
        {
            bool Hovered = false;

            for (int i = 0; i < this.tabs.Count; i++)
            {
                this.tabs[i].Second.IsHovered = (i == IndexToHover);

                if (this.tabs[i].Second.IsHovered)
                {
                    Hovered = true;
                    this.HoveredIndex = IndexToHover;
                }
            }

            if (!Hovered)
            {
                this.HoveredIndex = null;
            }

            return Hovered;
        }

        public bool Hover(int IndexToHover, LogicalGamerIndex lgi)
        {
            return this.Hover(IndexToHover);
        }
        /// <summary>
        /// Visible and list positions coincide here, so the index is returned unchanged.
        /// </summary>
        public int VisibleIndexToIndex(int VisibleIndex)
        {
            return VisibleIndex;
        }
        /// <summary>
        /// Only hover is cleared; the selected tab keeps its selection and now shows the selected
        /// colour.
        /// </summary>
        public void ClearHover()
        {
            for (int i = 0; i < this.tabs.Count; i++)
            {
                this.tabs[i].Second.IsHovered = false;
            }

            this.HoveredIndex = null;
        }

        public int? HoveredIndex
        {
            get; private set;
        }

        public int? SelectedIndex
        {
            get; private set;
        }
        public int ItemCount { get { return this.tabs.Count; } }

        /// <summary>
        /// Each tab's pick colour combines ControlID with the tab's current index, so the colours
        /// no longer match if ControlID changes or tabs are added after this runs.
        /// </summary>
        public void UpdatePickIDs()
        {
            for (int i = 0; i < this.tabs.Count; i++)
            {
                this.tabs[i].Second.PickID = ControlEncoder.EncodePick(this.ControlID, i);
            }
        }
        #endregion

        #region INavigableControl members

        /// <summary>
        /// Navigation moves the selection, not just the hover. From hovered tab h, Down selects h+1
        /// and returns Advanced. From the last tab it clears hover and returns ExitedBottom,
        /// leaving that tab selected and its content shown. With nothing hovered it selects tab 0.
        /// Example with three tabs: hovered 1 selects 2, hovered 2 gives ExitedBottom, and a
        /// further Down selects 0.
        /// </summary>
        public NavigationResult NavigateDown(LogicalGamerIndex lgi)
        {
            NavigationResult Result = NavigationResult.Noop;

            if (this.HoveredIndex != null)
            {
                if (this.HoveredIndex + 1 < this.tabs.Count)
                {
                    this.Select(lgi, this.HoveredIndex.Value + 1);
                    Result = NavigationResult.Advanced;
                }
                else if (this.HoveredIndex + 1 >= this.tabs.Count)
                {
                    this.ClearHover();
                    Result = NavigationResult.ExitedBottom;
                }
            }
            else
            {
                this.Select(lgi, 0);
                Result = NavigationResult.Advanced;
            }
            return Result;
        }

        /// <summary>
        /// Mirror of NavigateDown. From h &gt; 0 it selects h-1, from 0 it clears hover and returns
        /// ExitedTop, and with nothing hovered it selects the last tab. With no tabs, Count - 1 is
        /// -1, which Select treats as out of range, yet Advanced is still returned.
        /// </summary>
        public NavigationResult NavigateUp(LogicalGamerIndex lgi)
        {
            NavigationResult Result = NavigationResult.Noop;

            if (this.HoveredIndex != null)
            {
                if (this.HoveredIndex > 0)
                {
                    this.Select(lgi, this.HoveredIndex.Value - 1);
                    Result = NavigationResult.Advanced;
                }
                else if (this.HoveredIndex == 0)
                {
                    this.ClearHover();
                    Result = NavigationResult.ExitedTop;
                }
            }
            else
            {
                this.Select(lgi, tabs.Count - 1);
                Result = NavigationResult.Advanced;
            }
            return Result;
        }

        public NavigationResult NavigateLeft(LogicalGamerIndex lgi)
        {
            return NavigationResult.Noop;
        }
        public NavigationResult NavigateRight(LogicalGamerIndex lgi)
        {
            return NavigationResult.Noop;
        }
        public void HoverFirst()
        {
        }
        public void HoverLast()
        {
        }

        public bool AllowNavigationTo { get { return true; } }

        #endregion

        #region IControl members

        /// <summary>
        /// Only a left-button press selects. SubComponentID is used as a tab index, and the result
        /// is whether that index existed; other buttons are reported as unhandled.
        /// </summary>
        public bool MouseDown(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            bool Handled = false;

            if ((button & MouseButton.Left) == MouseButton.Left)
            {
                Handled = this.Select(lgi, this.VisibleIndexToIndex(SubComponentID));
            }

            return Handled;
        }

        /// <summary>
        /// Mouse movement only moves the hover highlight, and an ID matching no tab clears it.
        /// </summary>
        public bool MouseMove(LogicalGamerIndex lgi,int SubComponentID)
        {
            return this.Hover(SubComponentID, lgi);
        }

        public bool MouseUp(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            return false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Never null here, because OpenedBy falls back to LogicalGamerIndex.One.
        /// </summary>
        public LogicalGamerIndex? AllowedGamer
        {
            get
            {
                return this.OpenedBy;
            }
        }

        /// <summary>
        /// Gets the PlayerIndex of the player that opened this View.
        /// </summary>
        public LogicalGamerIndex OpenedBy
        {
            // The opener is stored only on the Back button entry, and One is reported when none
            // has been set.
            get
            {
                return this.backButton.AllowedGamer == null
                    ? LogicalGamerIndex.One
                    : this.backButton.AllowedGamer.Value;
            }
            set
            {
                this.backButton.AllowedGamer = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent screen, which could be the containing IScreen, or a modal screen which contains the current IScreen.
        /// </summary>
        public IScreen ParentScreen
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public Color BgColor
        {
            get { return this.background.Color; }
            set { this.background.Color = value; }
        }

        /// <summary>
        /// Gets or sets the highlighted background color.
        /// </summary>
        public Color HighlightedBgColor
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the unhighlighted background color.
        /// </summary>
        public Color UnHighlightedBgColor
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the highlighted tab font color.
        /// </summary>
        public Color FontColorHighlightedTab
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the unhighlighted tab font color.
        /// </summary>
        public Color FontColorUnHighlightedTab
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the tab padding.
        /// </summary>
        public int TabPadding
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the border color
        /// </summary>
        public Color BorderColor
        {
            get { return this.border.Color; }
            set { this.border.Color = value; }
        }

        /// <summary>
        /// Gets or sets the border thickness
        /// </summary>
        public int BorderThickness
        {
            get { return this.border.BorderThickness; }
            set { this.border.BorderThickness = value; }
        }
        #endregion


    }
}
