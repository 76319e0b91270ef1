/*
 * Abstract base for a computer player that works out its next ply and publishes it through
 * NextPly, so another thread can collect it. CalculateNextPlyAsynchronously clears NextPly, flags
 * the player's data as determining a move, calls the subclass's CalculateNextPly, and then stores
 * the result and clears the flag together under NextPlyLocker. A reader holding that lock sees
 * either null or a finished ply. KillAsynchronousProcessing only sets WasForceKilled and does not
 * interrupt a calculation that is already running. The force-kill flag and the timeout flag each
 * have their own lock object.
 */
using AlreVan.GameCommon;
using System.Threading;

namespace AlreVan.BoardGames.BoardGameCommon.AI
{
    public abstract class ComputerBoardGameAgent<P, GS, BGPD, PAT, BGC, BCPC, BGD, BT>
        where P : IPly
        where GS : IGameSettings, new()
        where BGPD : IBoardGamePlayerData, new()
        where PAT : PlayerArmyType 
        where BGC : BoardGameController<BGD, GS, BGPD, BT>
        where BCPC : BoardGamePlayerController<BGPD, BGC>
        where BGD : IBoardGameGameData<GS, BGPD, BT>, new()
        where BT : IBoard, new()
    {
        protected BoardGamePlayerController<BGPD, BGC> BoardGamePlayerController;
        /// <summary>
        /// Holds null while a calculation is in progress or after an abort; other threads should
        /// read it under NextPlyLocker.
        /// </summary>
        public IPly NextPly;
        public readonly object NextPlyLocker = new object();

        public readonly object ForceKillLocker = new object();
        bool _wasForceKilled = false;
        public bool WasForceKilled 
        { 
            get
            {
                lock(ForceKillLocker)
                {
                    return _wasForceKilled;
                }
            }
            set
            {
                lock (ForceKillLocker)
                {
                    _wasForceKilled = value;
                }
            }
        }

        public readonly object TimeOutLocker = new object();
        bool _hasTimedOut = false;
        protected bool HasTimedOut 
        {
            get
            {
                lock(TimeOutLocker)
                {
                    return _hasTimedOut;
                }
            }
            set
            {
                lock (TimeOutLocker)
                {
                    _hasTimedOut = value;
                }
            }
        }

        public ComputerBoardGameAgent(BoardGamePlayerController<BGPD, BGC> boardGamePlayerController)
        {
            this.BoardGamePlayerController = boardGamePlayerController;
        }

        public abstract P CalculateNextPly();

        public virtual void CalculateNextPlyAsynchronously()
        {
            try
            {
                lock (NextPlyLocker)
                {
                    NextPly = null;
                }
                
                BGPD data = BoardGamePlayerController.Player.Data;
                data.IsDeterminingMove = true;  //we do not want to wait for this player's move.

                // The search runs on whatever thread called this method, and nothing is published
                // until it returns.
                IPly calculatedPly = CalculateNextPly();
                
                lock (NextPlyLocker)
                {
                    // The ply is stored and the flag is cleared in the same locked block, so no
                    // reader sees the new ply while IsDeterminingMove is still true.
                    NextPly = calculatedPly;

                    BGPD dest = BoardGamePlayerController.Player.Data;
                    dest.IsDeterminingMove = false;
                }
            }
            catch(ThreadAbortException e)
            {
                lock (NextPlyLocker)    //make sure we leave the stats in a valid state in case of aborting
                {
                    NextPly = null;

                    BGPD data = BoardGamePlayerController.Player.Data;
                    data.IsDeterminingMove = false;
                }

                // Only ThreadAbortException is handled here; any other exception propagates out of
                // the method without resetting IsDeterminingMove.
                Logger.log(LogLevel.ERROR, "AI thread aborted: " + e.Message);
            }            
        }

        public void KillAsynchronousProcessing()
        {
            // Setting the flag has no effect unless the running CalculateNextPly reads
            // WasForceKilled.
            this.WasForceKilled = true;
        }
    }
}
