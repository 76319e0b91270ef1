/*
 * Cubic ease-in curve: t maps to t³, so 0.5 gives 0.125.
 */
namespace AlreVan.GameCommon.Animations
{
    public class CubicEase : EasingFunction
    {
        protected override float EaseIn(float Time)
        {
            return Time * Time * Time;
        }
    }
}
