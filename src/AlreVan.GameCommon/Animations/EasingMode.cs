/*
 * Lists three easing modes: ease in, ease out, and both.
 */
namespace AlreVan.GameCommon.Animations
{
    public enum EasingMode
    {
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
