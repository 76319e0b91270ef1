using System;

namespace Steamworks
{
    public class ResultCodeEventArgs : EventArgs
    {
    }
}
