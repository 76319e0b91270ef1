/*
 * Event data holding one app id, readonly and set once by the constructor.
 */
using System;

namespace Steamworks
{
    public class DlcInstalledEventArgs : EventArgs
    {
        public readonly uint appId;

        public DlcInstalledEventArgs(uint appId)
        {
            this.appId = appId;
        }
    }
}
