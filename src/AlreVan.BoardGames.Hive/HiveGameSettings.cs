/*
 * Holds the options for one Hive match and moves them between three places: defaults read from the
 * persistent key-value store, a packed integer NetworkSessionProperties set for online sessions,
 * and public fields the game reads directly. Both constructors start from RestoreDefaults.
 * LoadFromNetworkSessionProperties calls it again before overwriting, so any slot missing from the
 * received properties keeps its local default. Slot 0 carries a version number and the settings
 * follow from slot 1 in a fixed order that ToNetworkSessionProperties and
 * LoadFromNetworkSessionProperties must agree on.
 */
using System;
using AlreVan.GameCommon;
using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Steam.Net;
using AlreVan.BoardGames.Hive.GamePieces;

namespace AlreVan.BoardGames.Hive
{
    public class HiveGameSettings : IGameSettings
    {
        /// <summary>
        /// the value at index 0 is the version
        /// </summary>
        private const int PROP_OFFSET = 1;
        /// <summary>
        /// Keys that RestoreDefaults looks up in the persistent key-value store.
        /// </summary>
        public const string SETTING_TOURNAMENTRULES_KEY = "TournamentRulesOnDefault";
        public const string SETTING_PILLBUGENABLED_KEY = "PillbugEnabledDefault";
        public const string SETTING_AIDIFFICULTY_KEY = "AIDifficultyDefault";

        public bool IsDebug { get; private set; }

        public HiveSetting_Colors Colors;
        public HiveSetting_WhoGoesFirst WhoGoesFirst;
        public HiveSetting_AiDifficulty AiDifficulty;
        public bool TournamentRules;
        /// <summary>
        /// Sent as slot 5 and overwritten on load, so a joining session takes the sender's seed in
        /// place of the one it rolled in RestoreDefaults.
        /// </summary>
        public int RandGenSeed;
        public bool PillbugEnabled;
        public bool MosquitoEnabled;
        public bool LadybugEnabled;
        /// <summary>
        /// Created in the constructor before RestoreDefaults runs, because RestoreDefaults calls
        /// MakeNewRandomSeed, which needs this instance.
        /// </summary>
        private Random _rand;
        public HiveGameSettings()
        {
            _rand = new Random();
            RestoreDefaults();
        }

        /// <summary>
        /// Chained to this() so _rand exists before loading; the load then restores defaults a
        /// second time before applying the received slots.
        /// </summary>
        public HiveGameSettings(NetworkSessionProperties networkSessionProperties):this()
        {
            LoadFromNetworkSessionProperties(networkSessionProperties);
        }

        public void MakeNewRandomSeed()
        {
            // Random.Next gives a non-negative value below int.MaxValue, so the seed is never
            // negative when generated here.
            RandGenSeed = _rand.Next();
        }

        public void RestoreDefaults()
        {
            Colors = HiveSetting_Colors.Random;
            WhoGoesFirst = HiveSetting_WhoGoesFirst.Random;
            MakeNewRandomSeed();

            var persistentKeyValueStore = PersistentKeyValueStore.GetSingleton();
            TournamentRules = persistentKeyValueStore.GetBool(SETTING_TOURNAMENTRULES_KEY, false);
            HiveSetting_AiDifficulty aiDifficulty = HiveSetting_AiDifficulty.Medium;
            // On failure TryParse sets the out value to the enum's default value, so Medium has to
            // be assigned again inside the branch when the stored string does not parse.
            if (false == Enum.TryParse<HiveSetting_AiDifficulty>(persistentKeyValueStore.Get(SETTING_AIDIFFICULTY_KEY), out aiDifficulty))
            {
                aiDifficulty = HiveSetting_AiDifficulty.Medium;
            }
            AiDifficulty = aiDifficulty;
            // The pillbug stays off while it is locked; once unlocked, a preference that was never
            // saved counts as enabled.
            PillbugEnabled = Pillbug.IsUnlocked && persistentKeyValueStore.GetBool(SETTING_PILLBUGENABLED_KEY, true);
            // Mosquito and Ladybug always start disabled and have no network slot, so nothing
            // shown here turns them on.
            LadybugEnabled = false;
            MosquitoEnabled = false;
            // Only slot 7 of received properties can set this to true.
            IsDebug = false;
        }

        public NetworkSessionProperties ToNetworkSessionProperties()
        {
            NetworkSessionProperties networkSessionProperties = new NetworkSessionProperties();
            // Layout: 0 version, 1 colors, 2 who goes first, 3 AI difficulty, 4 tournament rules
            // as 0/1, 5 seed, 6 pillbug as 0/1, 7 debug flag.
            networkSessionProperties[0] = 2; // version number
            networkSessionProperties[1 + 0] = (int)Colors;
            networkSessionProperties[1 + 1] = (int)WhoGoesFirst;
            networkSessionProperties[1 + 2] = (int)AiDifficulty;
            networkSessionProperties[1 + 3] = TournamentRules ? 1 : 0;
            networkSessionProperties[1 + 4] = RandGenSeed;
            networkSessionProperties[1 + 5] = PillbugEnabled ? 1 : 0;
            // The debug slot is always sent as 0 from here.
            networkSessionProperties[1 + 6] = 0;
            return networkSessionProperties;
        }

        public void LoadFromNetworkSessionProperties(NetworkSessionProperties networkSessionProperties)
        {
            // in case properties were left out, set
            // the defaults first
            RestoreDefaults();

            // Each slot is checked for null so an unset property leaves the default from
            // RestoreDefaults; the enum casts take the integer as it is.
            if(null != networkSessionProperties[1 + 0])
            { 
                Colors = (HiveSetting_Colors)networkSessionProperties[1 + 0].Value; 
            }
            if(null != networkSessionProperties[1 + 1]) 
            { 
                WhoGoesFirst = (HiveSetting_WhoGoesFirst)networkSessionProperties[1 + 1].Value; 
            }
            if(null != networkSessionProperties[1 + 2]) 
            { 
                AiDifficulty = (HiveSetting_AiDifficulty)networkSessionProperties[1 + 2].Value; 
            }
            if(null != networkSessionProperties[1 + 3]) 
            { 
                TournamentRules = networkSessionProperties[1 + 3].Value != 0; 
            }
            if(null != networkSessionProperties[1+ 4]) 
            { 
                RandGenSeed = networkSessionProperties[1 + 4].Value; 
            }

            // Unlike the slots above, a missing pillbug or debug slot means false rather than the
            // default, e.g. properties without slot 6 turn the pillbug off even when the local
            // default is on.
            PillbugEnabled = networkSessionProperties[1 + 5] != null && 0 != networkSessionProperties[1 + 5].Value;

            IsDebug = networkSessionProperties[1 + 6] != null && 0 != networkSessionProperties[1 + 6].Value;
        }
    }
}
