namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface IBoardCoordF
    {
    }
}
