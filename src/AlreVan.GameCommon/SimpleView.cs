namespace AlreVan.GameCommon
{
    /// <summary>
    /// A plain view that holds sprites and child views added from outside,
    /// and positions them relative to itself.
    /// </summary>
    public class SimpleView : View
    {
        public SimpleView()
        {
        }

        /// <summary>
        /// Adds a sprite to this view.
        /// </summary>
        public void AddVisual(ISprite Sprite)
        {
            AddSprite(Sprite);
        }

        /// <summary>
        /// Adds a child view to this view.
        /// </summary>
        public new void AddView(IView View)
        {
            // Declared with new, so a call through a View-typed reference binds to View.AddView,
            // not to this method.
            base.AddView(View);
        }
    }
}
