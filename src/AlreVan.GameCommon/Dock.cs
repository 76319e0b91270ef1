namespace AlreVan.GameCommon
{
    /// <summary>
    /// Relative pixel-border placement options. 
    /// Useful when you want to style up a HUD or any number of relative-n-dynamic screen elements.
    /// </summary>
    public enum Dock
    {
        None,
        TopLeft,
        TopCenter,
        TopRight,

        /// <summary>
        /// The edge positions run clockwise from TopLeft.
        /// </summary>
        CenterRight,
        BottomRight,
        BottomCenter,
        BottomLeft,
        CenterLeft,

        Center,

        /// <summary>
        /// These are aliases: NoDocking equals None and Top equals TopCenter, so they can't be told
        /// apart at run time.
        /// </summary>
        NoDocking = None,
        Top = TopCenter
    }
}
