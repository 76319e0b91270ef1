using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// The sessions a search found. Disposing it lets go of them.
    /// </summary>
    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        /// <summary>
        /// Wraps the caller's list; Dispose clears that same list.
        /// </summary>
        public AvailableNetworkSessionCollection(List<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }

        public void Dispose()
        {
            // Items is the wrapped list, so after Dispose this collection's Count is 0.
            Items.Clear();
        }
    }
}
