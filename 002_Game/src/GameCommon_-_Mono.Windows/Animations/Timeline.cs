namespace AlreVan.GameCommon.Animations
{
    public class Timeline
    {
    }
}
