/*
 * Defines two diagonal directions: top-left and bottom-right.
 */
namespace AlreVan.GameCommon.Screens
{
    public enum Direction
    {
        TopLeft,
        BottomRight
    }
}
