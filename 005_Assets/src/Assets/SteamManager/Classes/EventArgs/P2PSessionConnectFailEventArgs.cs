using System;

namespace Steamworks
{
    public class P2PSessionConnectFailEventArgs : EventArgs
    {
    }
}
