/*
 * Event data recording whether a game ended by being finished or not.
 */
#region Using Statements
using System;

#endregion
namespace AlreVan.GameCommon
{
    public class GameEndedArgs : EventArgs
    {
        public bool WasFinished { get; set; }

        public GameEndedArgs(bool gameFinished) { WasFinished = gameFinished; }
    }
}
