/*
 * Renders 3D visuals with a cel-shading post-process, then draws sprites on top without it.
 * Visuals draw into two borrowed aux buffers at once, the scene buffer and the normal/depth
 * buffer, plus the pick buffer when pickables exist and input is enabled. The scene buffer is then
 * drawn to the target through the edge shader, which reads the normal/depth buffer as a texture,
 * and both aux buffers are released at the end.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace AlreVan.GameCommon
{
    public class CelShadedRenderStrategy : IScreenLayerRenderStrategy
    {
        private Effect celShadePostProcess;

        private float normalThreshold = 1.25f;

        private float normalSensitivity = 0.35f;


        public CelShadedRenderStrategy()
        {
            celShadePostProcess = MotiveUtil.LoadContent<Effect>("Shaders/CelShaderPostProcess");
        }

        public void Draw(GameTime gameTime, SpriteBatch SpriteBatch, Camera Camera, RenderTarget2D target, bool HasPickables, IReadOnlyList<ISprite> Sprites, IReadOnlyList<Visual3D> Visuals)
        {
            RenderTarget2D sceneBuffer = GameBase.GetAuxBuffer();
            RenderTarget2D normalDepthBufferScene = GameBase.GetAuxBuffer();


            GameBase.GraphicsDevice.SetRenderTargets(sceneBuffer, normalDepthBufferScene);
            // This clear runs before the pick buffer is bound, so only the two aux buffers are
            // cleared here.
            GameBase.GraphicsDevice.Clear(Color.Transparent);

            if (HasPickables && InputHelper.InputEnabled)
            {
                GameBase.GraphicsDevice.SetRenderTargets(sceneBuffer, normalDepthBufferScene, GameBase.PickBuffer);
            }

            for (int i = 0; i < Visuals.Count; ++i)
            {
                Visuals[i].Draw(gameTime, Camera);
            }

            GameBase.GraphicsDevice.SetRenderTarget(target);
            GameBase.GraphicsDevice.Clear(Color.Transparent);


            
            // Parameter names must match those declared in the CelShaderPostProcess effect. Edge
            // width and intensity are fixed at 1, and the resolution comes from the scene buffer's
            // size.
            EffectParameterCollection parameters = celShadePostProcess.Parameters;

            Vector2 screenResolution = new Vector2(sceneBuffer.Width, sceneBuffer.Height);

            parameters["edgeWidth"].SetValue(1f);
            parameters["edgeIntensity"].SetValue(1f);

            parameters["normalThreshold"].SetValue(normalThreshold*1f);
            parameters["normalSensitivity"].SetValue(normalSensitivity);
            parameters["screenResolution"].SetValue(screenResolution);

            parameters["normalDepthTexture"].SetValue(normalDepthBufferScene);

            SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, null, null, celShadePostProcess);
            SpriteBatch.Draw(sceneBuffer, Vector2.Zero, Color.White);
            SpriteBatch.End();

            // Rebinding the pick buffer lets sprites write to it alongside the target.
            if (InputHelper.InputEnabled)
            {
                GameBase.GraphicsDevice.SetRenderTargets(target, GameBase.PickBuffer);
            }


            SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            for (int spriteIndex = 0; spriteIndex < Sprites.Count; ++spriteIndex)
            {
                Sprites[spriteIndex].Draw(gameTime, SpriteBatch);
            }

            SpriteBatch.End();

            // Unbinds the target before the aux buffers are released.
            GameBase.GraphicsDevice.SetRenderTarget(null);

            GameBase.ReleaseAuxBuffer(sceneBuffer);
            GameBase.ReleaseAuxBuffer(normalDepthBufferScene);
        }
    }
}
