/*
 * Lists the kinds of network session; PlayerMatch is its only member.
 */
namespace Microsoft.Xna.Framework.Steam.Net
{
    public enum NetworkSessionType
    {
        PlayerMatch
    }
}
