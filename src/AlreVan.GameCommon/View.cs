/*
 * Builds a tree of 2D views, each holding 3D visuals, sprites and child views, positioned relative
 * to its parent. Update walks the tree depth first: the view's own step, then each child, then
 * layout, then bounds, so a parent's size reflects its children's freshly updated sizes. Additions
 * and removals of child views anywhere below are raised again through ViewAdded and ViewRemoved at
 * every ancestor. A layout lock applies to a whole subtree and makes every add, remove or clear
 * throw until it is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    public abstract class View : IView, IAnimatableObject
    {
        #region Events

        public event ViewChanged ViewAdded;
        public event ViewChanged ViewRemoved;

        #endregion

        #region Fields

        private BList<Visual3D> _visuals = Factory<BList<Visual3D>>.Create(100);
        private BList<ISprite> _sprites = Factory<BList<ISprite>>.Create(100);
        /// <summary>
        /// This is the view's own visibility only; ShouldDraw also requires every ancestor to be
        /// drawable.
        /// </summary>
        private bool isVisible = true;
        private BList<IView> _views = Factory<BList<IView>>.Create(10);

        private AnimatableProperty<Vector2> position;
        /// <summary>
        /// Recomputed only in Update, so Width, Height and Size reflect the last Update and not the
        /// current contents.
        /// </summary>
        private Rectangle bounds = new Rectangle();
        /// <summary>
        /// LockLayout sets this and UnlockLayout clears it; while it is set, the add, remove and
        /// clear helpers throw InvalidOperationException.
        /// </summary>
        private bool layoutLocked;

        #endregion

        #region Initialization

        public View()
        {
            position = new AnimatableProperty<Vector2>(Vector2.Zero);
        }

        #endregion

        #region Visuals & Sprites

        public IReadOnlyList<Visual3D> Visuals
        {
            get { return _visuals; }
        }

        public IReadOnlyList<ISprite> Sprites
        {
            get { return _sprites; }
        }

        #endregion

        #region Policies

        public IView Parent { get; set; }


        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public bool ShouldDraw
        {
            // Recurses up the Parent chain, so one hidden ancestor hides the whole subtree.
            get { return IsVisible && (Parent == null || Parent.ShouldDraw); }
        }

        public int ZIndex { get; set; }

        /// <summary>
        /// Position is stored relative to the parent. For example, with the parent at screen
        /// (100,50), setting (130,60) stores (30,10), and the getter adds the parent's position
        /// back.
        /// </summary>
        public Vector2 ScreenPosition
        {
            get
            {
                if (Parent != null)
                {
                    return Parent.ScreenPosition + position.Value;
                }
                else
                {
                    return position.Value;
                }
            }
            set
            {
               position.Value = Parent != null ? value - Parent.ScreenPosition : value;
            }
            
        }

        public Vector2 Position
        {
            get { return position.Value; }
            set { position.Value = value; }
        }

        public float Width
        {
            get { return bounds.Width; }
        }

        public float Height
        {
            get { return bounds.Height; }
        }

        public Vector2 Size
        {
            get { return new Vector2(bounds.Width, bounds.Height); }
        }

        #endregion

        #region Children

        public IReadOnlyList<IView> Views
        {
            get { return _views; }
        }

#endregion

        #region Update

        public void Update(GameTime gameTime)
        {
            UpdateInternal(gameTime);
            for (int i = 0; i < Views.Count; i++)
            {
                Views[i].Update(gameTime);
            }
            // Перетасовка элементов с нужными координатами.
            UpdateLayout();
            // Обновление границ представления, исходя из координат дочерних представлений.
            UpdateBounds();
        }

        /// <summary>
        /// Locks this view and, recursively, each current child; views added later are not locked
        /// by this call.
        /// </summary>
        public void LockLayout()
        {
            layoutLocked = true;
            for (int i = 0; i < Views.Count; i++)
            {
                Views[i].LockLayout();
            }
        }

        public void UnlockLayout()
        {
            layoutLocked = false;
            for (int i = 0; i < Views.Count; i++)
            {
                Views[i].UnlockLayout();
            }
        }

        protected virtual void UpdateInternal(GameTime gameTime)
        {

        }

        /// <summary>
        /// The default layout step only locks the subtree, so after an Update, add and remove calls
        /// throw until UnlockLayout is called on this view or an ancestor.
        /// </summary>
        protected virtual void UpdateLayout()
        {
            LockLayout();
        }

        /// <summary>
        /// Starts from the sprite bounds, then unions in each child's rectangle at its
        /// parent-relative Position, using the child's last computed size truncated to int.
        /// </summary>
        private void UpdateBounds()
        {
            bounds = GenerateBounds();
            for (int i = 0; i < Views.Count; i++)
            {
                bounds = Rectangle.Union(bounds, 
                    new Rectangle(
                        (int)Views[i].Position.X, (int)Views[i].Position.Y,
                        (int)Views[i].Width, (int)Views[i].Height));
            }
        }

        /// <summary>
        /// Rectangle.Union takes the minimum corners and maximum extents, and starting from
        /// Rectangle.Empty keeps the origin inside the result, so one sprite covering (10,10) to
        /// (30,30) yields (0,0,30,30). Origin is a fraction of the unscaled size: Position (50,40),
        /// Origin (0.5,0.5), a size of 20 by 10 and Scale (2,1) give a rectangle at (30,35) sized
        /// 40 by 10.
        /// </summary>
        public Rectangle GenerateBounds()
        {
            Rectangle newBounds = Rectangle.Empty;
            for (int j = 0; j < Sprites.Count; j++)
            {
                ISprite sprite = Sprites[j];
                if (sprite.IncludeInBounds)
                {
                    Rectangle spriteBounds = new Rectangle(
                            (int)(sprite.Position.X - sprite.Origin.X * sprite.Width * sprite.Scale.X),
                            (int)(sprite.Position.Y - sprite.Origin.Y * sprite.Height * sprite.Scale.Y),
                            (int)(sprite.Width * sprite.Scale.X),
                            (int)(sprite.Height * sprite.Scale.Y));
                    newBounds = Rectangle.Union(newBounds, spriteBounds);
                }
            }
            return newBounds;
        }

        #endregion

        #region Utilities

        #region Visuals

        /// <summary>
        /// Adding sets the visual's Parent back-reference and removing clears it; the same pattern
        /// holds for sprites.
        /// </summary>
        protected void AddVisual(Visual3D Visual)
        {
            if (layoutLocked)
            {
                throw new InvalidOperationException("Can't add visuals while updating layout");
            }
            _visuals.Add(Visual);
            Visual.Parent = this;
        }

        protected void RemoveVisual(Visual3D Visual)
        {
            if (layoutLocked)
            {
                throw new InvalidOperationException("Can't remove visuals while updating layout");
            }
            _visuals.Remove(Visual);
            Visual.Parent = null;
        }

        #endregion

        #region Sprites

        protected void AddSprite(ISprite Sprite)
        {
            if (layoutLocked)
            {
                throw new InvalidOperationException("Can't add sprites while updating layout");
            }
            _sprites.Add(Sprite);
            Sprite.Parent = this;
        }

        protected void RemoveSprite(ISprite Sprite)
        {
            if (layoutLocked)
            {
                throw new InvalidOperationException("Can't remove sprites while updating layout");
            }
            _sprites.Remove(Sprite);
            Sprite.Parent = null;
        }
        #endregion

        #region Views

        /// <summary>
        /// ViewAdded is raised for the new child first. This view then subscribes to the child's
        /// own ViewAdded and ViewRemoved, so changes deeper in the subtree are raised here too and
        /// so reach every ancestor.
        /// </summary>
        protected void AddView(IView view)
        {
            if (layoutLocked)
            {
                throw new InvalidOperationException("Can't add views while updating layout");
            }
            _views.Add(view);
            view.Parent = this;
            if (ViewAdded != null)
            {
                ViewAdded(view);
            }
            view.ViewAdded += new ViewChanged(ViewAddedHandler);
            view.ViewRemoved += new ViewChanged(ViewRemovedHandler);
        }

        private void ViewAddedHandler(IView View)
        {
            if (ViewAdded != null)
            {
                ViewAdded(View);
            }
        }

        private void ViewRemovedHandler(IView View)
        {
            if (ViewRemoved != null)
            {
                ViewRemoved(View);
            }
        }
        

        /// <summary>
        /// Removal releases the child's layout lock and detaches the handlers added in AddView.
        /// Detaching with new delegate instances works because delegate equality compares target
        /// and method.
        /// </summary>
        protected void RemoveView(IView viewToRemove)
        {
            if (layoutLocked)
            {
                throw new InvalidOperationException("Can't remove views while updating layout");
            }
            _views.Remove(viewToRemove);
            viewToRemove.Parent = null;
            viewToRemove.UnlockLayout();
            if (ViewRemoved != null)
            {
                ViewRemoved(viewToRemove);
            }
            viewToRemove.ViewAdded -= new ViewChanged(ViewAddedHandler);
            viewToRemove.ViewRemoved -= new ViewChanged(ViewRemovedHandler);
        }

        /// <summary>
        /// Unlocks every child first, then raises ViewRemoved once per child in list order, and
        /// only then empties the list.
        /// </summary>
        public void ClearViews()
        {
            if (layoutLocked)
            {
                throw new InvalidOperationException("Can't clear views while updating layout");
            }

            for (int i = 0; i < _views.Count; i++)
            {
                _views[i].UnlockLayout();
            }

            for (int i = 0; i < _views.Count; i++)
            {
                if (ViewRemoved != null)
                {
                    ViewRemoved(_views[i]);
                }
            }

            _views.Clear();
        }
        #endregion

        #endregion

        #region IAnimatableObject implementation

        /// <summary>
        /// Only Position is exposed, and only as Vector2; any other name or type gives null.
        /// </summary>
        public IAnimatableProperty<T> GetAnimatableProperty<T>(string Name)
        {
            IAnimatableProperty<T> result = null;
            switch (Name)
            {
                case "Position":
                    result = position as IAnimatableProperty<T>;
                    break;
                default:
                    break;
            }
            return result;
        }

        #endregion
    }
}
