namespace AlreVan.BoardGames.BoardGameCommon
{
    /// <summary>
    /// A board space with eight neighbours (SquareSpace&lt;T&gt;); boards use it to choose square cursor movement.
    /// </summary>
    public interface ISquareSpace
    {
    }
}
