/*
 * Defines the outcome of a navigation step: no-op, advanced, or exited at the bottom or top.
 */
namespace AlreVan.GameCommon
{
    public enum NavigationResult
    {
        Noop,
        Advanced,
        ExitedBottom,
        ExitedTop
    }
}
