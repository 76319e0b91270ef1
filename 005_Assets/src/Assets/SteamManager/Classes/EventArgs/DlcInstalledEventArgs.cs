using System;

namespace Steamworks
{
    public class DlcInstalledEventArgs : EventArgs
    {
    }
}
