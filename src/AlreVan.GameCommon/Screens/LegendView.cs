using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace AlreVan.GameCommon.Screens
{
    /// <summary>
    /// A legend: a row of entries, each showing the button or key that triggers an
    /// action and the name of the action. The row sits in the bottom right corner of
    /// <see cref="LegendBoundary"/>. Each entry is a <see cref="LegendItemView"/>, a control
    /// with hotkeys that the screen dispatches.
    /// </summary>
    public class LegendView : View
    {
        #region Fields

        /// <summary>Horizontal space between two entries.</summary>
        private const int ENTRY_SPACING = 10;

        /// <summary>
        /// Holds the entries in the order they were added; each item is also a child view, and
        /// adding and removing keep both lists in step.
        /// </summary>
        private List<LegendItemView> items = new List<LegendItemView>();
        /// <summary>
        /// Null means the title safe area, read anew on every get.
        /// </summary>
        private Rectangle? legendBoundary;
        /// <summary>The height of the button icons.</summary>
        private int buttonHeight;
        /// <summary>The line height of the entry texts.</summary>
        private int lineHeight;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the font of the entry texts.
        /// </summary>
        public string LegendFontName { get; set; }

        /// <summary>Text color of the entries that can be clicked (drawn on a background).</summary>
        public Color PickableFontColor { get; set; }
        /// <summary>Drop shadow color of the entries that can be clicked.</summary>
        public Color PickableDropShadowColor { get; set; }
        /// <summary>Text color of the entries that can not be clicked (drawn without background).</summary>
        public Color NonPickableFontColor { get; set; }
        /// <summary>Drop shadow color of the entries that can not be clicked.</summary>
        public Color NonPickableDropShadowColor { get; set; }

        /// <summary>
        /// Gets or sets the area the legend is laid out in, in the coordinates of its parent.
        /// Unless set, this is the title safe area of the screen.
        /// </summary>
        public Rectangle LegendBoundary
        {
            get { return legendBoundary.HasValue ? legendBoundary.Value : MotiveUtil.GetTitleSafeArea_WithWindowsScaling(); }
            set { legendBoundary = value; }
        }

        #endregion

        #region Constructor

        public LegendView(bool useSmallButtons)
        {
            buttonHeight = useSmallButtons ? 32 : 48;
            lineHeight = useSmallButtons ? 30 : 40;
            LegendFontName = "Fonts/BankGothicMedium";

            PickableFontColor = Color.Black;
            PickableDropShadowColor = Color.Transparent;
            NonPickableFontColor = Color.White;
            NonPickableDropShadowColor = Color.Black;
        }

        #endregion

        #region Entries

        /// <summary>
        /// Adds an entry at the end of the legend.
        /// </summary>
        public void AddLegendEntry(LegendEntry Entry)
        {
            // Adds even an entry that is already shown; AddLegendEntryIfNew checks first.
            LegendItemView item = new LegendItemView(Entry);
            items.Add(item);
            AddView(item);
        }

        /// <summary>
        /// Adds an entry unless the legend already shows an entry with the same text, button and key.
        /// </summary>
        public void AddLegendEntryIfNew(LegendEntry Entry)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (IsSameEntry(items[i].Entry, Entry))
                {
                    return;
                }
            }
            AddLegendEntry(Entry);
        }

        /// <summary>
        /// Gets if the given entry is in the legend.
        /// </summary>
        public bool DoesEntryExist(LegendEntry Entry)
        {
            return IndexOfEntry(Entry) >= 0;
        }

        /// <summary>
        /// Removes the given entry from the legend.
        /// </summary>
        public void RemoveLegendEntry(LegendEntry Entry)
        {
            int index = IndexOfEntry(Entry);
            if (index >= 0)
            {
                // Removes the first match only, from the child views and from items alike.
                RemoveView(items[index]);
                items.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes all entries from the legend.
        /// </summary>
        public void ClearEntries()
        {
            for (int i = 0; i < items.Count; i++)
            {
                RemoveView(items[i]);
            }
            items.Clear();
        }

        private int IndexOfEntry(LegendEntry Entry)
        {
            for (int i = 0; i < items.Count; i++)
            {
                // Matches with ==, not by text, button and key as AddLegendEntryIfNew does.
                if (items[i].Entry == Entry)
                {
                    return i;
                }
            }
            return -1;
        }

        private static bool IsSameEntry(LegendEntry A, LegendEntry B)
        {
            // Types must match exactly, so an entry of a subclass never matches one of its base
            // class.
            if (A.GetType() != B.GetType() || A.Text != B.Text)
            {
                return false;
            }

            LegendButtonEntry buttonA = A as LegendButtonEntry;
            LegendButtonEntry buttonB = B as LegendButtonEntry;
            if (buttonA != null)
            {
                // buttonB can't be null here: both entries are of the same type.
                return buttonA.ControllerButton == buttonB.ControllerButton && buttonA.KeyboardKey == buttonB.KeyboardKey;
            }
            // Entries that aren't button entries compare by their texture.
            return A.Texture == B.Texture;
        }

        #endregion

        #region Update

        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            // Style the entries before they lay themselves out.
            for (int i = 0; i < items.Count; i++)
            {
                LegendItemView item = items[i];
                // Comes before the colors, which depend on whether the item has a PickID.
                item.UpdatePickIDs();

                item.FontName = LegendFontName;
                item.LineHeight = lineHeight;
                item.ButtonHeight = buttonHeight;
                item.FontColor = item.PickID.HasValue ? PickableFontColor : NonPickableFontColor;
                item.DropShadowColor = item.PickID.HasValue ? PickableDropShadowColor : NonPickableDropShadowColor;
                item.DropShadowOffset = new Vector2(2, 2);
            }
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();

            int widestEntry = 0;
            int tallestEntry = 0;
            for (int i = 0; i < items.Count; i++)
            {
                // Sizes are rounded up so no entry gets less room than it needs: a width of 40.2
                // counts as 41. Hidden entries count here too.
                widestEntry = Math.Max(widestEntry, (int)Math.Ceiling(items[i].Width));
                tallestEntry = Math.Max(tallestEntry, (int)Math.Ceiling(items[i].Height));
            }

            UpdateLegendItems(widestEntry, tallestEntry);
        }

        /// <summary>
        /// Positions the entries. The entries are placed left to right, in the order they
        /// were added, with the row aligned to the bottom right corner of <see cref="LegendBoundary"/>,
        /// and each entry centered vertically in the row.
        /// </summary>
        /// <param name="WidestEntry">The width of the widest entry.</param>
        /// <param name="TallestEntry">The height of the tallest entry.</param>
        protected virtual void UpdateLegendItems(int WidestEntry, int TallestEntry)
        {
            int rowWidth = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Entry.IsVisible)
                {
                    // Spacing goes only between visible entries: widths 41 and 60 give 41 + 10 +
                    // 60 = 111.
                    rowWidth += (rowWidth > 0 ? ENTRY_SPACING : 0) + (int)Math.Ceiling(items[i].Width);
                }
            }

            Rectangle boundary = LegendBoundary;
            // A row wider than the boundary starts left of boundary.Left.
            int x = boundary.Right - rowWidth;
            int y = boundary.Bottom - TallestEntry;

            for (int i = 0; i < items.Count; i++)
            {
                LegendItemView item = items[i];
                if (item.Entry.IsVisible)
                {
                    // Centers in the row: with the tallest entry 48 high, a 30-high entry drops by
                    // 9.
                    item.Position = new Vector2(x, y + (int)((TallestEntry - item.Height) / 2));
                    // Advances by the same rounded widths as rowWidth, so the last entry ends at
                    // boundary.Right: a 111-wide row with Right at 1000 starts at 889, the second
                    // entry at 940.
                    x += (int)Math.Ceiling(item.Width) + ENTRY_SPACING;
                }
            }
        }

        #endregion
    }
}
