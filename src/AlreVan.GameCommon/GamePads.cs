  using Microsoft.Xna.Framework.Input;
  
  namespace AlreVan.GameCommon
  {
      /// <summary>
      /// A collection of <see cref="GamePadHelper"/>s for each player.
      /// </summary>
      /// <remarks>Assumes max of 4 players</remarks>
      public class GamePads
      {
          /// <summary>
          /// Slots are indexed by the integer value of PlayerIndex, so their order must stay One to
          /// Four (0 to 3).
          /// </summary>
          private GamePadHelper[] gamePads = new GamePadHelper[4] { 
              new GamePadHelper(Microsoft.Xna.Framework.PlayerIndex.One),
              new GamePadHelper(Microsoft.Xna.Framework.PlayerIndex.Two),
              new GamePadHelper(Microsoft.Xna.Framework.PlayerIndex.Three),
              new GamePadHelper(Microsoft.Xna.Framework.PlayerIndex.Four),
          };
  
          /// <summary>
          /// Returns a <see cref="GamePadHelper"/> corresponding to the <see cref="Microsoft.Xna.Framework.PlayerIndex"/> passed in.
          /// </summary>
          /// <param name="player"></param>
          /// <returns></returns>
          public GamePadHelper this[Microsoft.Xna.Framework.PlayerIndex player]
          {
              get
              {
                  // Any PlayerIndex value outside 0 to 3 throws IndexOutOfRangeException.
                  return gamePads[(int)player];
              }
          }
          /// <summary>
          /// Returns a <see cref="GamePadHelper"/> corresponding to the <see cref="LogicalGamerIndex"/> passed in.
          /// </summary>
          /// <param name="player"></param>
          /// <returns></returns>
          public GamePadHelper this[LogicalGamerIndex player]
          {
              get
              {
                  // The logical gamer is first mapped to a physical pad, so two logical indexes
                  // that map to the same pad share one helper.
                  return gamePads[(int)LogicalGamer.GetPlayerIndex(player)];
              }
          }
          /// <summary>
          /// Every pad is updated on each call, and the same keyboard and mouse state is passed to
          /// each helper.
          /// </summary>
          public void Update(KeyboardState keyState, MouseState mouseState)
          {
              foreach (GamePadHelper gph in gamePads)
              {
                  gph.Update(keyState, mouseState);
              }
          }
      }
  }
