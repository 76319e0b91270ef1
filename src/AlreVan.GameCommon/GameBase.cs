/*
 * Holds game-wide state for the whole program in one static class: the current game, graphics and
 * storage devices, settings, cursor, FXAA effect, animation and highscore services, plus a set of
 * off-screen render targets. The render targets take their size from the back-buffer width, with a
 * 16:9 height. InitRenderTargets, or Resize, must run after GraphicsDevice is assigned and again
 * whenever the back buffer changes. Extra scratch targets come from a small pool: GetAuxBuffer
 * takes one and ReleaseAuxBuffer puts it back for reuse.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;


using KonamiCodeXna;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// This is a static class that all games should have and initialize as the first thing in the constructor
    /// </summary>
    public static class GameBase
    {
        /// <summary>
        /// Backing field for SafeToLoadContent. It starts false and stays false until a caller sets
        /// the property.
        /// </summary>
        private static bool safeToLoadContent = false;

        #region public properties

        public static IGame Game
        {
            get;
            set;
        }

        public static bool SafeToLoadContent
        {
            get { return safeToLoadContent; }
            set { safeToLoadContent = value; }
        }

        /// <summary>
        /// Read-only: returns the fixed targetSize of 1280 by 720, which nothing in this class
        /// changes.
        /// </summary>
        public static Size TargetScreenSize
        {
            get
            {
                return targetSize;
            }
        }

        public static bool UseFXAA
        {
            get;
            set;
        }

        public static Effect AntialiasEffect
        {
            get;
            set;
        }

        public static GraphicsDevice GraphicsDevice
        {
            get;
            set;
        }

        public static StorageDevice StorageDevice
        {
            get;
            set;
        }

        public static Settings Settings
        {
            get;
            set;
        }

        #endregion

        #region internals
    
        /// <summary>
        /// Width of every off-screen buffer, read straight from the current back buffer, so
        /// GraphicsDevice must be set before any render target is built.
        /// </summary>
        internal static int OutputWidth
        {
            get
            {
                return GraphicsDevice.PresentationParameters.BackBufferWidth;
            }
        }

        /// <summary>
        /// Height comes from the back-buffer width at a 16:9 ratio, not from the back-buffer
        /// height. For a width of 1280, 1280 / 16 = 80 and 80 * 9 = 720. For 1366, 85.375 * 9 =
        /// 768.375, which rounds to 768.
        /// </summary>
        internal static int OutputHeight
        {
            get
            {
                return (int)Math.Round(
                                        ((float)GraphicsDevice.PresentationParameters.BackBufferWidth / 16.0f)
                                        *
                                        9.0f
                                    );
            }
        }

        /// <summary>
        /// This service and the two below can be read anywhere but only assigned from inside this
        /// assembly.
        /// </summary>
        public static Microsoft.Xna.Framework.Steam.GamerServices.GamerServicesComponent GamerServices
        {
            get;
            internal set;
        }

        public static AlreVan.GameCommon.Animations.AnimationManager AnimationManager
        {
            get;
            internal set;
        }

        public static Highscores2.IScoreStorage HighscoresStorage
        {
            get;
            internal set;
        }

        public static Highscores2.WebNetwork HighscoresNetworking
        {
            get;
            internal set;
        }

        #endregion

        private static Size targetSize = new Size(1280, 720);

        #region public properties

        public static Cursor Cursor
        {
            get;
            set;
        }

        public static RenderTarget2D PickBuffer
        {
            get;
            private set;
        }

        public static RenderTarget2D ScreenBuffer
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Rebuilds the buffers against the new back-buffer size by deferring to InitRenderTargets.
        /// </summary>
        public static void Resize()
        {
            InitRenderTargets();
        }

        /// <summary>
        /// Replaces PickBuffer, ScreenBuffer and each pooled aux buffer with new targets of
        /// OutputWidth by OutputHeight. They use the back buffer's color and depth formats, no
        /// mipmaps, no multisampling and PreserveContents usage.
        /// </summary>
        public static void InitRenderTargets()
        {
            Logger.log(LogLevel.INFO, "Initing Render Targets.");

            // Disposing before reassigning frees the old targets' GPU resources. The null checks
            // cover the first call, when no targets exist yet.
            if (PickBuffer != null)
                PickBuffer.Dispose();
            if (ScreenBuffer != null)
                ScreenBuffer.Dispose();

            // Create new render targets.
            PickBuffer = new RenderTarget2D(GraphicsDevice, OutputWidth, OutputHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, GraphicsDevice.PresentationParameters.DepthStencilFormat, 0, RenderTargetUsage.PreserveContents);
            ScreenBuffer = new RenderTarget2D(GraphicsDevice, OutputWidth, OutputHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, GraphicsDevice.PresentationParameters.DepthStencilFormat, 0, RenderTargetUsage.PreserveContents);

            // Only buffers in the available pool are replaced, each in its own slot, so the pool
            // keeps its count.
            for (int i = 0; i < availableAuxBuffers.Count; i++)
            {
                availableAuxBuffers[i].Dispose();
                availableAuxBuffers[i] = new RenderTarget2D(GraphicsDevice, OutputWidth, OutputHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, GraphicsDevice.PresentationParameters.DepthStencilFormat, 0, RenderTargetUsage.PreserveContents);
            }

            Logger.log(LogLevel.INFO, "Render Targets successfully inited.");
        }

        // This is cached memory and will mostly have garbage in it
        static private List<RenderTarget2D> availableAuxBuffers = new List<RenderTarget2D>();
        /// <summary>
        /// Buffers currently handed out by GetAuxBuffer. ReleaseAuxBuffer takes them off this list
        /// and returns them to availableAuxBuffers.
        /// </summary>
        static private List<RenderTarget2D> inUseAuxBuffers = new List<RenderTarget2D>();

        /// <summary>
        /// Hands out a scratch render target. It reuses the most recently released one, taken from
        /// the end of the pool list. When the pool is empty it creates a new full-size target.
        /// Callers should hand it back through ReleaseAuxBuffer.
        /// </summary>
        public static RenderTarget2D GetAuxBuffer()
        {
            RenderTarget2D newAux = null;
            if (availableAuxBuffers.Count > 0)
            {
                newAux = availableAuxBuffers[availableAuxBuffers.Count - 1];
                availableAuxBuffers.RemoveAt(availableAuxBuffers.Count - 1);
            }
            else
            {
                newAux = new RenderTarget2D(GraphicsDevice, OutputWidth, OutputHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, GraphicsDevice.PresentationParameters.DepthStencilFormat, 0, RenderTargetUsage.PreserveContents);
            }
            inUseAuxBuffers.Add(newAux);
            return newAux;
        }

        /// <summary>
        /// Puts a buffer back into the pool. Both checks make a second release of the same buffer
        /// harmless: it leaves the in-use list at most once and never enters the pool twice. A
        /// buffer that did not come from GetAuxBuffer is also accepted into the pool.
        /// </summary>
        public static void ReleaseAuxBuffer(RenderTarget2D Released)
        {
            if (inUseAuxBuffers.Contains(Released))
            {
                inUseAuxBuffers.Remove(Released);
            }
            if (!availableAuxBuffers.Contains(Released))
            {
                availableAuxBuffers.Add(Released);
            }
        }
    }
}
