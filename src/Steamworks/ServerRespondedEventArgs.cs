/*
 * Event data pairing an IntPtr request handle with an int server index; both fields are readonly
 * after construction.
 */
using System;

namespace Steamworks
{
    public class ServerRespondedEventArgs : EventArgs
    {
        public readonly IntPtr requestPointer;
        public readonly int serverIndex;

        public ServerRespondedEventArgs(IntPtr requestPointer, int serverIndex)
        {
            this.requestPointer = requestPointer;
            this.serverIndex = serverIndex;
        }
    }
}
