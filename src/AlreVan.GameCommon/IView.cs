using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    // These delegate assignments need to be in addition to the delegates that are assigned in the actual
    // ILayout.  Otherwise, the presence of non- screens or parent views that do not implement IView
    // (such as the menutab) do not have visibility the to the layout knowing to recalculate its bounding
    // area because a child view was added to it.
    public delegate void ViewChanged(IView View);
    // a better (but 1 delegate per property in the interface) alternative: http://msdn.microsoft.com/en-us/library/09xkte3y(v=VS.90).aspx

    public interface IView
    {
        // These delegate assignments need to be in addition to the delegates that are assigned in the actual
        // ILayout.  Otherwise, the presence of non- screens or parent views that do not implement IView
        // (such as the menutab) do not have visibility the to the layout knowing to recalculate its bounding
        // area because a child view was added to it.
        event ViewChanged ViewAdded;
        /// <summary>
        /// Counterpart of ViewAdded. Both use ViewChanged, which carries the affected view.
        /// </summary>
        event ViewChanged ViewRemoved;

        /// <summary>
        /// These CANNOT be modified by any class aside from the implementation of IView!
        /// </summary>
        IReadOnlyList<Visual3D> Visuals { get; }
        /// <summary>
        /// Read-only for the same reason as Visuals above.
        /// </summary>
        IReadOnlyList<ISprite> Sprites { get; }
        /// <summary>
        /// Child views. Additions and removals are reported through ViewAdded and ViewRemoved.
        /// </summary>
        IReadOnlyList<IView> Views { get; }

        #region Flush Methods
        void Update(GameTime gameTime);
        #endregion

        #region Visiblility
        bool IsVisible { get; set; }

        /// <summary>
        /// Used to implement a z-ordering of the views.  The higher ZIndex value
        /// should be rendered after the views with a lesser ZIndex.
        /// </summary>
        /// <remarks>
        /// The ISprite interface also exposes a ZIndex which do not need to match with
        /// the ZIndex specified here
        /// </remarks>
        int ZIndex { get; set; }
        #endregion

        #region Size and Position
        /// <summary>
        /// The width of this view in virtual field units, not including Padding, 
        /// Border, or Margin.
        /// </summary>
        float Width { get; }
        
        /// <summary>
        /// The height of this view in virtual field units, not including Padding, 
        /// Border, or Margin.
        /// </summary>
        float Height { get; }

        Vector2 Size { get; }
        /// <summary>
        /// ScreenPosition is read-only, while Position below can be set and is relative to Parent.
        /// </summary>
        Vector2 ScreenPosition { get; }
        /// <summary>
        /// Describes this view's position relative to its containing parent view.
        /// </summary>
        Vector2 Position { get; set; }
        #endregion

        #region Tree-Relevant Methods
        /// <summary>
        /// Committees typically involved in the decision to set this property
        /// are like LayouBase.DoLayout(), or the parent view that this is being
        /// added to.
        /// </summary>
        bool ShouldDraw { get; }

        /// <summary>
        /// Settable, so a view can be moved under a different parent.
        /// </summary>
        IView Parent { get; set; }
        #endregion

        #region Locking Layout
        /// <summary>
        /// LockLayout and UnlockLayout are a pair of calls on the same view.
        /// </summary>
        void LockLayout();
        void UnlockLayout();
        #endregion
    }
}
