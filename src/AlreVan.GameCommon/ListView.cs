/*
 * Shows a scrollable vertical list with one view per item of a bound read-only list, one selected
 * entry, one hovered entry, and a text that appears when the list is null or empty. Assigning Data
 * rebuilds the model-to-view dictionary and the child views through the abstract
 * GenerateListViewItem, then selects an item and refreshes pick IDs. Gamepad up/down, mouse clicks
 * and mouse moves all end in the private Select or Hover overloads. These check the index and
 * update the item flags, and for selection they also slide ScrollOffset so the chosen item stays
 * in view. UpdateLayout sizes every row by the tallest view and hides rows outside the window.
 * Pick IDs encode window positions, which the mouse handlers turn back into Data indexes by adding
 * ScrollOffset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon
{
	/// <summary>
	/// An base class for views bound to a data source.  
	/// </summary>
	public abstract class ListView : View, IItemsControl
	{
        public event EventHandler<EventArgs> SelectedItemChanged;

        /// <summary>
        /// Maps each bound model object to its view; Select and Hover act only on indexes whose
        /// model has an entry here.
        /// </summary>
        private Dictionary<object, ListViewItem> _modelViewMap;
        private TextSprite _emptyText;
        private RectangleSprite _backgroundSprite;
        private object _selectedItem;
        private IReadOnlyList<object> _data;
        private Vector2 _size;
        /// <summary>
        /// Number of rows that fit in the height, set by UpdateLayout; Scroll and Select use it to
        /// keep the window inside the list.
        /// </summary>
        private int _viewableItemsCount;

        protected abstract ListViewItem GenerateListViewItem(object obj);

        /// <summary>
        /// Combined with each row's window position by ControlEncoder to form that row's pick ID.
        /// </summary>
        public int ControlID { get; set; }

        public string EmptyMessage
        {
            get
            {
                return _emptyText.Text;
            }
            // The text is re-centred on every change because its measured width changes with it.
            set
            {
                _emptyText.Text = value;
                _emptyText.CenterInBounds(new Rectangle(0, 0, (int)_size.X, (int)_size.Y));
            }
        }

        public Color BackgroundColor
		{
			get { return _backgroundSprite.Color; }
			set { _backgroundSprite.Color = value; }
		}

        public int? HoveredIndex { get; private set; }

        public int? SelectedIndex { get; private set; }

        public int ScrollOffset { get; set; }

        public bool AllowNavigationTo 
        {
            get
            {
                return true;
            }
        }

        public LogicalGamerIndex? AllowedGamer 
        {
            get { return _allowedGamer; } 
            set { _allowedGamer = value; }
        }

        private LogicalGamerIndex? _allowedGamer = null;

        /// <summary>
        /// Converts a row position counted from the top of the visible window into a Data index;
        /// for example, window row 2 with ScrollOffset 5 is item 7.
        /// </summary>
        public int VisibleIndexToIndex(int VisibleIndex)
        {
            return VisibleIndex + ScrollOffset;
        }

		#region IListView Members

		public object SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			private set
			{
				// Objects are compared by reference, so SelectedItemChanged fires only when a
				// different object, or null, is assigned.
				if (_selectedItem != value)
				{
					_selectedItem = value;
					if (SelectedItemChanged != null)
					{
						SelectedItemChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		#endregion

        public void Focus()
        {
        }

        public void Blur()
        {
        }

        public bool Enter(LogicalGamerIndex lgi)
        {
            return false;
        }

        public bool Leave(LogicalGamerIndex lgi)
        {
            // Leaving the control drops every hover flag, and returning true accepts the leave.
            ClearHover();
            return true;
        }

        public bool Scroll(LogicalGamerIndex lgi, int Delta)
        {
            int newScrollOffset = ScrollOffset + Delta;
            // Clamps the offset to 0 through Count minus visible rows. With 10 items, 4 rows and
            // offset 5, a Delta of 3 gives min(8, 6) = 6. With 2 items the upper bound is -2, and
            // the Max below brings the offset back to 0.
            newScrollOffset = Math.Min(newScrollOffset, (this.Data != null ? this.Data.Count : 0) - _viewableItemsCount);
            newScrollOffset = Math.Max(0, newScrollOffset);

            ScrollOffset = newScrollOffset;

            return true;
        }

        public bool ProcessInputs(LogicalGamerIndex lgi)
        {
	        var result = false;

            // Down is tested first, so if both directions are pressed in one frame only down is
            // handled. The method returns true whenever a direction was pressed, even if the
            // selection could not move.
            if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickDown) || InputHelper.GamePads[lgi].WasPressed(Buttons.DPadDown))
            {
                NavigateDown(lgi);
                result = true;
            }
            else if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickUp) || InputHelper.GamePads[lgi].WasPressed(Buttons.DPadUp))
            {
                NavigateUp(lgi);
                result = true;
            }
            return result;
        }

        public void HoverFirst()
        {
            Hover(0);
        }

        public void HoverLast()
        {
            Hover(this.Data.Count - 1);
        }

        public virtual NavigationResult NavigateRight(LogicalGamerIndex lgi)
        {
            return (NavigationResult.Noop);
        }

        public virtual NavigationResult NavigateLeft(LogicalGamerIndex lgi)
        {
            return (NavigationResult.Noop);
        }

        public virtual NavigationResult NavigateDown(LogicalGamerIndex lgi)
        {
            var nr = NavigationResult.Noop;

            // Moves only from an existing selection; at the last item Select fails and the result
            // stays Noop.
            if (SelectedIndex != null)
            {
                if (Select(SelectedIndex.Value + 1, lgi))
                    nr = NavigationResult.Advanced;
            }

            return nr;
        }

        public virtual NavigationResult NavigateUp(LogicalGamerIndex lgi)
        {
            var nr = NavigationResult.Noop;

            if (SelectedIndex != null)
            {
                if (Select(SelectedIndex.Value - 1, lgi))
                    nr = NavigationResult.Advanced;
            }

            return nr;
        }

        public bool Select(LogicalGamerIndex lgi)
        {
            return true;
        }

        private bool Select(int IndexToSelect)
        {
            var result = false;
            ListViewItem viewToSelect = null;

            // An out-of-range index changes nothing and returns false, including the item flags.
            if (Data != null && Data.Count > IndexToSelect && IndexToSelect >= 0)
            {
                if (_modelViewMap.TryGetValue(Data[IndexToSelect], out viewToSelect))
                {
                    this.SelectedIndex = IndexToSelect;
                    this.SelectedItem = Data[IndexToSelect];
                    result = true;

                    // update scroll offset
                    if (_viewableItemsCount > 0)
                    {
                        // Example with 4 visible rows and offset 0: selecting index 5 meets the
                        // second test and sets the offset to 5 - 4 + 1 = 2. Rows 2 to 5 then show,
                        // with the choice at the bottom.
                        if (SelectedIndex < ScrollOffset)
                        {
                            ScrollOffset = SelectedIndex.Value;
                        }
                        else if (SelectedIndex >= _viewableItemsCount + ScrollOffset)
                        {
                            ScrollOffset = SelectedIndex.Value - _viewableItemsCount  + 1 ;
                        }
                    }
                    else
                    {
                        // scroll offset goes back to 0 if no items fit in view
                        ScrollOffset = 0;
                    }
                }

                // update lit state of all items to sync up w/ selected item 
                foreach (var item in _modelViewMap)
                {
                    // Only the chosen view gets IsSelected true. If the model had no view, result
                    // is false and every item is cleared.
                    item.Value.IsSelected = (item.Value != viewToSelect) ? false : result;
                }
            }

            return result;
        }

        private bool Select(int IndexToSelect, LogicalGamerIndex lgi)
        {
            return Select(IndexToSelect);
        }

        private bool Hover(int IndexToHover, LogicalGamerIndex lgi)
        {
            return Hover(IndexToHover);
        }

        private bool Hover(int IndexToHover)
        {
            var result = false;
            ListViewItem viewToHover = null;

            if (Data != null && Data.Count > IndexToHover && IndexToHover >= 0)
            {
                if (_modelViewMap.TryGetValue(Data[IndexToHover], out viewToHover))
                {
                    HoveredIndex = IndexToHover;
                    result = true;
                }
            }

            // update lit state of all items to sync up w/ hover
            foreach (var item in _modelViewMap)
            {
                // Flags are reset even when the index is rejected, so a miss leaves no item lit.
                item.Value.IsHovered = (item.Value != viewToHover) ? false : result;
            }

            return result;
        }

        public int ItemCount
        {
            get { return _data.Count; }
        }

        public IReadOnlyList<object> Data
		{
            get
			{
				return this._data;
			}
            set
			{
                // first, attempt to stash off the currently selected model and view
                int oldSelectedIndex = 0;
                object oldSelectedModel = null;
                ListViewItem oldSelectedView = null;
                // Selection is kept only if the new list contains the same item. Its new index and
                // its existing view are captured before the dictionary is cleared.
                if (value != null && _data != null && SelectedItem != null && value.Contains(SelectedItem))
                {
                    oldSelectedIndex = value.IndexOf(this.SelectedItem);
	                oldSelectedModel = SelectedItem;
                    oldSelectedView = _modelViewMap[oldSelectedModel];
                }

                // new data goes in; clear the model/view crosswalk; clear selection    
                _data = value;
                _modelViewMap.Clear();
                ClearViews();
                // Clearing selection here raises SelectedItemChanged with null if an item was
                // selected.
                SelectedIndex = null;
                SelectedItem = null;

                // now try to generate and/or wire up views, restoring selection if possible
                if (_data != null)
                {
                    if (_data.Count > 0)
                    {
                        _emptyText.IsVisible = false;

                        for (int index = 0; index < _data.Count; index++)
                        {
                            ListViewItem resultingView = null;

                            // attempt to re-use old selected view, if possible
                            if (_data[index].Equals(oldSelectedModel))
                            {
                                resultingView = oldSelectedView;
                            }

                            // alright, we ran out; time to generate a new view
                            if (resultingView == null)
                            {
                                resultingView = GenerateListViewItem(_data[index]);
                            }

                            // Dictionary.Add throws on a duplicate key, so the items must be
                            // distinct under Equals and GetHashCode.
                            _modelViewMap.Add(_data[index], resultingView);
                            this.AddView(resultingView);
                        }
                    }
                    else
                    {
                        _emptyText.IsVisible = true;
                    }

                    // oldSelectedIndex stays 0 when the old item is absent, so a non-empty list
                    // then selects its first item. For an empty list Select fails and nothing is
                    // selected.
                    Select(oldSelectedIndex);
                }
                else
                {
                    // we had a null list of data; show empty message please
                    _emptyText.IsVisible = true;
                    this.SelectedIndex = null;
                    this.SelectedItem = null;
                }

                // Pick IDs for the new views use the current ScrollOffset, which this setter
                // changes only through Select.
                UpdatePickIDs();
            }
        }

        public ListView()
	        : base()
        {
            _modelViewMap = new Dictionary<object, ListViewItem>();

            _backgroundSprite = new RectangleSprite();
            _backgroundSprite.Color = Color.Transparent;
            this.AddSprite(_backgroundSprite);

            _emptyText = new TextSprite();
            _emptyText.LineHeight = 42;
            _emptyText.Color = Color.FromNonPremultiplied(255, 180, 51, 255);
            _emptyText.DropShadowColor = Color.Black;
            _emptyText.DropShadowOffset = new Vector2(3, 3);
            _emptyText.FontName = "Fonts/BankGothicMedium";
            _emptyText.Text = "Searching for games to join ...";

            SelectedIndex = null;
            SelectedItem = null;
            ScrollOffset = 0;
            // Sizing before the text is added centres the default message in a 500 by 500 area.
            SetSize(new Vector2(500, 500));
            this.AddSprite(_emptyText);
        }

        public void SetSize(Vector2 Size)
        {
            _size = Size;
            _backgroundSprite.SetSize(_size);
            _emptyText.CenterInBounds(new Rectangle(0, 0, (int)_size.X, (int)_size.Y));
        }

        public void UpdatePickIDs()
        {
            for (int index = 0; index < Views.Count; index++)
            {
                var view = Views[index];
                // Rows above the window get negative positions, so their pick IDs and ItemIndex
                // are negative. UpdateLayout repeats this on every layout.
                var adjustedIndex = index - ScrollOffset;

                // set PickID based on offset for smoothe transition
                var lvview = view as ListViewItem;
                if (lvview != null)
                {
                    lvview.PickID = ControlEncoder.EncodePick(this.ControlID, adjustedIndex);

                    // we need to know which item we're over regardless of ScrollOffset
                    lvview.ItemIndex = adjustedIndex;
                }
            }
        }

        public void ClearHover()
        {
            foreach (var lvi in _modelViewMap.Values)
            {
                lvi.IsHovered = false;
            }

            HoveredIndex = null;
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();
            
            // determine how many visible items we can support
            int maxHeight = 0;
            // Row spacing is the height of the tallest child, so all rows are evenly spaced.
            for (int index = 0; index < Views.Count; index++)
            {
                var view = Views[index];
                if (view.Height > maxHeight)
                {
                    maxHeight = (int)view.Height;
                }
            }
            // Example: a 500-pixel area with 60-pixel rows fits floor(8.33) = 8 rows.
            _viewableItemsCount = Math.Max(0, (int)Math.Floor(_size.Y / maxHeight));

            // update DOM elements
            for (int index = 0; index < Views.Count; index++)
            {
                var view = Views[index];
                var adjustedIndex = index - ScrollOffset;
                // A row's y is its window position times the row height. For example, index 1 with
                // offset 3 sits at -2 × maxHeight. Only window positions 0 to visible rows minus 1
                // stay visible.
                view.Position = new Vector2(0, maxHeight * adjustedIndex);

                // set PickID based on offset for smoothe transition
                var lvview = view as ListViewItem;
                if (lvview != null)
                {
                    lvview.PickID = ControlEncoder.EncodePick(this.ControlID, adjustedIndex);

                    // we need to know which item we're over regardless of ScrollOffset
                    lvview.ItemIndex = adjustedIndex;
                    lvview.SetWidth((int)_size.X);
                }

                // hide elements we can't see 
                lvview.IsVisible = (adjustedIndex > -1 && adjustedIndex < _viewableItemsCount);
            }
        }

        #region IMouseProcessor Members

        public bool MouseDown(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            var result = false;

            // MouseButton is treated as a flag set, so any press that includes the left button
            // selects the row under the pointer.
            if ((button & MouseButton.Left) == MouseButton.Left)
            {
                result = Select(this.VisibleIndexToIndex(SubComponentID), lgi);
            }

            return result;
        }

        public bool MouseMove(LogicalGamerIndex lgi, int SubComponentID)
        {
            // The row under the pointer is hovered; a move over an invalid row clears all hover
            // flags.
            return Hover(this.VisibleIndexToIndex(SubComponentID), lgi); ;
        }

        public bool MouseUp(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            // Button releases are never handled.
            return (false);
        }

        #endregion
    }
}
