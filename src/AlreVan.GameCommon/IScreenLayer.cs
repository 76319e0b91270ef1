/*
 * Defines a screen layer that belongs to a screen, holds a settable camera, and updates and draws
 * into a render target. The separate render strategy draws the given sprites and 3D visuals with a
 * camera into a target, and is told whether pickable items are present.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    public interface IScreenLayer
    {
        Camera Camera { get; set; }
        IScreen Screen { get; }
        bool ShouldDraw { get; }

        void Update(GameTime gameTime);
        void Draw(GameTime gameTime, RenderTarget2D target, SpriteBatch batch);
    }

    public interface IScreenLayerRenderStrategy
    {
        void Draw(GameTime gameTime, SpriteBatch SpriteBatch, Camera Camera, RenderTarget2D target, bool HasPickables, IReadOnlyList<ISprite> Sprites, IReadOnlyList<Visual3D> Visuals);
    }
}
