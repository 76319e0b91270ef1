/*
 * Names the sound effects and music tracks that the pause code passes to Sound.PlayEffect and
 * Sound.PlayMusic.
 */
namespace AlreVan.GameCommon
{
    public enum HiveSound
    {
        /// <summary>
        /// NONE is 0, so an unassigned HiveSound field holds NONE.
        /// </summary>
        NONE,
        Forbidden,
        Navigate,      // Menu hovering
        Place_Tile,
        Music_Game,
        Music_Ambiance,
        Quick_Match,
        Pause, // Enter/Exit Pause-Menu
        Game_Start,
        Notification,  // Notifications for leaving/joining matches
        Win,
        Tie,
        Loss,
        Menu_Click,
        Insect_Move,

        /// <summary>
        /// The members from here on are aliases that reuse an earlier member's value, so Menu_Music
        /// equals Music_Ambiance. Two aliases of one value cannot both be case labels in a switch,
        /// and ToString on a shared value may return any of its names.
        /// </summary>
        Bg_Music_1 = Music_Ambiance,
        BackgroundMusic_MainMenu = Music_Ambiance,
        Menu_Music = Music_Ambiance,
        Music03 = Music_Ambiance,
        Brown = Music_Ambiance,
        BG_Hive_D = Music_Ambiance,
        UnderPressurePause = Music_Ambiance,
        MusicHuskyZipline = Music_Ambiance,
        Music_Hive_Credits = Music_Ambiance,
        Fx_Sel_Notify = Menu_Click,
        Selected = Menu_Click,
        PieceSelected = Menu_Click,
        Effect_MouseEnter = Navigate,
        Invalid = Forbidden,
        WrongPieceSelected = Forbidden,
        PlacedPiece = Place_Tile,
        ANT_Movement = Insect_Move,
        EndTurn = Place_Tile
    }
}
