/*
 * Lists the three fill choices held by IAnimation.FillBehavior.
 */
namespace AlreVan.GameCommon.Animations
{
    public enum FillBehavior
    {
        Hold,
        Apply,
        Stop
    }
}
