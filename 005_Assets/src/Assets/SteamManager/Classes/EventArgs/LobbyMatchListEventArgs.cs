using System;

namespace Steamworks
{
    public class LobbyMatchListEventArgs : EventArgs
    {
    }
}
