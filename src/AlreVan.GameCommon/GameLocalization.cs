/*
 * Holds the fixed English labels for the player settings and game modifiers menus as compile-time
 * constants; the all-caps ones are section headings.
 */
namespace AlreVan.GameCommon
{
    /// <summary>
    /// The texts of the game settings menus.
    /// </summary>
    public static class GameLocalization
    {
        public const string PlayerSettings = "PLAYER SETTINGS";
        public const string PlayerOne = "Player 1";
        public const string PlayerTwo = "Player 2";
        public const string Color = "Color";
        public const string FirstMove = "First Move";
        public const string GameModifiers = "GAME MODIFIERS";
        public const string Active = "Active";
    }
}
