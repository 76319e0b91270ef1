namespace AlreVan.GameCommon.Menus
{
    public class TextMenuView : MenuView
    {
    }
}
