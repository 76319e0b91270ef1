using System;

namespace Steamworks
{
    public class LobbyGameCreatedEventArgs : EventArgs
    {
    }
}
