/*
 * Event data carrying nothing beyond EventArgs, signalling an aborted game.
 */
#region Using Statements
using System;
#endregion

namespace AlreVan.GameCommon
{
    public class GameAbortedArgs : EventArgs
    {
        public GameAbortedArgs() : base() { }
    }
}
