  /*
   * Runs timed gamepad vibration for each logical gamer. StartRumble turns the motors on at once
   * and records an expiry time in game seconds. Update, which has to be called regularly, switches
   * off and forgets every gamer whose expiry has passed. StopAll switches all of them off
   * immediately. Only one expiry is kept per gamer, so starting a new rumble replaces the earlier
   * one.
   */
  using System;
  using System.Collections.Generic;
  using Microsoft.Xna.Framework.Input;
  using Microsoft.Xna.Framework;
  
  namespace AlreVan.GameCommon
  {
      public class Rumble
      {
          private const float DEFAULT_LEFT_MOTOR_SPEED = 0.5f;
          private const float DEFAULT_RIGHT_MOTOR_SPEED = 0.5f;
          private const float MOTOR_OFF = 0f;
  
          /// <summary>
          /// Keyed by the LogicalGamerIndex cast to int. Each value is an absolute expiry time in
          /// TotalGameTime seconds.
          /// </summary>
          private Dictionary<int, double> rumbleExpirations = new Dictionary<int, double>();
  
          public Rumble()
          {
          }
  
          public void StopAll()
          {
              // Turn off vibration and stop all rumbles
              foreach (LogicalGamerIndex lgi in new List<int>(rumbleExpirations.Keys))
              {
                  GamePad.SetVibration(LogicalGamer.GetPlayerIndex(lgi), MOTOR_OFF, MOTOR_OFF);
                  // Removing inside the loop is allowed because the loop runs over a copied key
                  // list, not the dictionary itself.
                  rumbleExpirations.Remove((int)lgi);
              }
          }
  
          public void Update(GameTime gameTime)
          {
              BList<LogicalGamerIndex> keysToDelete = Factory<BList<LogicalGamerIndex>>.Create(rumbleExpirations.Count);
              foreach (int key in rumbleExpirations.Keys)
              {
                  LogicalGamerIndex lgi = (LogicalGamerIndex)key;
                  // Turn off vibration and remove any that have expired
                  double expirationTime = (double)rumbleExpirations[(int)lgi];
                  // Uses a strict comparison. For example, a 0.5 s rumble started at 10.0 s stores
                  // 10.5 and is stopped by the first update whose total time is past 10.5.
                  if (expirationTime < gameTime.TotalGameTime.TotalSeconds)
                  {
                      GamePad.SetVibration(LogicalGamer.GetPlayerIndex(lgi), MOTOR_OFF, MOTOR_OFF);
                      keysToDelete.Add(lgi);
                  }
              }
              foreach (LogicalGamerIndex lgi in keysToDelete)
              {
                  // Don't actually do the remove until we're done iterating
                  rumbleExpirations.Remove((int)lgi);
              }
              keysToDelete.Dispose();
          }
  
          public void StartRumble(GameTime currentGameTime, LogicalGamerIndex logicalGamerIndex, double duration)
          {
              // Runs both motors at half speed.
              StartRumble(currentGameTime, logicalGamerIndex, duration, DEFAULT_LEFT_MOTOR_SPEED, DEFAULT_RIGHT_MOTOR_SPEED);
          }
  
          public void StartRumble(GameTime currentGameTime, LogicalGamerIndex logicalGamerIndex, double duration, float leftMotorSpeed, float rightMotorSpeed)
          {
              // With a null game time the call does nothing: no expiry is recorded and the motors
              // are not touched.
              if (currentGameTime != null)
              {
                  // Removing an existing entry first restarts the timer, so a second call for the
                  // same gamer sets a new expiry instead of failing on a duplicate key.
                  if (rumbleExpirations.ContainsKey((int)logicalGamerIndex))
                  {
                      rumbleExpirations.Remove((int)logicalGamerIndex);
                  }
                  rumbleExpirations.Add((int)logicalGamerIndex, currentGameTime.TotalGameTime.TotalSeconds + duration);
                  GamePad.SetVibration(LogicalGamer.GetPlayerIndex(logicalGamerIndex), leftMotorSpeed, rightMotorSpeed);
              }
          }
      }
  }
