using System;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// How a packet is sent. Steam's reliable P2P sends arrive complete and in order.
    /// </summary>
    [Flags]
    public enum SendDataOptions
    {
        Reliable = 1,
        InOrder = 2,
        /// <summary>
        /// Both flags together, value 3.
        /// </summary>
        ReliableInOrder = Reliable | InOrder
    }
}
