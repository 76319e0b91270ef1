using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
	/// <summary>
	/// A flat textured rectangle lying in the visual's XZ plane, centered on its position:
	/// <see cref="Width"/> along X, <see cref="Depth"/> along Z, showing the
	/// <see cref="TextureBounds"/> part of its texture. It is drawn to the color target
	/// only; picking is left to the visuals around it.
	/// </summary>
	public class Quad : Visual3D
	{
		#region Fields
		/// <summary>
		/// Shared by every Quad and made on the first draw that gets past the early return, with
		/// the device current at that time.
		/// </summary>
		static BasicEffect quadEffect;
		VertexPositionTexture[] vertices = new VertexPositionTexture[4];
		float width;
		float depth;
		#endregion

		/// <summary>
		/// Gets or sets the extent of the quad along its X axis.
		/// </summary>
		public float Width { get { return width; } set { width = value; UpdateBoundingGeometry(); } }

		/// <summary>
		/// Gets or sets the extent of the quad along its Z axis.
		/// </summary>
		public float Depth { get { return depth; } set { depth = value; UpdateBoundingGeometry(); } }

		/// <summary>
		/// Gets or sets the texture shown on the quad.
		/// </summary>
		public ITextureResolver Texture { get; set; }

		/// <summary>
		/// Gets or sets the part of the texture shown on the quad. When empty, nothing is drawn.
		/// </summary>
		public Rectangle TextureBounds { get; set; }

		public Quad()
		{
			width = 1f;
			depth = 1f;
			TextureBounds = Rectangle.Empty;
			UpdateBoundingGeometry();
		}

		public override void Draw(GameTime GameTime, Camera Camera)
		{
			Texture2D texture = Texture != null ? Texture.Resolve() : null;
			if (texture == null || TextureBounds.IsEmpty || Opacity <= 0f)
			{
				return;
			}

			GraphicsDevice device = GameBase.GraphicsDevice;
			if (quadEffect == null)
			{
				quadEffect = new BasicEffect(device);
				quadEffect.TextureEnabled = true;
				quadEffect.LightingEnabled = false;
				quadEffect.VertexColorEnabled = false;
			}

			// Pixel bounds become texture coordinates; e.g. Left 64 and Right 96 on a 256-wide
			// texture give u0 0.25 and u1 0.375.
			float u0 = TextureBounds.Left / (float)texture.Width;
			float u1 = TextureBounds.Right / (float)texture.Width;
			float v0 = TextureBounds.Top / (float)texture.Height;
			float v1 = TextureBounds.Bottom / (float)texture.Height;
			float halfWidth = width / 2f;
			float halfDepth = depth / 2f;
			// Corner order -X-Z, +X-Z, -X+Z, +X+Z lets the strip's two triangles cover the whole
			// rectangle at local Y 0.
			vertices[0] = new VertexPositionTexture(new Vector3(-halfWidth, 0f, -halfDepth), new Vector2(u0, v0));
			vertices[1] = new VertexPositionTexture(new Vector3(halfWidth, 0f, -halfDepth), new Vector2(u1, v0));
			vertices[2] = new VertexPositionTexture(new Vector3(-halfWidth, 0f, halfDepth), new Vector2(u0, v1));
			vertices[3] = new VertexPositionTexture(new Vector3(halfWidth, 0f, halfDepth), new Vector2(u1, v1));

			Color color = IsHighlighted ? HighlightColor : Color;
			quadEffect.World = Transform;
			quadEffect.View = Camera.View;
			quadEffect.Projection = Camera.Projection;
			quadEffect.Texture = texture;
			quadEffect.DiffuseColor = color.ToVector3();
			// E.g. Opacity 0.5 and a Color.A of 128 give an alpha of about 0.25.
			quadEffect.Alpha = Opacity * (Color.A / 255f);

			// Draw to the color target alone, so that the texture's colors never reach
			// the other targets (normals, pick buffer) bound beside it.
			RenderTargetBinding[] bindings = device.GetRenderTargets();
			// Targets are rebound only when more than one is bound; the full binding array is
			// restored after drawing.
			bool rebind = bindings.Length > 1;
			if (rebind)
			{
				device.SetRenderTarget((RenderTarget2D)bindings[0].RenderTarget);
			}

			// The device state is saved and put back so draws after this quad keep their own
			// blend, depth, rasterizer and sampler settings.
			BlendState previousBlendState = device.BlendState;
			DepthStencilState previousDepthStencilState = device.DepthStencilState;
			RasterizerState previousRasterizerState = device.RasterizerState;
			SamplerState previousSamplerState = device.SamplerStates[0];

			device.BlendState = BlendState.AlphaBlend;
			// AlwaysOnTop turns off the depth test, so the quad shows over anything drawn before
			// it.
			device.DepthStencilState = AlwaysOnTop ? DepthStencilState.None : DepthStencilState;
			// CullNone keeps the quad visible from above and below, whatever the winding of the
			// strip.
			device.RasterizerState = RasterizerState.CullNone;
			device.SamplerStates[0] = SamplerState.LinearClamp;

			foreach (EffectPass pass in quadEffect.CurrentTechnique.Passes)
			{
				pass.Apply();
				device.DrawUserPrimitives(PrimitiveType.TriangleStrip, vertices, 0, 2);
			}

			device.BlendState = previousBlendState;
			device.DepthStencilState = previousDepthStencilState;
			device.RasterizerState = previousRasterizerState;
			device.SamplerStates[0] = previousSamplerState;

			if (rebind)
			{
				device.SetRenderTargets(bindings);
			}
		}

		protected override void UpdateBoundingGeometry()
		{
			// Half the diagonal reaches all four corners; e.g. a 1 by 1 quad gives about 0.707.
			float radius = (float)Math.Sqrt(width * width + depth * depth) / 2f;
			BoundingSphere = new BoundingSphere(Vector3.Zero, radius).Transform(Transform);
		}
	}
}
