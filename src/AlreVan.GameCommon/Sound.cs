  /*
   * Plays sound effects and looping music. Each HiveSound value is mapped to a content asset path
   * and loaded through MotiveUtil. Effects play once at the stored effects volume. Music instances
   * are cached per song, so repeated requests reuse or resume the same looping instance, or
   * recreate it when forced. Both volumes are saved in the persistent key-value store, clamped to
   * 0–1, and changing the music volume also updates every tracked music instance.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Media;
  using Microsoft.Xna.Framework;
  
  namespace AlreVan.GameCommon
  {
      /// <summary>
      /// Centralized container for any game sounds.
      /// </summary>
      public static class Sound
      {
          /// <summary>
          /// When true, PlayMusic neither loads nor plays anything and its returned instance stays
          /// null.
          /// </summary>
          private static bool _disabled = false;
  
          /// <summary>
          /// Holds one looping instance per song, so a later request finds the existing instance
          /// instead of loading the asset again.
          /// </summary>
          private static Dictionary<HiveSound, SoundEffectInstance> _songLookup = new Dictionary<HiveSound, SoundEffectInstance>();
          /// <summary>
          /// The instances that MusicVolume pushes new volumes to. PlayMusic appends on every call,
          /// so the same instance can appear more than once.
          /// </summary>
          private static List<SoundEffectInstance> musicEffects = new List<SoundEffectInstance>();
  
          #region Private Functions
  
          /// <summary>
          /// Returns null for NONE and for any value without a case.
          /// </summary>
          private static String MapAudio(HiveSound SoundID)
          {
              String retVal = null;
              switch (SoundID)
              {
                  #region Force Mapped Sounds (derived from defs)
                  case HiveSound.Forbidden: retVal = "Audio\\clear_illegal"; break;
                  case HiveSound.Game_Start: retVal = "Audio\\gamestart"; break;
                  case HiveSound.Insect_Move: retVal = "Audio\\insect_move"; break;
                  case HiveSound.Loss: retVal = "Audio\\loss"; break;
                  case HiveSound.Menu_Click: retVal = "Audio\\menu_click"; break;
                  case HiveSound.Music_Ambiance: retVal = "Audio\\swamp_ambiance"; break;
                  case HiveSound.Music_Game: retVal = "Audio\\rainforest_music"; break;
                  case HiveSound.Navigate: retVal = "Audio\\navigate_1"; break;
                  case HiveSound.Notification: retVal = "Audio\\notification_bubble"; break;
                  case HiveSound.Pause: retVal = "Audio\\pause"; break;
                  // Placing a tile reuses the insect movement sound.
                  case HiveSound.Place_Tile: retVal = "Audio\\insect_move"; break;
                  case HiveSound.Quick_Match: retVal = "Audio\\levelup"; break;
                  case HiveSound.Tie: retVal = "Audio\\tie"; break;
                  case HiveSound.Win: retVal = "Audio\\win"; break;
                  case HiveSound.NONE: break;
                  #endregion
              }
  
              return retVal;
          }
  
          #endregion Private Functions
  
          #region Public Functions
  
          /// <summary>
          /// Defaults to 1 when nothing is stored. Setting clamps the value, so 1.4 is saved as 1
          /// and -0.2 as 0.
          /// </summary>
          public static float EffectsVolume { get { return PersistentKeyValueStore.GetSingleton().GetFloat("EffectsVolume", 1); } set { PersistentKeyValueStore.GetSingleton().Set("EffectsVolume", Math.Min(1f, Math.Max(0f, value))); } }
  
          public static float MusicVolume { 
              get { return PersistentKeyValueStore.GetSingleton().GetFloat("MusicVolume", 1); }
              // The comparison uses the raw value. Setting 1.5 while 1 is stored still passes the
              // check, is clamped back to 1, and is written again.
              set { if (MusicVolume != value) 
                  {
                      float realValue = Math.Min(1f, Math.Max(0f, value));
                      for (int i = 0; i < musicEffects.Count; i++)
                      {
                          musicEffects[i].Volume = realValue;
                      }
                      PersistentKeyValueStore.GetSingleton().Set("MusicVolume", realValue); 
                  } 
              }
          }
  
          public static void PlayEffect(HiveSound soundEffect)
          {
              // Loads the mapped asset on every call and plays it at the current effects volume
              // with no pitch or pan change.
              SoundEffect sef = MotiveUtil.LoadContent<SoundEffect>(MapAudio(soundEffect));
              sef.Play(EffectsVolume, 0.0f, 0.0f); 
          }
  
          public static SoundEffectInstance PlayMusic(HiveSound song, bool forceRestart)
          {
              SoundEffectInstance sef = null;
              if (!_disabled)
              {
                  try
                  {
                      // On the first request for a song, creates a looping instance at the stored
                      // music volume, caches it and starts it.
                      if (!_songLookup.TryGetValue(song, out sef))
                      {
                          sef = MotiveUtil.LoadContent<SoundEffect>(MapAudio(song)).CreateInstance();
                          sef.IsLooped = true;
                          sef.Volume = MusicVolume;
                          _songLookup[song] = sef;
                          sef.Play(); 
                      }
                      else if (forceRestart)
                      {
                          // On a forced restart, stops the cached instance immediately if it is
                          // playing, disposes it and drops it from the volume list. A fresh
                          // instance is then built, cached and started from the beginning.
                          if (!sef.IsDisposed && sef.State == SoundState.Playing)
                          {
                              sef.Stop(true);
                          }
                          sef.Dispose();
                          musicEffects.RemoveAll(x => x == sef);
                          sef = MotiveUtil.LoadContent<SoundEffect>(MapAudio(song)).CreateInstance();
                          sef.IsLooped = true;
                          sef.Volume = MusicVolume;
                          _songLookup[song] = sef;
                          sef.Play();
                      }
                      else if (sef.State == SoundState.Paused)
                      {
                          // A paused cached song resumes at the current music volume. A cached
                          // song that is playing or stopped, without forceRestart, is returned as
                          // it is.
                          sef.Volume = MusicVolume;
                          sef.Resume();
                      }
                  }
                  catch (ArgumentException e)
                  {
                      // A missing asset is logged as fatal, and the exception is thrown again to
                      // the caller.
                      Logger.log(LogLevel.FATAL, "Code tried to play a song that does not exist: \"" + song.ToString() + "\".");
                      throw e;
                  }
              }
              musicEffects.Add(sef);
              return sef;
          }
  
          public static void UnitTestHiveSounds()
          {
              // Plays every HiveSound value four times in a row through PlayEffect.
              Enum[] values = MotiveUtil.GetEnumValues(typeof(HiveSound));
              foreach (Enum e in values)
              {
                  Sound.PlayEffect((HiveSound)e);
                  Sound.PlayEffect((HiveSound)e);
                  Sound.PlayEffect((HiveSound)e);
                  Sound.PlayEffect((HiveSound)e);
              }
          }
  
          #endregion Public Functions
      }
  }
