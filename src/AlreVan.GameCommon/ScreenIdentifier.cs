namespace AlreVan.GameCommon
{
    /// <summary>
    /// Names a screen (a game state) of the game.  The framework knows a few common screens;
    /// games subclass this to add their own names through GetValidScreenIdentifierStrings().
    /// Two identifiers are equal when they carry the same name.
    /// </summary>
    public class ScreenIdentifier
    {
        #region Default Screen Identifiers

        /// <summary>
        /// The names are the identity of a screen: Equals, GetHashCode and IsValidGameState all
        /// compare them, so changing one changes which screens compare equal.
        /// </summary>
        private const string MAIN_MENU_STR = "main menu";
        private const string PRE_ALLOCATION_LOADING_SCREEN_STR = "pre allocation loading screen";
        private const string ONLINE_MULTIPLAYER_MAIN_MENU_STR = "online multiplayer main menu";
        private const string ONLINE_MULTIPLAYER_LOBBY_STR = "online multiplayer lobby";
        private const string PLAYING_MAIN_GAME_STR = "playing main game";
        private const string UNLOCK_SCREEN_STR = "unlock screen";
        private const string EXIT_STR = "exit";
        private const string NONE_STR = "none";

        public static readonly ScreenIdentifier MainMenu = new ScreenIdentifier(MAIN_MENU_STR);
        public static readonly ScreenIdentifier PreAllocationLoadingScreen = new ScreenIdentifier(PRE_ALLOCATION_LOADING_SCREEN_STR);
        public static readonly ScreenIdentifier OnlineMultiplayerMainMenu = new ScreenIdentifier(ONLINE_MULTIPLAYER_MAIN_MENU_STR);
        public static readonly ScreenIdentifier OnlineMultiplayerLobby = new ScreenIdentifier(ONLINE_MULTIPLAYER_LOBBY_STR);
        public static readonly ScreenIdentifier PlayingMainGame = new ScreenIdentifier(PLAYING_MAIN_GAME_STR);
        public static readonly ScreenIdentifier UnlockScreen = new ScreenIdentifier(UNLOCK_SCREEN_STR);
        /// <summary>Setting the next screen to Exit quits the game.</summary>
        public static readonly ScreenIdentifier Exit = new ScreenIdentifier(EXIT_STR);
        /// <summary>No screen change is requested.</summary>
        public static readonly ScreenIdentifier None = new ScreenIdentifier(NONE_STR);

        #endregion

        /// <summary>
        /// The name of the screen; subclasses set it once they have checked it with IsValidGameState().
        /// </summary>
        protected string screenIdentifierName;

        /// <summary>
        /// For subclasses, which leave the name null until they set it; a null name equals only
        /// another null name and hashes to 0.
        /// </summary>
        protected ScreenIdentifier()
        {
        }

        /// <summary>
        /// Takes the name unchecked; only the built-in identifiers above use it.
        /// </summary>
        private ScreenIdentifier(string name)
        {
            screenIdentifierName = name;
        }

        /// <summary>
        /// The names of the screens the framework knows.
        /// </summary>
        protected BSet<string> GetDefaultGameStates()
        {
            BSet<string> gameStates = Factory<BSet<string>>.Create();
            gameStates.Add(MAIN_MENU_STR);
            gameStates.Add(PRE_ALLOCATION_LOADING_SCREEN_STR);
            gameStates.Add(ONLINE_MULTIPLAYER_MAIN_MENU_STR);
            gameStates.Add(ONLINE_MULTIPLAYER_LOBBY_STR);
            gameStates.Add(PLAYING_MAIN_GAME_STR);
            gameStates.Add(UNLOCK_SCREEN_STR);
            gameStates.Add(EXIT_STR);
            gameStates.Add(NONE_STR);
            return gameStates;
        }

        /// <summary>
        /// The names this kind of identifier may carry; games override it to add their own.
        /// </summary>
        public virtual BSet<string> GetValidScreenIdentifierStrings()
        {
            // An override that leaves out GetDefaultGameStates() makes the built-in names, Exit
            // and None among them, invalid for that kind of identifier.
            return GetDefaultGameStates();
        }

        public bool IsValidGameState(string name)
        {
            // Null is never valid and is rejected before the set is built or searched.
            return name != null && GetValidScreenIdentifierStrings().Contains(name);
        }

        #region Equality

        public override bool Equals(object obj)
        {
            ScreenIdentifier other = obj as ScreenIdentifier;
            // Compares names only, not types, so a subclass identifier carrying "main menu" equals
            // MainMenu.
            return !ReferenceEquals(other, null) && other.screenIdentifierName == screenIdentifierName;
        }

        public override int GetHashCode()
        {
            return screenIdentifierName == null ? 0 : screenIdentifierName.GetHashCode();
        }

        public static bool operator ==(ScreenIdentifier lhs, ScreenIdentifier rhs)
        {
            // Equals can't be called on a null left side; two nulls are equal, and null never
            // equals an identifier.
            if (ReferenceEquals(lhs, null))
                return ReferenceEquals(rhs, null);
            return lhs.Equals(rhs);
        }

        public static bool operator !=(ScreenIdentifier lhs, ScreenIdentifier rhs)
        {
            return !(lhs == rhs);
        }

        #endregion

        public override string ToString()
        {
            return screenIdentifierName;
        }
    }
}
