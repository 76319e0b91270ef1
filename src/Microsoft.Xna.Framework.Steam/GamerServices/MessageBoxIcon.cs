/*
 * The icon choices for a message box: none, an error or a warning.
 */
namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning
    }
}
