/*
 * Event data for a pause toggle: the pause state after the change and the gamer index of the
 * player who caused it.
 */
#region Using Statements
using System;

#endregion
namespace AlreVan.GameCommon
{
    public class PauseToggledEventArgs : EventArgs
    {
        public bool IsPausedNow { get; set; }
        public LogicalGamerIndex PlayerWhoPaused { get; set; }

        public PauseToggledEventArgs(bool pausedStateAfterChange, LogicalGamerIndex lgi)
        {
            PlayerWhoPaused = lgi;
            IsPausedNow = pausedStateAfterChange;
        }
    }
}
