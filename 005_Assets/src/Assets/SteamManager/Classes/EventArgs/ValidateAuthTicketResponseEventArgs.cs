using System;

namespace Steamworks
{
    public class ValidateAuthTicketResponseEventArgs : EventArgs
    {
    }
}
