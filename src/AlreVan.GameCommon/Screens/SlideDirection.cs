/*
 * Defines four slide directions: left, right, up and down.
 */
namespace AlreVan.GameCommon.Screens
{
    public enum SlideDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
