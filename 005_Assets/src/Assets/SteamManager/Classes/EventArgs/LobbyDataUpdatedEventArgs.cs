using System;

namespace Steamworks
{
    public class LobbyDataUpdatedEventArgs : EventArgs
    {
    }
}
