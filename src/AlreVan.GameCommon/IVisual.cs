namespace AlreVan.GameCommon
{
    /// <summary>
    /// Everything on screen is a Visual of some type, per our nomenclature.
    /// </summary>
    /// <remarks>
    /// These fine points are not followed throughout the existing implementation, but
    /// future work will change that.
    /// - Controls are not Visuals, but they /are/ Views which means they are a subclass of 
    ///   both View and Control.
    ///   
    /// Misc things on the screen that are visual are Visuals. This is an 
    /// unfortunate segregated interface, but nothing formally calls it. 
    /// 
    /// I have not already included it because many of the classes that should be Visual
    /// do not implement it (such as a Sprite, because it's a very old class, and would not
    /// be easy to retrofit) and this would end up with lots of an extra implementation
    /// for each of the analogous properties in IView.
    /// 
    /// V2 Is to cast things to IVisual rather than IView when calling methods on the PShips
    /// navigation stick.
    /// </remarks>
    public interface IVisual
    {
        /// <summary>
        /// These members match IView's in name and signature, so an IView implementation can also
        /// satisfy IVisual without extra code.
        /// </summary>
        bool ShouldDraw { get; }

        #region Visiblility
        bool IsVisible { get; set; }
        #endregion

        #region Tree-Relevant Methods
        /// <summary>
        /// Parent is typed as IView, not IVisual.
        /// </summary>
        IView Parent { get; set; }
        #endregion
    }
}
