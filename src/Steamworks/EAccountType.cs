namespace Steamworks
{
    /// <summary>
    /// Steam account types (values as in Steamworks' steamclientpublic.h).
    /// </summary>
    public enum EAccountType
    {
        /// <summary>
        /// Only this type gets the desktop instance in CSteamID's constructor.
        /// </summary>
        k_EAccountTypeIndividual = 1
    }
}
