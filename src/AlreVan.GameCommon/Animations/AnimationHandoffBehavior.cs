/*
 * Lists the four handoff behaviors an IAnimation can hold in its HandoffBehavior property.
 */
namespace AlreVan.GameCommon.Animations
{
    public enum AnimationHandoffBehavior
    {
        Combine,
        Replace,
        SnapshotAndReplace,
        Append,
    }
}
