namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    ///  Used to define Objects that can be Animated.
    /// </summary>
    public interface IAnimatableObject
    {
        #region Methods
        /// <summary>
        /// This is generic so that callers get AnimationValue, BaseValue and Value typed as T
        /// through IAnimatableProperty&lt;T&gt;, rather than as object.
        /// </summary>
        IAnimatableProperty<T> GetAnimatableProperty<T> (string Name);
        #endregion
    }
}
