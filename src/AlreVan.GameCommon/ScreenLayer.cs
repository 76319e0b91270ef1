using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// One layer of a screen (background, content, foreground, or the dialogs): a list of views,
    /// drawn through the layer's render strategy with the layer's camera.
    /// </summary>
    /// <remarks>
    /// Views are drawn in order of their ZIndex (views of equal ZIndex in the order they were
    /// added); a view's own sprites and visuals come before those of its child views.  3D visuals
    /// that are see-through (Opacity below 1) come after the opaque ones, farthest from the camera
    /// first, so one in front of another blends over it rather than hiding it (and its PickID);
    /// those that are AlwaysOnTop are drawn after all the others.
    /// </remarks>
    public class ScreenLayer<TGameData, TGameSettings, TPlayerData> : IScreenLayer<TGameData, TGameSettings, TPlayerData>
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        #region Fields

        private BList<IView> views = new BList<IView>();
        private List<IView> updatingViews = new List<IView>();
        private BList<ISprite> sprites = new BList<ISprite>();
        private BList<Visual3D> visuals = new BList<Visual3D>();
        private List<Visual3D> seeThroughVisuals = new List<Visual3D>();
        private List<Visual3D> onTopVisuals = new List<Visual3D>();
        private bool orderViewsByZIndex;

        #endregion

        #region Construction

        public ScreenLayer(IScreen<TGameData, TGameSettings, TPlayerData> Screen)
            : this(Screen, true)
        {
        }

        /// <param name="OrderViewsByZIndex">
        /// False keeps the layer's own views in the order they were added (used for dialogs, which
        /// stack in the order they are shown).
        /// </param>
        internal ScreenLayer(IScreen<TGameData, TGameSettings, TPlayerData> Screen, bool OrderViewsByZIndex)
        {
            this.Screen = Screen;
            this.orderViewsByZIndex = OrderViewsByZIndex;
            // Used until RenderStrategy is replaced; Draw calls whatever strategy is set, so it
            // must not be set to null.
            this.RenderStrategy = new DefaultRenderStrategy();
        }

        #endregion

        #region Properties

        public Camera Camera { get; set; }

        public IScreenLayerRenderStrategy RenderStrategy { get; set; }

        public IScreen<TGameData, TGameSettings, TPlayerData> Screen { get; private set; }

        IScreen IScreenLayer.Screen
        {
            get { return Screen; }
        }

        public IReadOnlyList<IView> Views
        {
            get { return views; }
        }

        /// <summary>
        /// Looks only at the layer's own views, so an empty layer never draws.
        /// </summary>
        public bool ShouldDraw
        {
            get
            {
                for (int i = 0; i < views.Count; i++)
                {
                    if (views[i].ShouldDraw)
                        return true;
                }
                return false;
            }
        }

        #endregion

        #region Views

        public void AddView(IView View)
        {
            views.Add(View);
        }

        public void RemoveView(IView View)
        {
            // Only a view that was in the layer is unlocked; removing any other view does nothing.
            if (views.Remove(View))
            {
                View.UnlockLayout();
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the views (each lays itself out at the end of its update), then the camera, so
        /// its view and projection follow what the views did this frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // A view's update may add or remove views of this layer.
            updatingViews.Clear();
            // Updates a snapshot: a view added during this loop first updates next frame, and one
            // removed still updates this frame.
            updatingViews.AddRange(views);
            for (int i = 0; i < updatingViews.Count; i++)
            {
                updatingViews[i].Update(gameTime);
            }

            if (Camera != null)
            {
                Camera.Update(gameTime);
            }
        }

        /// <summary>
        /// Ends the layout pass, so views may be added to and removed from the views again.
        /// </summary>
        internal void UnlockLayout()
        {
            for (int i = 0; i < views.Count; i++)
            {
                views[i].UnlockLayout();
            }
        }

        public void Draw(GameTime gameTime, RenderTarget2D target, SpriteBatch batch)
        {
            // Rebuilt every draw, so a view hidden or removed since the last frame drops out.
            sprites.Clear();
            visuals.Clear();
            seeThroughVisuals.Clear();
            onTopVisuals.Clear();

            // Only the layer's own views may skip the ZIndex order; children are always ordered
            // (see Collect).
            List<IView> ordered = Ordered(views, orderViewsByZIndex);
            for (int i = 0; i < ordered.Count; i++)
            {
                Collect(ordered[i]);
            }
            if (Camera != null)
            {
                Vector3 eye = Camera.Position;
                // Farthest first, by squared distance, which gives the same order without square
                // roots: at distances 2 and 5 the squares are 4 and 25, so the one at 5 draws
                // first. List.Sort is not stable, so visuals at equal distance may swap. Without a
                // camera they keep collection order.
                seeThroughVisuals.Sort((a, b) => Vector3.DistanceSquared(b.BoundingSphere.Center, eye).CompareTo(Vector3.DistanceSquared(a.BoundingSphere.Center, eye)));
            }
            // Final order: opaque, then see-through, then always-on-top, which keep their
            // collection order.
            visuals.AddRange(seeThroughVisuals);
            visuals.AddRange(onTopVisuals);

            // Stops at the first PickID found; tells the render strategy whether anything drawn
            // can be picked.
            bool hasPickables = false;
            for (int i = 0; i < sprites.Count && !hasPickables; i++)
                hasPickables = sprites[i].PickID.HasValue;
            for (int i = 0; i < visuals.Count && !hasPickables; i++)
                hasPickables = visuals[i].PickID.HasValue;

            // The state 3D visuals expect; SpriteBatch sets its own state for the sprites.
            GraphicsDevice device = GameBase.GraphicsDevice;
            // Set on every draw, because SpriteBatch changes these device states when it draws.
            device.BlendState = BlendState.AlphaBlend;
            device.DepthStencilState = DepthStencilState.Default;
            device.RasterizerState = RasterizerState.CullCounterClockwise;

            RenderStrategy.Draw(gameTime, batch, Camera, target, hasPickables, sprites, visuals);
        }

        #endregion

        #region Controls

        /// <summary>
        /// Adds the controls of the layer's drawn views to Controls, in drawing order.
        /// </summary>
        internal void CollectControls(List<IControl> Controls)
        {
            // Same order as Draw, so controls come in drawing order; hidden views and all their
            // children are left out.
            List<IView> ordered = Ordered(views, orderViewsByZIndex);
            for (int i = 0; i < ordered.Count; i++)
            {
                CollectControls(ordered[i], Controls);
            }
        }

        internal static void CollectControls(IView View, List<IControl> Controls)
        {
            if (!View.ShouldDraw)
                return;

            IControl control = View as IControl;
            if (control != null)
                Controls.Add(control);

            // Children are always ordered by ZIndex, even on a layer that keeps its own views in
            // added order.
            List<IView> children = Ordered(View.Views, true);
            for (int i = 0; i < children.Count; i++)
            {
                CollectControls(children[i], Controls);
            }
        }

        #endregion

        #region Private Helpers

        private void Collect(IView View)
        {
            if (!View.ShouldDraw)
                return;

            for (int i = 0; i < View.Visuals.Count; i++)
            {
                Visual3D visual = View.Visuals[i];
                if (visual.ShouldDraw)
                {
                    // AlwaysOnTop wins over Opacity: a see-through visual that is always on top
                    // goes with the on-top ones.
                    if (visual.AlwaysOnTop)
                        onTopVisuals.Add(visual);
                    else if (visual.Opacity < 1f)
                        seeThroughVisuals.Add(visual);
                    else
                        visuals.Add(visual);
                }
            }

            // Only this view's sprites are sorted, so earlier views' sprites stay ahead whatever
            // their ZIndex: a view's sprite at ZIndex 5 still draws before a later view's sprite
            // at ZIndex 1.
            int firstSprite = sprites.Count;
            for (int i = 0; i < View.Sprites.Count; i++)
            {
                if (View.Sprites[i].ShouldDraw)
                    sprites.Add(View.Sprites[i]);
            }
            SortByZIndex(sprites, firstSprite);

            // Children come after this view's own sprites and visuals.
            List<IView> children = Ordered(View.Views, true);
            for (int i = 0; i < children.Count; i++)
            {
                Collect(children[i]);
            }
        }

        /// <summary>
        /// The views, stably ordered by ZIndex if asked to.
        /// </summary>
        private static List<IView> Ordered(IReadOnlyList<IView> Views, bool ByZIndex)
        {
            List<IView> ordered = new List<IView>(Views.Count);
            for (int i = 0; i < Views.Count; i++)
            {
                ordered.Add(Views[i]);
            }
            if (ByZIndex)
            {
                // Insertion sort: stable, and the lists are short and nearly always in order.
                for (int i = 1; i < ordered.Count; i++)
                {
                    IView view = ordered[i];
                    int j = i - 1;
                    // Strictly greater, so views of equal ZIndex keep the order they were added
                    // in.
                    while (j >= 0 && ordered[j].ZIndex > view.ZIndex)
                    {
                        ordered[j + 1] = ordered[j];
                        j--;
                    }
                    ordered[j + 1] = view;
                }
            }
            return ordered;
        }

        /// <summary>
        /// Stably sorts the sprites from index First on by their ZIndex.
        /// </summary>
        private static void SortByZIndex(BList<ISprite> Sprites, int First)
        {
            for (int i = First + 1; i < Sprites.Count; i++)
            {
                ISprite sprite = Sprites[i];
                int j = i - 1;
                // Never moves a sprite below First.
                while (j >= First && Sprites[j].ZIndex > sprite.ZIndex)
                {
                    Sprites[j + 1] = Sprites[j];
                    j--;
                }
                Sprites[j + 1] = sprite;
            }
        }

        #endregion
    }
}
