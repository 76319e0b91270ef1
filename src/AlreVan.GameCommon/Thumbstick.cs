/*
 * Identifies the left or right thumbstick.
 */
namespace AlreVan.GameCommon
{
    public enum Thumbstick
    {
        Left,
        Right
    }
}
