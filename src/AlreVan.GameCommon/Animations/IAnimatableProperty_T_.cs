/*
 * Hides the object-typed values with T-typed ones, and only AnimationValue gains a setter.
 */
namespace AlreVan.GameCommon.Animations
{
    public interface IAnimatableProperty<T> : IAnimatableProperty
    {
        new T AnimationValue { get; set; }
        new T BaseValue { get; }
        new T Value { get; }
    }
}
