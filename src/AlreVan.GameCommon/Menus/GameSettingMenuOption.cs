  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework;
  
  
  namespace AlreVan.GameCommon.Menus
  {
      /// <summary>
      /// Menu option whose displayed value is pulled from the settings by a delegate supplied at
      /// construction.
      /// </summary>
      public class GameSettingMenuOption : MenuOption
      {
          #region PUBLIC DELEGATE TYPES
  
          public delegate void RefreshValueFromSettings(GameSettingMenuOption gameSettingMenuOptionReference);
  
          #endregion
  
          #region Private Members
  
          private RefreshValueFromSettings _refreshValueFromSettingsDelegate;
  
          #endregion
  
          #region Constructors
  
          public GameSettingMenuOption(RefreshValueFromSettings refreshValueFromSettingsDelegate)
              : base()
          {
              _refreshValueFromSettingsDelegate = refreshValueFromSettingsDelegate;
              drawHoverHighlight = true;
              // This runs before any derived constructor body, so on this first call the delegate
              // sees a subclass's own fields still at their defaults.
              Refresh();
          }
  
          #endregion Constructors
  
          #region PUBLIC PROPERTIES
  
          /// <summary>
          /// Height of Sprite(s) for drawing the option values
          /// </summary>
          public virtual int OptionTextureHeight
          {
              get
              {
                  // The default is zero height; options that draw value textures override this
                  // together with HasTextures.
                  return 0;
              }
          }
  
          public virtual bool HasTextures { get { return false; } }
  
          #endregion PUBLIC PROPERTIES
  
          #region PUBLIC METHODS
  
          /// <summary>
          /// Refreshes options to reflect changes in the settings values
          /// </summary>
          public void Refresh()
          {
              // The delegate is never null-checked: constructing with null throws here, already
              // inside the constructor.
              _refreshValueFromSettingsDelegate(this);
          }
  
          /// <summary>
          /// Updates option to animate changes; will be called with the gametime if the option is selected by the player
          /// </summary>
          /// <param name="gameTime"></param>
          /// <param name="playerWithControl"></param>
          public virtual void Update(GameTime gameTime, PlayerIndex playerWithControl)
          {
          }
  
          #endregion PUBLIC METHODS
      }
  }
