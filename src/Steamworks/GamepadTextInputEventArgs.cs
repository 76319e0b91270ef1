/*
 * Event data pairing a text string with a submitted flag; both fields are readonly, so handlers
 * cannot alter them.
 */
using System;

namespace Steamworks
{
    public class GamepadTextInputEventArgs : EventArgs
    {
        public readonly string submittedText;
        public readonly bool submitted;

        public GamepadTextInputEventArgs(string submittedText, bool submitted)
        {
            this.submittedText = submittedText;
            this.submitted = submitted;
        }
    }
}
