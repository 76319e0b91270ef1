/*
 * Lists the input actions a controller can report: hard drop and rotate.
 */
namespace AlreVan.GameCommon
{
    public enum ControllerAction
    {
        HardDrop,
        Rotate
    }
}
