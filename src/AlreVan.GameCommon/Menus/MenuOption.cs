  /*
   * Base class for a menu entry. It owns a small view holding two sprites: a cursor overlay shown
   * while the option is hovered, and a transparent sprite carrying the option's pick color.
   * UpdateVisuals stretches both sprites to Width and Height and syncs their visibility and pick
   * color with the current state, so it has to run after any of those values change. SetSelected
   * passes a selection to the optional handler and then to the OnSelected hook, but only while the
   * option is enabled.
   */
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  
  namespace AlreVan.GameCommon.Menus
  {
      public abstract class MenuOption
      {
          #region PUBLIC DELEGATE TYPES
  
          public delegate void SelectedHandler(LogicalGamerIndex lgi);
  
          #endregion
  
          #region PUBLIC DATA FIELDS
  
          /// <summary>
          /// Works together with IsHovered: UpdateVisuals shows the cursor sprite only when both
          /// are true.
          /// </summary>
          public bool drawHoverHighlight;
  
          #endregion
  
          #region Private Members
  
          private bool isHovered;
          private SelectedHandler onSelectedHandler;
          protected Sprite hoverSprite;
          protected Sprite pickableSprite;
  
          #endregion
  
          #region PUBLIC PROPERTIES
  
          public virtual bool CanSelect { get { return true; } }
          public bool IsEnabled { get; set; }
          public virtual bool IsHovered { get { return isHovered; } set { isHovered = value; } }
          public Vector2 Position { get { return View.Position; } set { View.Position = value; } }
          public int Width { get; set; }
          public int Height { get; set; }
          /// <summary>
          /// The value reaches the pickable sprite only when UpdateVisuals runs. A null value
          /// leaves the option with no pick identity.
          /// </summary>
          public Color? PickID { get { return color; } set {color = value;} }
          public int ItemIndex { get; set; }
          public SimpleView View { get; private set; }
  
          private Color? color = null;
  
          #endregion
  
          #region Constructor
  
          public MenuOption()
              : this(null)
          {
          }
  
          public MenuOption(SelectedHandler onSelectedDelegate)
          {
              View = new SimpleView();
  
              hoverSprite = new Sprite();
              hoverSprite.Texture = new ResourceTextureResolver("Textures/menu_cursor_overlay");
              pickableSprite = new Sprite();
              pickableSprite.Texture = new ResourceTextureResolver("Textures/emptywhite");
              // PickID is still null here, so the sprite starts unpickable until UpdateVisuals
              // copies an assigned color into it.
              pickableSprite.PickID = this.PickID;
              // Fully transparent, so it adds no visible pixels and only carries the pick color
              // over the option's area.
              pickableSprite.Color = Color.Transparent;
  
              this.IsEnabled = true;
              this.isHovered = false;
              this.onSelectedHandler = onSelectedDelegate;
  
              View.AddVisual(hoverSprite);
              View.AddVisual(pickableSprite);
          }
  
          #endregion
  
          #region PUBLIC METHODS
  
          public void SetSelected(LogicalGamerIndex lgi)
          {
              if (IsEnabled)
              {
                  // The handler is optional. The parameterless constructor passes null, and then
                  // only OnSelected runs.
                  if (onSelectedHandler != null)
                  {
                      onSelectedHandler(lgi);
                  }
                  OnSelected();
              }
          }
  
          /// <summary>
          /// Called by SetSelected; meant to be implemented by children to easily do intialization of derived classes
          /// </summary>
          protected virtual void OnSelected()
          {
          }
  
          public virtual void UpdateVisuals()
          {
              hoverSprite.IsVisible = IsHovered && drawHoverHighlight;
              // Scale is the option size divided by the texture size. For example, a 200x40 option
              // over a 20x20 cursor texture gives a scale of (10, 2).
              hoverSprite.Scale = new Vector2(this.Width / ((float)hoverSprite.Width), this.Height / ((float)hoverSprite.Height));
  
              pickableSprite.IsVisible = IsEnabled;
              pickableSprite.Scale = new Vector2(this.Width / ((float)pickableSprite.Width), this.Height / ((float)pickableSprite.Height));
              // Options that cannot be selected get a null pick color, so they cannot be picked
              // even though the sprite still draws while the option is enabled.
              this.pickableSprite.PickID = !this.CanSelect ? null : this.PickID;
          }
  
          public virtual bool ProcessInputs(LogicalGamerIndex lgi)
          {
              // Base options handle no input and report false.
              return false;
          }
  
          #endregion
      }
  }
