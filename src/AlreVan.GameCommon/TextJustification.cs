/*
 * Defines horizontal text alignment: left, center or right.
 */
namespace AlreVan.GameCommon
{
    public enum TextJustification
    {
        Left,
        Center,
        Right
    }
}
