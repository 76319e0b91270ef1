/*
 * Draws a block of "tag: value" debug lines over the rest of the game. The static SetTag, ClearTag
 * and ClearAll edit the dictionary of the single instance made by CreateSingleton and empty the
 * cached StringBuilder. Draw rebuilds that text only when it is empty and tags exist, so text is
 * rebuilt once per change. CreateSingleton has to run before any static helper, because
 * GetSingleton otherwise returns null.
 */
namespace AlreVan.GameCommon
{
    using System;
    using System.Collections.Generic;
    using System.Text;

	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;

	/// <summary>
	/// Class used for putting debug text on screen.
	/// </summary>
	public class OnScreenDebugger : DrawableGameComponent
    {
        const int TOP_LEFT_X = 32;
        const int TOP_LEFT_Y = 100;

        private static Vector2 TOP_LEFT_VECTOR = new Vector2(TOP_LEFT_X, TOP_LEFT_Y);
        /// <summary>
        /// Shadow position, one pixel right of and below the main text.
        /// </summary>
        private static Vector2 TOP_LEFT_VECTOR_STAGGERED = new Vector2(TOP_LEFT_X + 1, TOP_LEFT_Y + 1);

		#region Fields

        public SpriteBatch _spriteBatch;
        public SpriteFont _spriteFont;

        private static OnScreenDebugger TheSingleton; // Hrm, no multiple "instances" of this guy. 

        KeyboardState oldKeyState;

        public Dictionary<String, String> debugStringsByTags = new Dictionary<string, string>();
        public Dictionary<String, String> displayStringsByTags = new Dictionary<string, string>();
        StringBuilder builder = new StringBuilder();

		#endregion Fields

		//-----------------------------------------------------------------------------
		// Constructor(s)
		//-----------------------------------------------------------------------------
		#region Constructors (1)

        public OnScreenDebugger(Game game)
            : base(game)
        {
            this.DrawOrder = int.MaxValue;  // ensure we're drawn last, over all the other game stuff
            // As a DrawableGameComponent, it is not drawn until Visible is set to true.
            this.Visible = false;           // make invisible by default
        }

		#endregion Constructors

		//-----------------------------------------------------------------------------
		// Methods
		//-----------------------------------------------------------------------------
		#region Methods

		public static OnScreenDebugger CreateSingleton(Game game)
        {
            // Replaces any earlier instance; the static helpers then act on this new one.
            TheSingleton = new OnScreenDebugger(game);
            return OnScreenDebugger.GetSingleton();
        }

        public static OnScreenDebugger GetSingleton()
        {
            return OnScreenDebugger.TheSingleton;
        }
        
        /// <summary>
		/// Loads the content for this Onscreen debugger.
		/// </summary>
		protected override void LoadContent()
		{
			base.LoadContent();
            _spriteBatch = new SpriteBatch(base.GraphicsDevice);
            this._spriteFont = base.Game.Content.Load<SpriteFont>("Fonts/Debug");
		}
		
		/// <summary>
		/// Updates this debugger.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
            base.Update(gameTime);

            KeyboardState KeyState = Keyboard.GetState();
            this.oldKeyState = KeyState;
		}
		
		/// <summary>
		/// Falls through to our debug string draw method. 
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
            // An empty builder marks the cache as invalid. Rebuilding with tags present always
            // produces text, because every tag adds at least ": " and a newline.
            if( builder.Length == 0 && debugStringsByTags.Count > 0 )
            {
                RebuildDisplayString();
            }

            if (builder.Length > 0)
            {
                _spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                // The black copy at the staggered position is drawn first, then the white copy at
                // TOP_LEFT_VECTOR, giving a shadow one pixel down and right.
                _spriteBatch.DrawString(this._spriteFont, builder, TOP_LEFT_VECTOR_STAGGERED, Color.Black);
                _spriteBatch.DrawString(this._spriteFont, builder, TOP_LEFT_VECTOR, Color.White);
                _spriteBatch.End();
            }
		} // End OnScreenDebugger.Draw()

        /// <summary>
        /// Writes one line per tag in the dictionary's enumeration order. For example, tag "fps"
        /// with "60" and tag "pos" with "3,4" give "fps: 60\npos: 3,4\n".
        /// </summary>
        private void RebuildDisplayString()
        {
            builder.Length = 0;
            foreach (String stringName in debugStringsByTags.Keys)
            {
                builder.Append(stringName).Append(": ").Append(debugStringsByTags[stringName]).Append("\n");
            }
        }

        /// <summary>
        /// Setting Length to 0 keeps the builder's buffer and marks the text for rebuilding on the
        /// next Draw.
        /// </summary>
        public void ClearStringCache()
        {
            builder.Length = 0;
        }

        public static void SetTag(String tagName, String debugString)
        {
            OnScreenDebugger singleton = OnScreenDebugger.GetSingleton();
            // The indexer adds a new tag or overwrites an existing one, so setting the same tag
            // twice still shows only one line.
            singleton.debugStringsByTags[tagName] = debugString;
            singleton.ClearStringCache();
        }

        public static void ClearTag(String tagToClear)
        {
            OnScreenDebugger singleton = OnScreenDebugger.GetSingleton();
            // Removing an absent tag changes nothing, but the cache is still cleared.
            singleton.debugStringsByTags.Remove(tagToClear);
            singleton.ClearStringCache();
        }

        public static void ClearAll()
        {
            OnScreenDebugger singleton = OnScreenDebugger.GetSingleton();
            singleton.debugStringsByTags.Clear();
            singleton.ClearStringCache();
        }



		#endregion Methods

    } // End class OnScreenDebugger
}
