/*
 * Defines two slide types; SlideOver is an alias with the same value as Cover.
 */
namespace AlreVan.GameCommon.Screens
{
    public enum SlideType
    {
        Push,
        Cover,
        SlideOver = Cover
    }
}
