/*
 * Defines two projection kinds: orthographic and perspective.
 */
namespace AlreVan.GameCommon
{
    public enum ProjectionMode
    {
        Orthographic,
        Perspective
    }
}
