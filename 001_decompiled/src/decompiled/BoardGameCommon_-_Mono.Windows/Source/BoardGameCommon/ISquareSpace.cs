namespace AlreVan.BoardGames.BoardGameCommon
{
    public interface ISquareSpace
    {
    }
}
