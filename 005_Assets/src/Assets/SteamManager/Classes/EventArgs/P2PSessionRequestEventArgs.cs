using System;

namespace Steamworks
{
    public class P2PSessionRequestEventArgs : EventArgs
    {
    }
}
