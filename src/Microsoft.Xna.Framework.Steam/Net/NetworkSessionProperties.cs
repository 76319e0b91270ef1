using System.Globalization;
using Steamworks;

namespace Microsoft.Xna.Framework.Steam.Net
{
    /// <summary>
    /// Eight optional integers that describe a session (the game settings), kept in the Steam lobby's data
    /// under the keys "property0" ... "property7".
    /// </summary>
    public class NetworkSessionProperties
    {
        private const int PROPERTY_COUNT = 8;
        private const string LOBBY_DATA_KEY_PREFIX = "property";

        /// <summary>
        /// Null means the property is unset; every slot starts null.
        /// </summary>
        private readonly int?[] _properties = new int?[PROPERTY_COUNT];

        /// <summary>
        /// index must be 0 to 7; any other index throws IndexOutOfRangeException.
        /// </summary>
        public int? this[int index]
        {
            get { return _properties[index]; }
            set { _properties[index] = value; }
        }

        /// <summary>
        /// Reads the properties from a lobby's data (a property missing there is null).
        /// </summary>
        public static NetworkSessionProperties FromSteamLobby(CSteamID steamLobbyId)
        {
            NetworkSessionProperties properties = new NetworkSessionProperties();
            for (int i = 0; i < PROPERTY_COUNT; i++)
            {
                string value = Steamworks.Steam.Matchmaking.GetLobbyData(steamLobbyId.allBits, LOBBY_DATA_KEY_PREFIX + i);
                int parsed;
                // Invariant culture on both sides makes a stored value parse the same on every
                // machine. Text that fails to parse leaves the property null.
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
                {
                    properties[i] = parsed;
                }
            }
            return properties;
        }

        /// <summary>
        /// Writes the properties into a lobby's data (only the lobby's owner may).
        /// </summary>
        public static void ToSteamLobby(NetworkSessionProperties properties, CSteamID steamLobbyId)
        {
            // All eight keys are written each time, so a property cleared to null also overwrites
            // the lobby's old value.
            for (int i = 0; i < PROPERTY_COUNT; i++)
            {
                // An unset property is stored as an empty value, which fails to parse and reads
                // back as null; 42 is stored as "42".
                string value = properties[i].HasValue ? properties[i].Value.ToString(CultureInfo.InvariantCulture) : "";
                Steamworks.Steam.Matchmaking.SetLobbyData(steamLobbyId.allBits, LOBBY_DATA_KEY_PREFIX + i, value);
            }
        }
    }
}
