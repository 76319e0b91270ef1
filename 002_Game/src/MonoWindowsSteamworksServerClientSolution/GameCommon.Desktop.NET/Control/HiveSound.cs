namespace AlreVan.GameCommon
{
    public enum HiveSound
    {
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
        Insect_Move
    }
}
