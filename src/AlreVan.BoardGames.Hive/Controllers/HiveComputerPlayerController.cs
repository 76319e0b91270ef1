/*
 * Drives a computer player's turn as a frame-by-frame state machine. OnTurnStart arms a one-second
 * delay, and Update counts it down with game time. Update then starts a background thread running
 * the agent's CalculateNextPlyAsynchronously and polls that thread each frame until it ends. The
 * result is taken from the agent's NextPly under NextPlyLocker and played through the same
 * game-controller calls a local move uses. SetAgent must be called before the first turn, and an
 * aborted game stops the agent only while its thread is running.
 */
using System;
using System.Threading;

using Microsoft.Xna.Framework;
using AlreVan.GameCommon;
using FakeNunit = AlreVan.GameCommon.FakeNunit;
using AlreVan.BoardGames.Hive.AI;
using AlreVan.BoardGames.Hive.GamePieces;
using AlreVan.BoardGames.Hive.Plies;

namespace AlreVan.BoardGames.Hive.Controllers
{
    public class HiveComputerPlayerController : HivePlayerController
    {
        /// <summary>
        /// Reloaded at each turn start; at about 16.7 ms per frame the wait lasts around 60
        /// updates.
        /// </summary>
        private const double DELAY_TO_THINK_IN_MILLIS = 1000;
        private Random _randGen = new Random();
        
        //AI things
        private double _millisecondsToWait;
        private HiveAiAgent _aiAgent;
        /// <summary>
        /// True from the frame the thread starts until the frame Update sees it has finished;
        /// OnGameAborted relies on it.
        /// </summary>
        private bool isWaitingForAgentThread = false;
        private Thread PlyCalculatorThread = null;

        //--------------------------------------
        // Properties
        //--------------------------------------
       
        public override Boolean IsHuman
        {
            get
            {
                return false;
            }
        }

        //--------------------------------------
        // Construction
        //--------------------------------------
        public HiveComputerPlayerController(IPlayer<HivePlayerData> player, HiveController gameController) : base(player, gameController)
        {
            player.Data.LogicalGamerIndex = null;

            gameController.GameAborted += new EventHandler<GameAbortedArgs>(OnGameAborted);
        }

        //--------------------------------------
        // Methods
        //--------------------------------------
        public void SetAgent(HiveAiAgent hiveAgent)
        {
            _aiAgent = hiveAgent;
        }

        public void OnGameAborted(object sender, GameAbortedArgs gameAbortedArgs)
        {
            // Between calculations there is nothing to stop.
            if (isWaitingForAgentThread == true)
            {
                _aiAgent.KillAsynchronousProcessing();
            }
        }

        public override void OnTurnStart()
        {
            FakeNunit.Assert.NotNull(_aiAgent, "HiveComputerPlayerController MUST set an AI agent with the SetAgent() method prior to starting the game!");

            // Resetting the delay re-arms Update: once the delay has reached zero or below, no new
            // thread is started until the next turn.
            _millisecondsToWait = DELAY_TO_THINK_IN_MILLIS;

            OnScreenDebugger.SetTag("Ai State", "Waiting (pretending to think...)");

            base.OnTurnStart();
        }

        public override void OnTurnEnd()
        {
            OnScreenDebugger.ClearTag("Ai State");

            base.OnTurnEnd();
        }

        /// <summary>
        /// On this player's turn: waits a moment (pretending to think), then lets the agent calculate the next ply
        /// on a thread of its own, and once that thread is done plays the ply as a local player's ply is played.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // A pause or game over freezes both the countdown and the polling; they resume where
            // they stopped.
            if (!Player.Data.IsMyTurn || GameController.GameData.IsGameOver || GameController.GameData.IsPaused)
            {
                return;
            }

            if (isWaitingForAgentThread)
            {
                // IsAlive is polled rather than joined so the game loop never blocks on the agent.
                if (!PlyCalculatorThread.IsAlive)
                {
                    isWaitingForAgentThread = false;
                    PlyCalculatorThread = null;

                    IHivePly nextPly;
                    lock (_aiAgent.NextPlyLocker)
                    {
                        // NextPly is read and cleared under the agent's lock so the same ply
                        // cannot be taken again. If the agent produced none, nothing is played and
                        // no new calculation starts this turn.
                        nextPly = (IHivePly)_aiAgent.NextPly;
                        _aiAgent.NextPly = null;
                    }

                    if (nextPly != null)
                    {
                        PlayPly(nextPly);
                    }
                }
            }
            else if (_millisecondsToWait > 0)
            {
                _millisecondsToWait -= gameTime.ElapsedGameTime.TotalMilliseconds;
                if (_millisecondsToWait <= 0)
                {
                    OnScreenDebugger.SetTag("Ai State", "Calculating the next ply...");

                    isWaitingForAgentThread = true;
                    PlyCalculatorThread = new Thread(_aiAgent.CalculateNextPlyAsynchronously);
                    // A background thread does not keep the process alive if the game exits while
                    // the agent is still calculating.
                    PlyCalculatorThread.IsBackground = true;
                    PlyCalculatorThread.Start();
                }
            }
        }

        /// <summary>
        /// Plays the agent's ply through the game controller, as the local player's choices are played (the controller
        /// enacts plies of its own, so the agent's placement or movement goes back to its pool; any other ply is enacted
        /// as it is, and the ply history keeps it).
        /// </summary>
        private void PlayPly(IHivePly ply)
        {
            if (ply is HivePly_Placement)
            {
                HivePly_Placement placement = (HivePly_Placement)ply;
                // Takes the first tile of the requested type from the player's placement pool,
                // which must hold at least one such tile.
                GameController.GameData.SelectedPiece = Player.Data.TilesForPlacement[(int)placement.PieceTypeToPlace][0];
                GameController.PlacePiece(this, placement.LocationToPlacePiece);
                ply.Dispose();
            }
            else if (ply is HivePly_Movement)
            {
                HivePly_Movement movement = (HivePly_Movement)ply;
                // SpaceBeingMovedFrom must be set before SelectedPiece, which is read from its top
                // occupant; the source space must hold a piece.
                GameController.SpaceBeingMovedFrom = GameController.GameData.Board.GetSpace(movement.SourceLocation);
                GameController.GameData.SelectedPiece = (IHiveGamePiece)GameController.SpaceBeingMovedFrom.GetTopOccupant();
                GameController.MovePiece(this, movement.DestinationLocation);
                ply.Dispose();
            }
            else
            {
                EnactPly(ply);
            }
        }
    }
}
