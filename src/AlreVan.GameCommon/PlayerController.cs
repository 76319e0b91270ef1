  using Microsoft.Xna.Framework;
  
  namespace AlreVan.GameCommon
  {
      /// <summary>
      /// This class provides the default implementation for IPlayerController, which is required by the base GameController class
      /// PlayerController instances are created by the GameController
      /// Common publics/logic any player controller might need goes here
      /// </summary>
      /// <typeparam name="TPlayerData"></typeparam>
      /// <typeparam name="TGameController"></typeparam>
      public abstract class PlayerController<TPlayerData, TGameController> : IPlayerController<TPlayerData, TGameController>
        where TPlayerData : IPlayerData, new()
        where TGameController : IGameController<TPlayerData>
      {
          /// <summary>
          /// Can be used to optimize speed by only processing human controlled players as long as animations/daellings are taken into account
          /// </summary>
          public abstract bool IsHuman { get; }
  
          /// <summary>
          /// <see cref="IPlayerController{TPlayerData, TGameController}.Player"/>
          /// </summary>
          public IPlayer<TPlayerData> Player { get; private set; }
  
          /// <summary>
          /// <see cref="IPlayerController.GameController"/>
          /// </summary>
          IGameController<TPlayerData> IPlayerController<TPlayerData>.GameController { get { return GameController; } }
  
          /// <summary>
          /// <see cref="IPlayerController{TPlayerData, TGameController}.GameController"/>
          /// </summary>
          public TGameController GameController { get; private set; }
  
          /// <summary>
          /// Constructor; <see cref="IPlayerController{TPlayerData, TGameController}.PlayerController"/> 
          /// </summary>
          /// <param name="player"></param>
          /// <param name="Controller"></param>
          public PlayerController(IPlayer<TPlayerData> player, TGameController Controller)
          {
              // Neither argument is null-checked; OnTurnStart dereferences Player and Player.Data.
              this.Player = player;
              this.GameController = Controller;
          }
  
          /// <summary>
          /// <see cref="IPlayerController{TPlayerData, TGameController}.Update"/>
          /// </summary>
          /// <param name="gameTime"></param>
          public abstract void Update(GameTime gameTime);
  
          /// <summary>
          /// <see cref="IPlayerController{TPlayerData, TGameController}.PlayerController"/>
          /// </summary>
          public virtual void NewGame() { }
  
          /// <summary>
          /// <see cref="IPlayerController{TPlayerData, TGameController}.PlayerController"/>
          /// </summary>
          public virtual void Dispose() { }
  
          /// <summary>
          /// Re-reads input for this player's pad at the start of each turn. Players whose
          /// LogicalGamerIndex is null, so that no pad is bound to them, are skipped.
          /// </summary>
          public virtual void OnTurnStart()
          {
              if (this.Player.Data.LogicalGamerIndex != null)
              {
                  GamePadHelper gph = InputHelper.GamePads[this.Player.Data.LogicalGamerIndex.Value];
                  // Polls the keyboard and mouse directly here instead of reusing the state passed
                  // to GamePads.Update.
                  gph.Update(Microsoft.Xna.Framework.Input.Keyboard.GetState(), Microsoft.Xna.Framework.Input.Mouse.GetState());
              }
          }
  
          /// <summary>
          /// Empty hook that derived controllers override to react to the end of a turn.
          /// </summary>
          public virtual void OnTurnEnd()
          {
          }
      }
  }
