using System;

namespace Steamworks
{
    public class LobbyChatUpdatedEventArgs : EventArgs
    {
    }
}
