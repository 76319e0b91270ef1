namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    public interface IGuideUI
    {
    }
}
