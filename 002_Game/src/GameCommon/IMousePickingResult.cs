namespace AlreVan.GameCommon
{
    public interface IMousePickingResult
    {
    }
}
