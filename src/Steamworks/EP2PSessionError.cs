namespace Steamworks
{
    /// <summary>
    /// Why a P2P session failed (values as in Steamworks' isteamnetworking.h).
    /// </summary>
    public enum EP2PSessionError : byte
    {
        /// <summary>
        /// Byte-sized to match the native callback's byte argument, which is cast here without
        /// range checks.
        /// </summary>
        k_EP2PSessionErrorNone = 0,
        k_EP2PSessionErrorNotRunningApp = 1,
        k_EP2PSessionErrorNoRightsToApp = 2,
        k_EP2PSessionErrorDestinationNotLoggedIn = 3,
        k_EP2PSessionErrorTimeout = 4
    }
}
