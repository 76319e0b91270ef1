using System;

namespace Steamworks
{
    public class PolicyResponseEventArgs : EventArgs
    {
    }
}
