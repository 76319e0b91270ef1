/*
 * Event data listing the players added and removed in one change. The constructor copies each
 * given sequence into a new list and turns a null argument into an empty list, so handlers can
 * enumerate both properties without checking for null.
 */
#region Using Statements

using System;
using System.Collections.Generic;

#endregion

namespace AlreVan.GameCommon
{
    public class PlayersChangedEventArgs : EventArgs
    {
        public IEnumerable<IPlayer> AddedPlayers { get; private set; }
        public IEnumerable<IPlayer> RemovedPlayers { get; private set; }

        public PlayersChangedEventArgs(IEnumerable<IPlayer> AddedPlayers, IEnumerable<IPlayer> RemovedPlayers)
        {
            if (AddedPlayers != null)
                this.AddedPlayers = new List<IPlayer>(AddedPlayers);
            else
                this.AddedPlayers = new List<IPlayer>();

            if (RemovedPlayers != null)
                this.RemovedPlayers = new List<IPlayer>(RemovedPlayers);
            else
                this.RemovedPlayers = new List<IPlayer>();
        }

    }
}
