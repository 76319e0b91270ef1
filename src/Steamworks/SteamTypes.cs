#region

using System.Collections.Generic;

#endregion

namespace Steamworks
{
    public enum ELobbyType
    {
        k_ELobbyTypePrivate = 0,
        k_ELobbyTypeFriendsOnly = 1,
        k_ELobbyTypePublic = 2,
        k_ELobbyTypeInvisible = 3
    }

    public enum ELobbyDistanceFilter
    {
        k_ELobbyDistanceFilterClose = 0,
        k_ELobbyDistanceFilterDefault = 1,
        k_ELobbyDistanceFilterFar = 2,
        k_ELobbyDistanceFilterWorldwide = 3
    }

    public enum EChatMemberStateChange
    {
        /// <summary>
        /// Each value is a single bit, so changes can be combined, e.g. Left | Disconnected =
        /// 0x0006. Without a Flags attribute, such a combination prints as its number.
        /// </summary>
        k_EChatMemberStateChangeEntered = 0x0001,
        k_EChatMemberStateChangeLeft = 0x0002,
        k_EChatMemberStateChangeDisconnected = 0x0004,
        k_EChatMemberStateChangeKicked = 0x0008,
        k_EChatMemberStateChangeBanned = 0x0010
    }

    public enum EP2PSend
    {
        // Basic UDP send. Packets can't be bigger than 1200 bytes (your typical MTU size). Can be lost, or arrive out of order (rare).
        // The sending API does have some knowledge of the path MTU size, and will refuse to send messages larger than 1200 bytes.
        k_EP2PSendUnreliable = 0,

        // As above, but if the underlying p2p connection isn't yet established the packet will just be thrown away. Using this on the first
        // packet sent to a remote host almost guarantees the packet will be dropped.
        // This is only really useful for kinds of data that should never buffer up, i.e. voice payload packets
        k_EP2PSendUnreliableNoDelay = 1,

        // Reliable message send. Can send up to 1MB of data in a single message.
        // Does fragmentation/re-assembly of messages under the hood, as well as a sliding window for efficient sends of large chunks of data.
        k_EP2PSendReliable = 2,

        // As above, but applies the Nagle algorithm to the send - sends will accumulate in the buffer up to 1200 bytes before being sent.
        // This will, in the average case, reduce total number of packets sent, increase bandwidth utilization and average latency - but
        // also increase average latency for individual small messages that would have otherwise been sent right away
        k_EP2PSendReliableWithBuffering = 3
    }

    /// <summary>
    /// Stored in one byte. k_EUniverseMax is one past the last real universe (Dev = 4), an
    /// exclusive upper bound rather than a universe.
    /// </summary>
    public enum EUniverse : byte
    {
        k_EUniverseInvalid = 0,
        k_EUniversePublic = 1,
        k_EUniverseBeta = 2,
        k_EUniverseInternal = 3,
        k_EUniverseDev = 4,
        k_EUniverseMax = 5,
    }

    /// <summary>
    /// Powers of two, so no two values share a bit.
    /// </summary>
    public enum ESteamInstance
    {
        k_unSteamUserDesktopInstance = 1,
        k_unSteamUserConsoleInstance = 2,
        k_unSteamUserWebInstance = 4
    }

    /// <summary>
    /// No explicit values are given, so these are 0, 1, 2 in declaration order. Inserting a member
    /// renumbers every member after it.
    /// </summary>
    public enum EMatchMakingServerResponse
    {
        eServerResponded,
        eServerFailedToRespond,
        eNoServersListedOnMasterServer
    }

    // Skeleton data structures //

    public struct Friend
    {
        public string friendName;
        /// <summary>
        /// Only 32 bits wide, so it cannot hold a 64-bit id like the ulong server ids in the
        /// message structs.
        /// </summary>
        public uint friendID;
    }

    public struct LeaderboardScore
    {
        public string leaderboardName;
        public ulong score;
        public bool forceUpdate;
    }

    /// <summary>
    /// Request for data fro leaderboards
    /// </summary>
    public struct LeaderboardRequestData
    {
        public ulong requestID;
        public uint campaignType;
        /// <summary>
        /// This is int here, but Leaderboard.levelNum is uint, so copying between them needs a
        /// cast.
        /// </summary>
        public int levelNum;
    }

    /// <summary>
    /// Container struct for leaderboard data
    /// </summary>
    public struct Leaderboard
    {
        public string leaderboardName;
        public ulong hndle;
        public uint campaignType;              // 2 for spectre training, 3 for weapons training, 0 for main menu shooting range
        public uint levelNum;                
        /// <summary>
        /// Struct copies share this one list, and a default Leaderboard has it null.
        /// </summary>
        public List<PlayerScoreInfo> friendScoreList;   // Full list of friend scores on this leaderboard
    }

    public struct PlayerScoreInfo
    {
        public ulong hndle;
        public uint friendSteamID;
        public string friendName;
        /// <summary>
        /// This is int here, but LeaderboardScore.score is ulong, so moving a score between them
        /// needs an explicit conversion.
        /// </summary>
        public int score;
    }
}
