using System;

namespace Steamworks
{
    public class ServerRespondedEventArgs : EventArgs
    {
    }
}
