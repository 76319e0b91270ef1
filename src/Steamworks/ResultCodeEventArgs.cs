/*
 * Event data carrying only a result code, held as a plain int.
 */
using System;

namespace Steamworks
{
    public class ResultCodeEventArgs : EventArgs
    {
        public readonly int resultCode;

        public ResultCodeEventArgs(int resultCode)
        {
            this.resultCode = resultCode;
        }
    }
}
