/*
 * Declares an avatar description type with no members, so its instances carry no data.
 */
namespace AlreVan.GameCommon
{
    public class WindowsAvatarDescription
    {
    }
}
