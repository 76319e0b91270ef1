/*
 * Lists three loop types: forward, backward and bounce.
 */
namespace AlreVan.GameCommon.Animations
{
    public enum LoopType
    {
        Forward,
        Backward,
        Bounce
    }
}
