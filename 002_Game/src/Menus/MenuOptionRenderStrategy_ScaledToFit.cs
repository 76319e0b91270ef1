namespace AlreVan.GameCommon.Menus
{
    public class MenuOptionRenderStrategy_ScaledToFit
    {
    }
}
