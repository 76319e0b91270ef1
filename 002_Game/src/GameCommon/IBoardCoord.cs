namespace AlreVan.GameCommon
{
    public interface IBoardCoord
    {
    }
}
