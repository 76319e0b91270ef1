using System;

namespace Steamworks
{
    public class GamepadTextInputEventArgs : EventArgs
    {
    }
}
