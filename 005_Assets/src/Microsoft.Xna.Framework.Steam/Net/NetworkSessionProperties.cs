namespace Microsoft.Xna.Framework.Steam.Net
{
    public class NetworkSessionProperties
    {
    }
}
