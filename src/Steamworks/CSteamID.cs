namespace Steamworks
{
    /// <summary>
    /// A full 64-bit Steam ID, laid out as Steamworks lays it out:
    /// bits 0-31 account id, 32-51 instance, 52-55 account type, 56-63 universe.
    /// </summary>
    public struct CSteamID
    {
        private const ulong ACCOUNT_ID_MASK = 0xFFFFFFFFUL;
        private const int INSTANCE_SHIFT = 32;
        private const int ACCOUNT_TYPE_SHIFT = 52;
        private const int UNIVERSE_SHIFT = 56;

        public readonly ulong allBits;

        public CSteamID(ulong steamId)
        {
            allBits = steamId;
        }

        public CSteamID(uint accountId, EAccountType accountType, EUniverse universe)
        {
            // Steamworks gives individual accounts the desktop instance, every other kind instance 0
            uint instance = (accountType == EAccountType.k_EAccountTypeIndividual)
                ? (uint)ESteamInstance.k_unSteamUserDesktopInstance
                : 0u;

            // Each value must fit its field (account type 4 bits, universe 8 bits), since nothing
            // masks it before shifting.
            allBits = accountId
                | ((ulong)instance << INSTANCE_SHIFT)
                | ((ulong)accountType << ACCOUNT_TYPE_SHIFT)
                | ((ulong)universe << UNIVERSE_SHIFT);
        }

        /// <summary>
        /// The 32-bit account id (the low 32 bits).
        /// </summary>
        public uint unAccountID
        {
            // Drops instance, type and universe; allBits 0x0110000100000005 gives 5.
            get { return (uint)(allBits & ACCOUNT_ID_MASK); }
        }

        /// <summary>
        /// Equal only when all 64 bits match, so the same account id in another universe is a
        /// different ID.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CSteamID && ((CSteamID)obj).allBits == allBits;
        }

        public override int GetHashCode()
        {
            return allBits.GetHashCode();
        }

        public override string ToString()
        {
            // Decimal form of all 64 bits, not of the account id.
            return allBits.ToString();
        }
    }
}
