/*
 * Serializes an effect description built in memory into MGFX bytes. Callers append parameters,
 * constant buffers, shaders and passes; the helpers return each parameter's list index, and
 * buffers, samplers and passes refer to parameters and shaders only by such indices, so these
 * lists must only ever be appended to. ToBytes first writes the body into its own stream so it can
 * hash it for the header key, then wraps it with signature, version, profile and a trailing
 * signature. WriteBody emits constant buffers, shaders, parameters and one technique, in that
 * order, each behind a count.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ContentGen
{
    /// <summary>
    /// An effect in MonoGame's MGFX format, version 10, OpenGL profile (0), as Effect.ReadEffect, Shader(device, reader),
    /// Effect.ReadParameters and Effect.ReadPasses read it. The shader code is GLSL in the form MojoShader gives it
    /// (uniform arrays vs_uniforms_vec4 / ps_uniforms_vec4, samplers ps_s0.., attributes vs_v0.., posFixup in the
    /// vertex shader), the form of the built-in effects embedded in MonoGame.Framework.dll (*.ogl.mgfxo).
    /// </summary>
    public class MgfxEffect
    {
        /// <summary>
        /// One effect parameter. For Single parameters, Rows times Columns sets how many default
        /// floats are written (4x4 gives 16); object parameters such as textures use 0x0 and write
        /// none.
        /// </summary>
        public class Parameter
        {
            public string Name;
            public EffectParameterClass Class;
            public EffectParameterType Type;
            public int Rows;
            public int Columns;
            public float[] Default;
        }

        /// <summary>
        /// A uniform block. SizeInBytes is written as a short and each offset as a ushort, so both
        /// must fit those types.
        /// </summary>
        public class ConstantBuffer
        {
            public string Name;
            public int SizeInBytes;
            /// <summary>
            /// Pairs of an index into the effect's Parameters list and that parameter's byte offset
            /// inside the buffer.
            /// </summary>
            public List<(int Parameter, int Offset)> Parameters = new List<(int, int)>();
        }

        /// <summary>
        /// Binds a texture parameter to one slot. Slot is written as both the texture slot and the
        /// sampler slot, and a null State writes no sampler state.
        /// </summary>
        public class Sampler
        {
            public int Slot;
            public string Name;
            /// <summary>
            /// Index into the effect's Parameters list, written as a single byte, so it must be
            /// below 256.
            /// </summary>
            public int Parameter;
            public SamplerState State;
        }

        public class Attribute
        {
            public string Name;
            public VertexElementUsage Usage;
            public int Index;
        }

        public class Shader
        {
            public bool IsVertexShader;
            public string Glsl;
            public List<Sampler> Samplers = new List<Sampler>();
            /// <summary>
            /// Indices into the effect's ConstantBuffers list, each written as a byte.
            /// </summary>
            public List<int> ConstantBuffers = new List<int>();
            public List<Attribute> Attributes = new List<Attribute>();
        }

        /// <summary>
        /// Selects shaders by their index in Shaders, where -1 leaves that stage unset; a null
        /// render state is written as an absent flag with no fields.
        /// </summary>
        public class Pass
        {
            public string Name = "";
            public int VertexShader = -1;
            public int PixelShader = -1;
            public BlendState Blend;
            public DepthStencilState DepthStencil;
            public RasterizerState Rasterizer;
        }

        public List<ConstantBuffer> ConstantBuffers = new List<ConstantBuffer>();
        public List<Shader> Shaders = new List<Shader>();
        public List<Parameter> Parameters = new List<Parameter>();
        public string TechniqueName = "Default";
        public List<Pass> Passes = new List<Pass>();

        const int MgfxSignature = 0x5846474D; // "MGFX"
        const byte MgfxVersion = 10;
        const byte OpenGLProfile = 0;

        /// <summary>
        /// Appends a parameter and returns its index, the handle that constant buffers and samplers
        /// store. defaultValue may be shorter than Rows*Columns, and WriteBody pads the remainder
        /// with zeros.
        /// </summary>
        public int AddParameter(string name, EffectParameterClass cls, EffectParameterType type, int rows, int columns, params float[] defaultValue)
        {
            Parameters.Add(new Parameter { Name = name, Class = cls, Type = type, Rows = rows, Columns = columns, Default = defaultValue });
            return Parameters.Count - 1;
        }

        public int Scalar(string name, float defaultValue) =>
            AddParameter(name, EffectParameterClass.Scalar, EffectParameterType.Single, 1, 1, defaultValue);

        /// <summary>
        /// The column count comes from the number of defaults: Vector("screenResolution", 1280f,
        /// 720f) makes a 1x2 vector that writes two floats.
        /// </summary>
        public int Vector(string name, params float[] defaultValue) =>
            AddParameter(name, EffectParameterClass.Vector, EffectParameterType.Single, 1, defaultValue.Length, defaultValue);

        /// <summary>
        /// Defaults to the 16 floats of the identity matrix.
        /// </summary>
        public int Matrix4x4(string name) =>
            AddParameter(name, EffectParameterClass.Matrix, EffectParameterType.Single, 4, 4,
                1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

        /// <summary>
        /// Object-class parameter with no rows, columns or defaults; it only takes effect once a
        /// Sampler refers to its index.
        /// </summary>
        public int Texture2D(string name) =>
            AddParameter(name, EffectParameterClass.Object, EffectParameterType.Texture2D, 0, 0);

        /// <summary>The MGFX bytes (header, body, tail), as EffectReader passes them to the Effect constructor.</summary>
        public byte[] ToBytes()
        {
            // The body goes into its own stream first because the header key is a hash of these
            // finished bytes. Strings in it use BinaryWriter's length-prefixed UTF-8 form.
            var body = new BinaryWriter(new MemoryStream(), Encoding.UTF8);
            WriteBody(body);
            byte[] bodyBytes = ((MemoryStream)body.BaseStream).ToArray();

            var all = new BinaryWriter(new MemoryStream(), Encoding.UTF8);
            all.Write(MgfxSignature);
            all.Write(MgfxVersion);
            all.Write(OpenGLProfile);
            // The effect key: GraphicsDevice.EffectCache shares one parsed effect per key, so it must differ
            // between different effects.
            all.Write(Fnv1a(bodyBytes));
            all.Write(bodyBytes);
            all.Write(MgfxSignature);
            return ((MemoryStream)all.BaseStream).ToArray();
        }

        /// <summary>
        /// Every field and count must match the MGFX reader in order; adding, dropping or
        /// reordering a single write shifts every field after it.
        /// </summary>
        void WriteBody(BinaryWriter w)
        {
            w.Write(ConstantBuffers.Count);
            foreach (var cb in ConstantBuffers)
            {
                w.Write(cb.Name);
                w.Write((short)cb.SizeInBytes);
                w.Write(cb.Parameters.Count);
                foreach (var (parameter, offset) in cb.Parameters)
                {
                    w.Write(parameter);
                    w.Write((ushort)offset);
                }
            }

            w.Write(Shaders.Count);
            foreach (var shader in Shaders)
            {
                w.Write(shader.IsVertexShader);
                // GLSL text goes out as ASCII bytes behind a plain int32 byte count, not as a
                // length-prefixed string like the names.
                byte[] code = Encoding.ASCII.GetBytes(shader.Glsl);
                w.Write(code.Length);
                w.Write(code);

                w.Write((byte)shader.Samplers.Count);
                foreach (var s in shader.Samplers)
                {
                    w.Write((byte)0); // SamplerType.Sampler2D
                    w.Write((byte)s.Slot); // texture slot
                    w.Write((byte)s.Slot); // sampler slot
                    // Presence flag: when State is null, only this false byte is written and the
                    // state fields below are skipped.
                    w.Write(s.State != null);
                    if (s.State != null)
                    {
                        w.Write((byte)s.State.AddressU);
                        w.Write((byte)s.State.AddressV);
                        w.Write((byte)s.State.AddressW);
                        WriteColor(w, s.State.BorderColor);
                        w.Write((byte)s.State.Filter);
                        w.Write(s.State.MaxAnisotropy);
                        w.Write(s.State.MaxMipLevel);
                        w.Write(s.State.MipMapLevelOfDetailBias);
                    }
                    w.Write(s.Name);
                    w.Write((byte)s.Parameter);
                }

                // The model effect's pixel shader lists buffer 1 and its vertex shader buffer 0,
                // matching the order in which Effects.ModelEffect adds them.
                w.Write((byte)shader.ConstantBuffers.Count);
                foreach (int cb in shader.ConstantBuffers)
                {
                    w.Write((byte)cb);
                }

                w.Write((byte)shader.Attributes.Count);
                foreach (var a in shader.Attributes)
                {
                    w.Write(a.Name);
                    w.Write((byte)a.Usage);
                    w.Write((byte)a.Index);
                    w.Write((short)0); // location, looked up at link time
                }
            }

            w.Write(Parameters.Count);
            foreach (var p in Parameters)
            {
                w.Write((byte)p.Class);
                w.Write((byte)p.Type);
                w.Write(p.Name);
                w.Write("");       // semantic
                w.Write(0);        // annotations
                w.Write((byte)p.Rows);
                w.Write((byte)p.Columns);
                w.Write(0);        // elements
                w.Write(0);        // struct members
                // Only Single parameters carry defaults, Rows*Columns floats, with 0f for any that
                // are missing; a Texture2D parameter writes nothing here.
                if (p.Type == EffectParameterType.Single)
                {
                    for (int i = 0; i < p.Rows * p.Columns; i++)
                    {
                        w.Write(p.Default != null && i < p.Default.Length ? p.Default[i] : 0f);
                    }
                }
            }

            // Exactly one technique is written, and it holds every pass in list order.
            w.Write(1); // techniques
            w.Write(TechniqueName);
            w.Write(0); // annotations
            w.Write(Passes.Count);
            foreach (var pass in Passes)
            {
                w.Write(pass.Name);
                w.Write(0); // annotations
                // Shader indices are written as int32, so -1 for an unset stage is kept as it is.
                w.Write(pass.VertexShader);
                w.Write(pass.PixelShader);

                // Each render state is a bool flag, followed by its fields only when the state is
                // present.
                w.Write(pass.Blend != null);
                if (pass.Blend != null)
                {
                    var b = pass.Blend;
                    w.Write((byte)b.AlphaBlendFunction);
                    w.Write((byte)b.AlphaDestinationBlend);
                    w.Write((byte)b.AlphaSourceBlend);
                    WriteColor(w, b.BlendFactor);
                    w.Write((byte)b.ColorBlendFunction);
                    w.Write((byte)b.ColorDestinationBlend);
                    w.Write((byte)b.ColorSourceBlend);
                    w.Write((byte)b.ColorWriteChannels);
                    w.Write((byte)b.ColorWriteChannels1);
                    w.Write((byte)b.ColorWriteChannels2);
                    w.Write((byte)b.ColorWriteChannels3);
                    w.Write(b.MultiSampleMask);
                }

                w.Write(pass.DepthStencil != null);
                if (pass.DepthStencil != null)
                {
                    var d = pass.DepthStencil;
                    w.Write((byte)d.CounterClockwiseStencilDepthBufferFail);
                    w.Write((byte)d.CounterClockwiseStencilFail);
                    w.Write((byte)d.CounterClockwiseStencilFunction);
                    w.Write((byte)d.CounterClockwiseStencilPass);
                    w.Write(d.DepthBufferEnable);
                    w.Write((byte)d.DepthBufferFunction);
                    w.Write(d.DepthBufferWriteEnable);
                    w.Write(d.ReferenceStencil);
                    w.Write((byte)d.StencilDepthBufferFail);
                    w.Write(d.StencilEnable);
                    w.Write((byte)d.StencilFail);
                    w.Write((byte)d.StencilFunction);
                    w.Write(d.StencilMask);
                    w.Write((byte)d.StencilPass);
                    w.Write(d.StencilWriteMask);
                    w.Write(d.TwoSidedStencilMode);
                }

                w.Write(pass.Rasterizer != null);
                if (pass.Rasterizer != null)
                {
                    var r = pass.Rasterizer;
                    w.Write((byte)r.CullMode);
                    w.Write(r.DepthBias);
                    w.Write((byte)r.FillMode);
                    w.Write(r.MultiSampleAntiAlias);
                    w.Write(r.ScissorTestEnable);
                    w.Write(r.SlopeScaleDepthBias);
                }
            }
        }

        static void WriteColor(BinaryWriter w, Color c)
        {
            w.Write(c.R);
            w.Write(c.G);
            w.Write(c.B);
            w.Write(c.A);
        }

        /// <summary>
        /// 32-bit FNV-1a. Start from the offset basis, XOR in each byte, then multiply by the FNV
        /// prime and let the product wrap. The unsigned result is reinterpreted as an int for the
        /// header.
        /// </summary>
        static int Fnv1a(byte[] data)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (byte b in data)
                {
                    h = (h ^ b) * 16777619;
                }
                return (int)h;
            }
        }
    }
}
