namespace AlreVan.GameCommon.Screens
{
    public class LegendView : View
    {
        // SKELETON: placeholder members, to be replaced by the real implementation
        protected virtual void UpdateLegendItems(int WidestEntry, int TallestEntry) { }
    }
}
