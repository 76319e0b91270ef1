namespace AlreVan.GameCommon
{
    /// <summary>
    ///  This exists because launching the game causes this to load and the game goes into hyperspace.
    /// </summary>
    public interface ILoadDuringLoadingScreen
    {
        #region Methods
        /// <summary>
        ///  Performs all the content loading that would normally happen in LoadContent.  Used by ILoadDuringLoadingScreen
        /// </summary>
        void LoadContent_DuringLoadingScreen();
        #endregion
    }
}
