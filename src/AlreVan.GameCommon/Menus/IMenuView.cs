using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
    /// <summary>
    /// Represents a view whose primary purpose is to control the menu system.
    /// A menu view contains a set of options; one of them may be selected.
    /// 
    /// The selection of a control is managed by an ILayout.
    /// </summary>
    public interface IMenuView : IItemsControl
    {
        bool DrawBorder { get; set; }
        int BorderThickness { get; set; }
        Color BorderColor { get; set; }

        /// <summary>
        /// Takes a Rectangle, the same type as the optionViewingArea that IMenuOptionRenderStrategy
        /// receives.
        /// </summary>
        void SetOptionViewingArea(Rectangle boundingRectangle);        
    }
}
