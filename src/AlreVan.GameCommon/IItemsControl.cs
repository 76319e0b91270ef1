namespace AlreVan.GameCommon
{
    /// <summary>
    /// Provides expanded capabilities to control implementations which contain multiple items
    /// that are navigated around such as menus or lists.
    /// </summary>
    public interface IItemsControl : IControl, IView
    {
        /// <summary>
        /// Visible indices can differ from item indices, so map through this before indexing the
        /// items.
        /// </summary>
        int VisibleIndexToIndex(int VisibleIndex);
        void ClearHover();
        int? HoveredIndex { get; }

        int ItemCount { get; }
        void HoverFirst();
        void HoverLast();
    }
}
