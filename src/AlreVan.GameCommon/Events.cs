using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Event Arguments for a collection of Sprites being changed.
    /// </summary>
    public class SpritesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The sprites that were added to the View.
        /// </summary>
        public IEnumerable<ISprite> AddedSprites { get; private set; }
        /// <summary>
        /// The sprites that were removed from the View.
        /// </summary>
        public IEnumerable<ISprite> RemovedSprites { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Added">The sprites that were added to the View.</param>
        /// <param name="Removed">The sprites that were removed from the View.</param>
        public SpritesChangedEventArgs(IEnumerable<ISprite> Added, IEnumerable<ISprite> Removed)
        {
            // The sequences are kept as passed, with no copy or null check, so a lazy query runs
            // again on every enumeration.
            this.AddedSprites = Added;
            this.RemovedSprites = Removed;
        }
    }
    /// <summary>
    /// Event Arguments for a collection of Visuals being changed.
    /// </summary>
    public class VisualsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The visuals that were added to the View.
        /// </summary>
        public IEnumerable<Visual3D> AddedVisuals { get; private set; }
        /// <summary>
        /// The visuals that were removed to the View.
        /// </summary>
        public IEnumerable<Visual3D> RemovedVisuals { get; private set; }

        public VisualsChangedEventArgs(IEnumerable<Visual3D> Added, IEnumerable<Visual3D> Removed)
        {
            // Either argument may be null, since nothing here rejects it; handlers should check
            // both before enumerating.
            this.AddedVisuals = Added;
            this.RemovedVisuals = Removed;
        }
    }
}
