using System;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// Thrown when a network session operation can't be done over Steam.
    /// </summary>
    public class NetworkException : Exception
    {
        public NetworkException(string message)
            : base(message)
        {
        }
    }
}
