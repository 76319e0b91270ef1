using System;
using System.Threading;

using AlreVan.GameCommon;
using FakeNunit = AlreVan.GameCommon.FakeNunit;
using AlreVan.BoardGames.Hive.AI;

namespace AlreVan.BoardGames.Hive.Controllers
{
    public class HiveComputerPlayerController : HivePlayerController
    {
        private const double DELAY_TO_THINK_IN_MILLIS = 1000;
        private Random _randGen = new Random();
        
        //AI things
        private double _millisecondsToWait;
        private HiveAiAgent _aiAgent;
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
            if (isWaitingForAgentThread == true)
            {
                _aiAgent.KillAsynchronousProcessing();
            }
        }

        public override void OnTurnStart()
        {
            FakeNunit.Assert.NotNull(_aiAgent, "HiveComputerPlayerController MUST set an AI agent with the SetAgent() method prior to starting the game!");

            _millisecondsToWait = DELAY_TO_THINK_IN_MILLIS;

            OnScreenDebugger.SetTag("Ai State", "Waiting (pretending to think...)");

            base.OnTurnStart();
        }

        public override void OnTurnEnd()
        {
            OnScreenDebugger.ClearTag("Ai State");

            base.OnTurnEnd();
        }
    }
}
