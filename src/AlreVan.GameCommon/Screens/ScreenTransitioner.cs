  /*
   * Switches the active screen through a queue of requests, each paired with an optional
   * transition strategy. Only one transition runs at a time. ProcessQueue starts the next request
   * only when no transition is active: it disables the outgoing screen, enables and shows the
   * incoming one, and turns input off until the strategy raises Finished. OnTransitionComplete
   * then hides the old screen, turns input back on and continues the queue. During a transition,
   * Draw renders both screens into auxiliary buffers for the strategy to combine; otherwise only
   * the current screen is drawn.
   */
  using System;
  using System.Collections.Generic;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  
  namespace AlreVan.GameCommon.Screens
  {
      public class ScreenTransitioner
      {
          #region PROPERTIES
  
          public IScreen OldScreen { get; private set; }
  
          public IScreen CurrentScreen { get; private set; }
  
          #endregion
  
          #region METHODS
  
          private void OnTransitionComplete()
          {
              // The old screen stays visible during the transition so Draw can keep rendering it.
              // It is hidden only at this point.
              if (OldScreen != null)
                  OldScreen.Visible = false;
              _activeTransition = null;
              InputHelper.InputEnabled = true;
              // Starts any requests that were queued while the transition ran.
              ProcessQueue();
          }
  
          private void ProcessQueue()
          {
              if (_activeTransition == null && _transitionQueue.Count > 0)
              {
                  Tuple<IScreen, IScreenTransitionStrategy> ScreenAndTransition = _transitionQueue.Dequeue();
                  OldScreen = CurrentScreen;
                  CurrentScreen = ScreenAndTransition.Item1;
                  if (OldScreen != null)
                  {
                      // Disabling stops Update from advancing the old screen. The screen keeps
                      // drawing until the transition ends.
                      OldScreen.Enabled = false;
                  }
                  CurrentScreen.Enabled = true;
                  CurrentScreen.Visible = true;
                  if (ScreenAndTransition.Item2 != null)
                  {
                      _activeTransition = ScreenAndTransition.Item2;
                      _activeTransition.Finished += (s, e) => { OnTransitionComplete(); };
                      // Input stays off for the whole transition. DefaultRenderStrategy also skips
                      // the pick buffer while input is off.
                      InputHelper.InputEnabled = false;
                      _activeTransition.Start();
                  }
                  else
                  {
                      // Without a strategy the switch is instant. If there is an old screen, it is
                      // finished like a completed transition, which hides it, turns input on and
                      // continues the queue. For the very first screen there is nothing to hide,
                      // so the queue is processed again directly.
                      if (OldScreen != null)
                          OnTransitionComplete();
                      else
                          ProcessQueue();
                  }
              }
          }
  
          public void ChangeScreen(IScreen NewScreen, IScreenTransitionStrategy Transition)
          {
              _transitionQueue.Enqueue(new Tuple<IScreen, IScreenTransitionStrategy>(NewScreen, Transition));
              ProcessQueue();
          }
  
          public void Draw(GameTime gameTime, SpriteBatch batch)
          {
              if (_activeTransition != null)
              {
                  // Two buffers are borrowed for each transition frame and returned after the
                  // strategy has drawn.
                  RenderTarget2D targetOne = GameBase.GetAuxBuffer();
                  RenderTarget2D targetTwo = GameBase.GetAuxBuffer();
  
                  if (OldScreen != null && OldScreen.Visible)
                      OldScreen.Draw(gameTime, batch, targetOne);
                  if (CurrentScreen != null && CurrentScreen.Visible)
                      CurrentScreen.Draw(gameTime, batch, targetTwo);
                      
                  _activeTransition.Draw(targetOne, targetTwo, batch);
                  GameBase.ReleaseAuxBuffer(targetOne);
                  GameBase.ReleaseAuxBuffer(targetTwo);
              }
              else
              {
                  // CurrentScreen is used without a null check here, so a screen must already have
                  // been set through ChangeScreen before drawing outside a transition.
                  CurrentScreen.Draw(gameTime, batch, GameBase.ScreenBuffer);
              }
          }
  
          public void Update(GameTime gameTime)
          {
              // Updating depends on Enabled, not Visible. After ProcessQueue only the current
              // screen is enabled.
              if (OldScreen != null && OldScreen.Enabled)
              {
                  OldScreen.Update(gameTime);
              }
              if (CurrentScreen != null && CurrentScreen.Enabled)
              {
                  CurrentScreen.Update(gameTime);
              }
          }
          #endregion
  
          #region PRIVATE MEMBERS
  
          private IScreenTransitionStrategy _activeTransition;
  
          Queue<Tuple<IScreen, IScreenTransitionStrategy>> _transitionQueue = new Queue<Tuple<IScreen, IScreenTransitionStrategy>>();
  
          #endregion
      }
  }
