namespace Steamworks
{
    /// <summary>
    /// Response to entering a lobby (values as in Steamworks' steamclientpublic.h).
    /// </summary>
    public enum EChatRoomEnterResponse
    {
        /// <summary>
        /// LobbyEnteredEventArgs holds this as a raw uint, so compare against
        /// (uint)k_EChatRoomEnterResponseSuccess.
        /// </summary>
        k_EChatRoomEnterResponseSuccess = 1
    }
}
