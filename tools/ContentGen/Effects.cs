using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ContentGen
{
    /// <summary>The three effects: the models' effect, Shaders/FXAA and Shaders/CelShaderPostProcess.</summary>
    public static class Effects
    {
        static string Glsl(string fileName) =>
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Shaders", fileName)).Replace("\r\n", "\n");

        /// <summary>
        /// The effect on every model mesh part. It declares every parameter ModelVisual.Draw sets (World, View,
        /// Projection, Opacity, Color, Saturation, IsHighlighted, HighlightColor, CameraPosition, CameraDirection,
        /// PickID) and writes the colour to render target 0, the normal to 1 and PickID to 2.
        /// Its pass sets premultiplied alpha blending (so Opacity shows, and a zero PickID leaves the pick buffer
        /// as it was), the depth test and no culling, as the mesh visuals are drawn after SpriteBatch left none.
        /// </summary>
        public static MgfxEffect ModelEffect()
        {
            var e = new MgfxEffect { TechniqueName = "CellShade" };
            int world = e.Matrix4x4("World");
            int view = e.Matrix4x4("View");
            int projection = e.Matrix4x4("Projection");
            int opacity = e.Scalar("Opacity", 1f);
            int color = e.Vector("Color", 1f, 1f, 1f);
            int saturation = e.Scalar("Saturation", 1f);
            int isHighlighted = e.Scalar("IsHighlighted", 0f);
            int highlightColor = e.Vector("HighlightColor", 1f, 1f, 0f);
            int cameraPosition = e.Vector("CameraPosition", 0f, 0f, 0f);
            int cameraDirection = e.Vector("CameraDirection", 0f, 0f, 1f);
            int pickId = e.Vector("PickID", 0f, 0f, 0f, 0f);

            var vsBuffer = new MgfxEffect.ConstantBuffer { Name = "vs_uniforms_vec4", SizeInBytes = 12 * 16 };
            vsBuffer.Parameters.Add((world, 0));
            vsBuffer.Parameters.Add((view, 64));
            vsBuffer.Parameters.Add((projection, 128));
            e.ConstantBuffers.Add(vsBuffer);

            var psBuffer = new MgfxEffect.ConstantBuffer { Name = "ps_uniforms_vec4", SizeInBytes = 8 * 16 };
            psBuffer.Parameters.Add((color, 0));
            psBuffer.Parameters.Add((opacity, 16));
            psBuffer.Parameters.Add((saturation, 32));
            psBuffer.Parameters.Add((isHighlighted, 48));
            psBuffer.Parameters.Add((highlightColor, 64));
            psBuffer.Parameters.Add((pickId, 80));
            psBuffer.Parameters.Add((cameraPosition, 96));
            psBuffer.Parameters.Add((cameraDirection, 112));
            e.ConstantBuffers.Add(psBuffer);

            var ps = new MgfxEffect.Shader { IsVertexShader = false, Glsl = Glsl("ModelEffect.frag.glsl") };
            ps.ConstantBuffers.Add(1);
            e.Shaders.Add(ps);

            var vs = new MgfxEffect.Shader { IsVertexShader = true, Glsl = Glsl("ModelEffect.vert.glsl") };
            vs.ConstantBuffers.Add(0);
            vs.Attributes.Add(new MgfxEffect.Attribute { Name = "vs_v0", Usage = VertexElementUsage.Position, Index = 0 });
            vs.Attributes.Add(new MgfxEffect.Attribute { Name = "vs_v1", Usage = VertexElementUsage.Normal, Index = 0 });
            e.Shaders.Add(vs);

            e.Passes.Add(new MgfxEffect.Pass
            {
                Name = "P0",
                VertexShader = 1,
                PixelShader = 0,
                Blend = BlendState.AlphaBlend,
                DepthStencil = DepthStencilState.Default,
                Rasterizer = RasterizerState.CullNone,
            });
            return e;
        }

        /// <summary>Shaders/FXAA: a sprite pixel shader that passes the picture through. No parameters are set by the game.</summary>
        public static MgfxEffect Fxaa()
        {
            var e = new MgfxEffect { TechniqueName = "FXAA" };
            int texture = e.Texture2D("Texture");
            var ps = new MgfxEffect.Shader { IsVertexShader = false, Glsl = Glsl("FXAA.frag.glsl") };
            ps.Samplers.Add(new MgfxEffect.Sampler { Slot = 0, Name = "ps_s0", Parameter = texture });
            e.Shaders.Add(ps);
            e.Passes.Add(new MgfxEffect.Pass { Name = "P0", PixelShader = 0 });
            return e;
        }

        /// <summary>
        /// Shaders/CelShaderPostProcess: a sprite pixel shader with the parameters CelShadedRenderStrategy sets
        /// (edgeWidth, edgeIntensity, normalThreshold, normalSensitivity, screenResolution, normalDepthTexture).
        /// </summary>
        public static MgfxEffect CelShaderPostProcess()
        {
            var e = new MgfxEffect { TechniqueName = "EdgeDetect" };
            int texture = e.Texture2D("Texture");
            int edgeWidth = e.Scalar("edgeWidth", 1f);
            int edgeIntensity = e.Scalar("edgeIntensity", 1f);
            int normalThreshold = e.Scalar("normalThreshold", 0.5f);
            int normalSensitivity = e.Scalar("normalSensitivity", 1f);
            int screenResolution = e.Vector("screenResolution", 1280f, 720f);
            int normalDepthTexture = e.Texture2D("normalDepthTexture");

            var psBuffer = new MgfxEffect.ConstantBuffer { Name = "ps_uniforms_vec4", SizeInBytes = 5 * 16 };
            psBuffer.Parameters.Add((edgeWidth, 0));
            psBuffer.Parameters.Add((edgeIntensity, 16));
            psBuffer.Parameters.Add((normalThreshold, 32));
            psBuffer.Parameters.Add((normalSensitivity, 48));
            psBuffer.Parameters.Add((screenResolution, 64));
            e.ConstantBuffers.Add(psBuffer);

            var ps = new MgfxEffect.Shader { IsVertexShader = false, Glsl = Glsl("CelShaderPostProcess.frag.glsl") };
            ps.Samplers.Add(new MgfxEffect.Sampler { Slot = 0, Name = "ps_s0", Parameter = texture });
            ps.Samplers.Add(new MgfxEffect.Sampler { Slot = 1, Name = "ps_s1", Parameter = normalDepthTexture, State = SamplerState.PointClamp });
            ps.ConstantBuffers.Add(0);
            e.Shaders.Add(ps);
            e.Passes.Add(new MgfxEffect.Pass { Name = "P0", PixelShader = 0 });
            return e;
        }

        /// <summary>Writes an Effect .xnb (EffectReader: int32 size, then the MGFX bytes).</summary>
        public static void Save(MgfxEffect effect, string path)
        {
            var xnb = new XnbWriter();
            xnb.WriteObjectHeader(XnbWriter.EffectReader);
            WriteEffectData(xnb.Body, effect.ToBytes());
            xnb.Save(path);
        }

        public static void WriteEffectData(BinaryWriter w, byte[] mgfx)
        {
            w.Write(mgfx.Length);
            w.Write(mgfx);
        }
    }
}
