using System;

namespace Steamworks
{
    public class LobbyEnteredEventArgs : EventArgs
    {
    }
}
