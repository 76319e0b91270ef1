namespace AlreVan.GameCommon.Screens
{
    public class UnlockScreen_AllExtrasView : View
    {
    }
}
