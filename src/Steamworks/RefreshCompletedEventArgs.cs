/*
 * Event data pairing a request handle held as an IntPtr with an EMatchMakingServerResponse; both
 * are readonly after construction.
 */
using System;

namespace Steamworks
{
    public class RefreshCompletedEventArgs : EventArgs
    {
        public readonly IntPtr requestPointer;
        public readonly EMatchMakingServerResponse response;

        public RefreshCompletedEventArgs(IntPtr requestPointer, EMatchMakingServerResponse response)
        {
            this.requestPointer = requestPointer;
            this.response = response;
        }
    }
}
