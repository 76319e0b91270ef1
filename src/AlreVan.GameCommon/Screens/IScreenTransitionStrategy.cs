/*
 * Defines a screen transition that is started, draws from old and new textures, and raises
 * Finished.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Screens
{
    public interface IScreenTransitionStrategy
    {
        event EventHandler<EventArgs> Finished;
        void Start();
        void Draw(Texture2D oldTexture, Texture2D newTexture, SpriteBatch spriteBatch);
    }
}
