/*
 * Defines the Hive game's named screens as static identifiers and limits which names an identifier
 * may hold. Each static field is built through the constructor. The constructor keeps a name only
 * when IsValidGameState approves it; otherwise it throws and lists the set from
 * GetValidScreenIdentifierStrings, which holds the base defaults plus the eleven Hive names
 * declared below. The name strings are const, so they already hold their values when the static
 * fields are initialised, even though they are declared after them.
 */
using System;
using AlreVan.GameCommon;

namespace AlreVan.BoardGames.Hive
{
    public class HiveScreenIdentifier : ScreenIdentifier
    {
        // Game-specific screen identifiers are set below:
        public static HiveScreenIdentifier AlreVanSplashScreen = new HiveScreenIdentifier(SPLASH_ALREVAN_STR);
        public static HiveScreenIdentifier Gen42SplashScreen = new HiveScreenIdentifier(SPLASH_FENMETIA_STR);
        public static HiveScreenIdentifier SinglePlayerLobby = new HiveScreenIdentifier(SINGLE_PLAYER_LOBBY_STR);
        public static HiveScreenIdentifier LocalMultiplayerLobby = new HiveScreenIdentifier(LOCAL_MULTIPLAYER_LOBBY_STR);
        public static HiveScreenIdentifier GameSettingsScreen = new HiveScreenIdentifier(GAME_SETTINGS_SCREEN_STR);
        public static HiveScreenIdentifier GameSettingsScreen_Online = new HiveScreenIdentifier(GAME_SETTINGS_SCREEN_ONLINE_STR);
        public static HiveScreenIdentifier GameSettingsScreen_WithAi = new HiveScreenIdentifier(GAME_SETTINGS_SCREEN_WITH_AI_STR);
        public static HiveScreenIdentifier GameSettingsScreen_Multi = new HiveScreenIdentifier(GAME_SETTINGS_SCREEN_MULTI_STR);
        public static HiveScreenIdentifier GameModifiersScreen = new HiveScreenIdentifier(GAME_MODIFIERS_SCREEN_STR);
        public static HiveScreenIdentifier Credits = new HiveScreenIdentifier(CREDITS_STR);
        public static HiveScreenIdentifier Instructions = new HiveScreenIdentifier(INSTRUCTIONS_STR);

        /// <summary>
        /// A new screen name needs both a const here and an Add in GetValidScreenIdentifierStrings
        /// before it shows up in the list of valid names.
        /// </summary>
        private const string SPLASH_ALREVAN_STR = "alrevan splash screen";
        private const string SPLASH_FENMETIA_STR = "fenmetia splash screen";
        private const string SINGLE_PLAYER_LOBBY_STR = "single player ai menu";
        private const string LOCAL_MULTIPLAYER_LOBBY_STR = "local multiplayer lobby";
        private const string GAME_SETTINGS_SCREEN_STR = "game settings screen";
        private const string GAME_SETTINGS_SCREEN_ONLINE_STR = "game settings screen for online";
        private const string GAME_SETTINGS_SCREEN_MULTI_STR = "game settings screen for local multiplayer";
        private const string GAME_SETTINGS_SCREEN_WITH_AI_STR = "game settings screen with ai";
        private const string GAME_MODIFIERS_SCREEN_STR = "game modifiers screen";
        private const string CREDITS_STR = "credits";
        private const string INSTRUCTIONS_STR = "instructions";

        /// <summary>
        /// Calls base() first, then checks the name, and stores it only if the check passes. If any
        /// static field's name is rejected, the exception surfaces as a
        /// TypeInitializationException, and the whole HiveScreenIdentifier type becomes unusable.
        /// </summary>
        public HiveScreenIdentifier(string screenIdentifierName) : base()
        {
            if (IsValidGameState(screenIdentifierName))
            {
                this.screenIdentifierName = screenIdentifierName;
            }
            else
            {
                // The message quotes the rejected string and then appends the valid-name set. For
                // example, a misspelt "credit" is reported together with every accepted name.
                string errorReason = "Tried to create a ScreenIdentifier named \"" + screenIdentifierName + "\"";
                errorReason += " but that is not a valid name.  Valid names are: ";
                errorReason += GetValidScreenIdentifierStrings();
                throw new ArgumentException(errorReason);
            }

        } // end HiveScreenIdentifier()

        /// <summary>
        /// Builds a new set on each call. It starts from the base class's default names and adds
        /// each Hive-specific name, so the result holds the defaults as well as the eleven names
        /// below.
        /// </summary>
        public override BSet<string> GetValidScreenIdentifierStrings()
        {
            // the set of game states this instance contains
            BSet<string> validGameStates = GetDefaultGameStates();
            validGameStates.Add(SPLASH_ALREVAN_STR);
            validGameStates.Add(SPLASH_FENMETIA_STR);
            validGameStates.Add(SINGLE_PLAYER_LOBBY_STR);
            validGameStates.Add(LOCAL_MULTIPLAYER_LOBBY_STR);
            validGameStates.Add(GAME_SETTINGS_SCREEN_STR);
            validGameStates.Add(GAME_SETTINGS_SCREEN_ONLINE_STR);
            validGameStates.Add(GAME_SETTINGS_SCREEN_MULTI_STR);
            validGameStates.Add(GAME_SETTINGS_SCREEN_WITH_AI_STR);
            validGameStates.Add(GAME_MODIFIERS_SCREEN_STR);
            validGameStates.Add(CREDITS_STR);
            validGameStates.Add(INSTRUCTIONS_STR);
            return validGameStates;
        }
    }
}
