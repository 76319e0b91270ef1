using System;

namespace Microsoft.Xna.Framework.Steam.GamerServices
{
    /// <summary>
    /// Thrown when a gamer may not do what was asked (e.g. play online without being signed in to Steam).
    /// </summary>
    public class GamerPrivilegeException : Exception
    {
        /// <summary>
        /// Thrown by NetworkSession.Create when Steam hasn't been initialized.
        /// </summary>
        public GamerPrivilegeException(string message)
            : base(message)
        {
        }
    }
}
