using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Utility functions shared by the framework and the games: starting the game, loading content,
    /// storage, and a few small helpers.
    /// </summary>
    public static class MotiveUtil
    {
        #region Running the Game

        /// <summary>
        /// Hands the command line to Steam (it carries lobby and server invites) and runs the game
        /// with the given controller until it exits.
        /// </summary>
        public static void Run<TGameData, TGameSettings, TPlayerData>(string[] args, GameController<TGameData, TGameSettings, TPlayerData> controller)
            where TGameData : IGameData<TGameSettings, TPlayerData>, IGameData, new()
            where TGameSettings : IGameSettings, new()
            where TPlayerData : IPlayerData, new()
        {
            // Steam reads the command line before the game is created.
            Steamworks.Steam.ParseCommandLine(args);

            using (Game<TGameData, TGameSettings, TPlayerData> game = new Game<TGameData, TGameSettings, TPlayerData>(controller))
            {
                game.Run();
            }
        }

        #endregion

        #region Content

        private static ContentManager _contentManager;
        private static Thread _contentThread;
        private static ThreadLocal<ContentManager> _threadContentManagers;
        private static Dictionary<string, object> _loadedContent = new Dictionary<string, object>();
        private static readonly object _loadedContentLock = new object();

        /// <summary>
        /// Tells MotiveUtil which content manager to load through.  It must be called from the
        /// game's thread; other threads (such as the loading screen's) load through content managers
        /// of their own, so no content manager is ever used by two threads.
        /// </summary>
        public static void SetContentManager(ContentManager contentManager)
        {
            // This must be called on the game's thread before LoadContent. That thread uses this
            // manager; every other thread gets its own, built from the same services and root
            // directory.
            _contentManager = contentManager;
            _contentThread = Thread.CurrentThread;
            _threadContentManagers = new ThreadLocal<ContentManager>(
                () => new ContentManager(contentManager.ServiceProvider, contentManager.RootDirectory));
        }

        /// <summary>
        /// The full path of the folder content is loaded from.
        /// </summary>
        public static string ContentDirectory
        {
            get { return Path.Combine(AppContext.BaseDirectory, _contentManager.RootDirectory); }
        }

        /// <summary>
        /// Loads an asset once; later calls, from any thread, get the same object.  A <see cref="Font"/>
        /// is the folder of SpriteFonts of that name.
        /// </summary>
        public static T LoadContent<T>(string assetName)
        {
            // The key is the type plus the asset name with backslashes turned into forward
            // slashes. So "a\b" and "a/b" share one entry, while the same name loaded as two types
            // gives two entries.
            string key = typeof(T).FullName + ":" + assetName.Replace('\\', '/');
            object asset;

            lock (_loadedContentLock)
            {
                if (_loadedContent.TryGetValue(key, out asset))
                    return (T)asset;
            }

            // The lock is not held while loading, so one slow load does not hold up other threads.
            if (typeof(T) == typeof(Font))
            {
                asset = new Font(assetName);
            }
            else
            {
                ContentManager contentManager = Thread.CurrentThread == _contentThread ? _contentManager : _threadContentManagers.Value;
                asset = contentManager.Load<T>(assetName);
            }

            // If another thread stored this asset while it was loading, that copy wins, so every
            // caller gets the same object.
            lock (_loadedContentLock)
            {
                object loadedMeanwhile;
                if (_loadedContent.TryGetValue(key, out loadedMeanwhile))
                    asset = loadedMeanwhile;
                else
                    _loadedContent[key] = asset;
            }
            return (T)asset;
        }

        private static BasicEffect _unusedParameters;

        /// <summary>
        /// Gets a parameter of an effect.  When the effect does not use a parameter of that name, a
        /// stand-in parameter is returned so that setting it has no effect: a 4x4 matrix for the
        /// transforms of the default game effect (World, View, Projection), else a four-float vector,
        /// which takes a float, a Vector3 or a Vector4.
        /// </summary>
        public static EffectParameter GetEffectParameter(Effect effect, string parameterName)
        {
            EffectParameter parameter = effect.Parameters[parameterName];
            if (parameter == null)
            {
                // One BasicEffect, made on the device of the first effect that needs it, serves
                // every missing parameter.
                if (_unusedParameters == null)
                    _unusedParameters = new BasicEffect(effect.GraphicsDevice);

                bool isTransform = parameterName == "World" || parameterName == "View" || parameterName == "Projection";
                // Transform names map to a matrix parameter; every other name maps to a vector
                // parameter.
                parameter = _unusedParameters.Parameters[isTransform ? "World" : "DiffuseColor"];
            }
            return parameter;
        }

        #endregion

        #region Storage

        /// <summary>
        /// Asks the player for a storage device, unless one is already chosen and connected, in which
        /// case the callback runs at once (with a null result, so it keeps GameBase.StorageDevice).
        /// </summary>
        public static void BeginShowStorageDeviceSelectorWithPossibleAlert(AsyncCallback callback)
        {
            // When a connected device is already chosen, the callback runs at once on this thread
            // with a null IAsyncResult.
            if (GameBase.StorageDevice != null && GameBase.StorageDevice.IsConnected)
            {
                callback(null);
            }
            else
            {
                // The selector is shown only after the guide has closed.
                GuideUtil.WaitUntilGuideIsNotVisible();
                StorageDevice.BeginShowSelector(callback, null);
            }
        }

        /// <summary>
        /// Opens the named container of a storage device and waits until it is open.
        /// </summary>
        public static StorageContainer OpenContainer(StorageDevice storageDevice, string containerName)
        {
            IAsyncResult result = storageDevice.BeginOpenContainer(containerName, null, null);
            // This blocks the calling thread until the container is open.
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = storageDevice.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            return container;
        }

        /// <summary>
        /// Tells the player the storage device went away while the game was using it.
        /// </summary>
        public static void MessageBox_MemoryUnitYanked()
        {
            // Clearing the device makes the next storage request ask the player again.
            GameBase.StorageDevice = null;
            MessageBoxUtil.Notify("The storage device was removed or could not be used.\n\nPlease choose a storage device and try again.", 4000);
        }

        #endregion

        #region Input

        /// <summary>
        /// True when the key is down together with either Alt key.
        /// </summary>
        public static bool AltComboPressed(KeyboardState keyState, Keys key)
        {
            return (keyState.IsKeyDown(Keys.LeftAlt) || keyState.IsKeyDown(Keys.RightAlt)) && keyState.IsKeyDown(key);
        }

        #endregion

        #region Screen

        /// <summary>
        /// The title safe area of the viewport, scaled to the game's layout coordinates
        /// (GameBase.TargetScreenSize), which all screens and views are laid out in.
        /// </summary>
        public static Rectangle GetTitleSafeArea_WithWindowsScaling()
        {
            Viewport viewport = GameBase.GraphicsDevice.Viewport;
            Rectangle titleSafe = viewport.TitleSafeArea;

            // Example: a 1920 by 1080 viewport with a 1280 by 720 target gives a scale of 2/3. A
            // safe area at X 96 with width 1728 becomes X 64 with width 1152.
            float scaleX = (float)GameBase.TargetScreenSize.Width / viewport.Width;
            float scaleY = (float)GameBase.TargetScreenSize.Height / viewport.Height;

            // The result is measured from the viewport's own top-left corner.
            return new Rectangle(
                (int)Math.Round((titleSafe.X - viewport.X) * scaleX),
                (int)Math.Round((titleSafe.Y - viewport.Y) * scaleY),
                (int)Math.Round(titleSafe.Width * scaleX),
                (int)Math.Round(titleSafe.Height * scaleY));
        }

        #endregion

        #region Purchasing

        /// <summary>
        /// The game is bought through the Steam store, which opens in the Steam overlay: a player can
        /// buy when Steam runs and its overlay is enabled.
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex playerIndex)
        {
            // All three must hold: Steam is initialized, it is not in DRM-free mode, and the
            // overlay is enabled.
            return Steamworks.Steam.HasInitialized && !Steamworks.Steam.IsDrmFreeMode && Steamworks.Steam.IsOverlayEnabled();
        }

        #endregion

        #region Misc

        /// <summary>
        /// The MD5 hash of the text (UTF-8) as lower-case hexadecimal.
        /// </summary>
        public static string MD5(string text)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                for (int i = 0; i < hash.Length; i++)
                {
                    // Each byte becomes two lower-case digits, so 16 bytes give 32 characters.
                    hex.Append(hash[i].ToString("x2"));
                }
                return hex.ToString();
            }
        }

        /// <summary>
        /// All the values of an enum type.
        /// </summary>
        public static Enum[] GetEnumValues(Type enumType)
        {
            Array values = Enum.GetValues(enumType);
            Enum[] result = new Enum[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Values are boxed as Enum, so values of any enum type fit in one array.
                result[i] = (Enum)values.GetValue(i);
            }
            return result;
        }

        #endregion
    }
}
