using AlreVan.GameCommon.Menus;

namespace AlreVan.BoardGames.Hive
{
    public class HiveTextMenuView : TextMenuView
    {
    }
}
