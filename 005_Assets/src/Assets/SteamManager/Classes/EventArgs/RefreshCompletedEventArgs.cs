using System;

namespace Steamworks
{
    public class RefreshCompletedEventArgs : EventArgs
    {
    }
}
