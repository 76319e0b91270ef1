  /*
   * Renders one screen layer into the given render target. It clears the target to transparent,
   * draws every 3D visual with the camera, and then draws all sprites in a single alpha-blended
   * sprite batch. When drawing is done it restores the back buffer as the target. While input is
   * enabled the layer is also written to the pick buffer.
   */
  using System.Collections.Generic;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Input;
  using AlreVan.GameCommon;
  namespace AlreVan.GameCommon
  {
      public class DefaultRenderStrategy : IScreenLayerRenderStrategy
      {
          #region IRenderStrategy Members
  
          public void Draw(
              GameTime gameTime,
              SpriteBatch SpriteBatch,
              Camera Camera,
              RenderTarget2D target,
              bool HasPickables,
              IReadOnlyList<ISprite> Sprites,
              IReadOnlyList<Visual3D> Visuals)
          {
              GameBase.GraphicsDevice.SetRenderTarget(target);
              // Clearing runs even when the layer is empty, so a layer with nothing to draw still
              // leaves a fully transparent target.
              GameBase.GraphicsDevice.Clear(Color.Transparent);
              if (Visuals.Count > 0 || Sprites.Count > 0)
              {
                  if (InputHelper.InputEnabled)
                  {
                      // Also render to the pick buffer while input is enabled so options can be picked
                      GameBase.GraphicsDevice.SetRenderTargets(target, GameBase.PickBuffer);
                  }
                  for (int i = 0; i < Visuals.Count; i++)
                      Visuals[i].Draw(gameTime, Camera);
                  if (Sprites.Count > 0)
                  {
                      // Deferred mode draws sprites in list order. Alpha blending lets their
                      // transparent parts show the 3D visuals drawn before them.
                      SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                      for (int i = 0; i < Sprites.Count; i++)
                          Sprites[i].Draw(gameTime, SpriteBatch);
                      SpriteBatch.End();
                  }
              }
              // Setting the target to null returns drawing to the back buffer and also unbinds the
              // pick buffer attached above.
              GameBase.GraphicsDevice.SetRenderTarget(null);
          }
          
          #endregion
      }
  }
