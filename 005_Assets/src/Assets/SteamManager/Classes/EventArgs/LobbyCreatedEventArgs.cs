using System;

namespace Steamworks
{
    public class LobbyCreatedEventArgs : EventArgs
    {
    }
}
