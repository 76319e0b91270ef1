namespace AlreVan.GameCommon
{
    /// <summary>
    /// A coordinate of a space on a board (e.g. BoardCoord2D). Coordinates are compared by value.
    /// </summary>
    public interface IBoardCoord
    {
    }
}
