using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// A drawable, animatable sprite. Position, Scale, Origin and Rotation form its transform, and
    /// a non-null PickID is the colour that identifies it for mouse picking, as ListView sets
    /// through ControlEncoder.EncodePick.
    /// </summary>
    public interface ISprite : IVisual
        , IAnimatableObject
    {
        bool IncludeInBounds { get; set; }

        Vector2 Position { get; set; }
        Vector2 Scale { get; set; }
        Vector2 Origin { get; set; }
        float Rotation { get; set; }
        int ZIndex { get; set; } /* This belongs on the SpriteStack, but it's here because
        we don't have the design around storing transform state on the entries of the SpriteStack.
        */
        float Width { get; }
        /// <summary>
        /// Width and Height are read-only here, so callers cannot resize a sprite through this
        /// interface.
        /// </summary>
        float Height { get; }

        // Belongs here because it is associated with (does not have association of) Sprites.
        // Added as a way to discriminate the hotkeylabel instance out of the colors and returned
        // to the MenuView which would  then return it to the TextEntryView.
        Nullable<Color> PickID { get; set; }

        /// <summary>
        /// Draws the Sprite using the specified SpriteBatch and GameTime.
        /// </summary>
        /// <param name="GameTime">The GameTime using which to draw the Sprite.</param>
        /// <param name="SpriteBatch">The SpriteBatch using which to draw the Sprite.</param>
        void Draw(GameTime GameTime, SpriteBatch SpriteBatch);
    }
}
