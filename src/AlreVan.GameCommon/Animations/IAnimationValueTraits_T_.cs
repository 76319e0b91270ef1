namespace AlreVan.GameCommon.Animations
{
    /// <summary>
    /// Classes that implement IAnimationValueTraits explain to our animation system how to interpolate one
    /// value to another.
    /// 
    /// All methods in this class should treat T as an immutable value; that is, none of these
    /// methods should actually modify the values referenced by the parameters in any way.
    /// </summary>
    public interface IAnimationValueTraits<T>
    {
        /// <summary>
        /// Adds two values together.
        /// </summary>
        T Add(T A, T B);

        /// <summary>
        /// Offsets A by a scalar amount. What one unit means is decided by the implementation for
        /// T.
        /// </summary>
        T Add(T A, float Units);

        /// <summary>
        /// Subtracts the value B from the value A.
        /// </summary>
        T Subtract(T A, T B);

        /// <summary>
        /// Returns A scaled by Factor.
        /// </summary>
        T Scale(T A, float Factor);

        /// <summary>
        /// Collapses the difference between two values into a single float.
        /// </summary>
        float DistanceBetween(T A, T B);

        /// <summary>
        /// Interpolates two values A and B according to an amount Percent.
        /// </summary>
        T Interpolate(T A, T B, float Percent);

        /// <summary>
        /// Writes Value into Property. Like the other methods, it must not modify Value itself.
        /// </summary>
        void Set(T Value, IAnimatableProperty<T> Property);

        /// <summary>
        /// Lets the animation system compare values of T without depending on T's own Equals.
        /// </summary>
        bool AreEqual(T A, T B);
    }
}
