/*
 * Declares six hex directions and a read-only X/Y coordinate contract over any struct value type.
 */
namespace AlreVan.BoardGames.BoardGameCommon
{
    public enum HexDirection
    {
        AboveCenter,
        AboveRight,
        BelowRight,
        BelowCenter,
        BelowLeft,
        AboveLeft
    }

    public interface IBoardCoord2D<TValueType> where TValueType : struct
    {
        TValueType X { get; }
        TValueType Y { get; }
    }
}
