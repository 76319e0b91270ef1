/*
 * Lays out legend entries as a single vertical column anchored at a screen corner. The anchor
 * point is CornerPercentLocation scaled by the target screen size. CornerIsAt decides whether the
 * column grows down and right from that point (TopLeft, also the fallback for any other direction)
 * or up and left (BottomRight). Each item gets a slot TallestEntry high, is centered vertically in
 * that slot and forced to WidestEntry width, and gets a pick ID only when its entry is clickable.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace AlreVan.GameCommon.Screens
{
    public class LegendView_Vertical : LegendView
    {
        public int VerticalPaddingBetweenEntries { get; set; }
        public Vector2 CornerPercentLocation { get; set; }
        public Direction CornerIsAt { get; set; }


        public LegendView_Vertical(bool useSmallButtons = true)
            : base(useSmallButtons)
        {
            VerticalPaddingBetweenEntries = 10;
            CornerPercentLocation = new Vector2(0, 0);
            CornerIsAt = Direction.TopLeft;
        }


        protected override void UpdateLegendItems(int WidestEntry, int TallestEntry)
        {
            Vector2 CornerLocation = Vector2.Zero;
            // Example: a percent X of 0.9 on a 1280-wide target puts the corner at x = 1152.
            CornerLocation.X = CornerPercentLocation.X * GameBase.TargetScreenSize.Width;
            CornerLocation.Y = CornerPercentLocation.Y * GameBase.TargetScreenSize.Height;

            // find out how tall the contained items reall are
            float totalHeight = 0;
            for (int i = 0; i < Views.Count; i++)
            {
                IView view = Views[i];
                // Sums the real heights of every view, item or not, to size the column used for
                // BottomRight anchoring.
                totalHeight += view.Height;
            }

            // figure out where the view will extends too
            Rectangle viewEndsAt = new Rectangle(0,0, WidestEntry, (int)totalHeight);
            switch (CornerIsAt)
            {
                case Direction.BottomRight:
                    // The column ends at the corner: a corner at (1152, 700) with width 200 and
                    // height 150 puts its top-left at (952, 550).
                    viewEndsAt.X = (int)(CornerLocation.X - viewEndsAt.Width);
                    viewEndsAt.Y = (int)(CornerLocation.Y - viewEndsAt.Height);
                    break;

                case Direction.TopLeft:
                default:
                    viewEndsAt.X = (int)CornerLocation.X;
                    viewEndsAt.Y = (int)CornerLocation.Y;
                    break;
            }

            // components start at those view values
            int xPos = viewEndsAt.X;
            int yPos = viewEndsAt.Y;

            for (int i = 0; i < Views.Count; i++)
            {
                LegendItemView itemView = Views[i] as LegendItemView;
                if (itemView != null)
                {
                    int x = 0;
                    int y = 0;

                    // make the items centered vertically in their space
                    x = 0;
                    // Example: TallestEntry 40 and item height 30 give y = 5, centering the item
                    // in its 40-pixel slot; the result is truncated to an int.
                    y = (int)((TallestEntry - itemView.Height) / 2);

                    itemView.Position = new Vector2(xPos+x, yPos+y);
                    itemView.ForceWidth(WidestEntry);

                    // Each slot advances by TallestEntry, so items are evenly spaced regardless of
                    // their own heights.
                    yPos += TallestEntry;


                    if (itemView != null)
                    {
                        // Non-clickable entries have PickID reset to null, clearing any earlier
                        // value; clickable ones get one encoded from their ControlID.
                        if (itemView.Entry.IsClickable)
                            itemView.PickID = ControlEncoder.EncodePick(itemView.ControlID);
                        else
                            itemView.PickID = null;
                    }
                }
            }
        }
    }
}
