/*
 * Draws an axis gizmo at the visual's Transform: a red X, green Y and blue Z line, each reaching
 * LineLength along the positive axis and half that along the negative one. UpdateBuffer rebuilds
 * the vertex array whenever the length changes and discards the GPU buffer. Draw then lazily
 * uploads a new buffer on the next frame.
 */
using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
	public class CoordinateSystemVisual : Visual3D
	{
		/// <summary>
		/// Only the property setter rebuilds the vertices; writing the field directly does not.
		/// </summary>
		public float LineLength { get { return lineLength; } set { lineLength = value; UpdateBuffer(); } }
		#region Fields
		/// <summary>
		/// Static, so every instance shares one BasicEffect, created on the first Draw of any
		/// instance.
		/// </summary>
		static BasicEffect lineEffect;
		VertexBuffer vertexBuffer;
		VertexPositionColor[] pointList;
		float lineLength;
		#endregion

		public CoordinateSystemVisual()
		{
			lineLength = 1f;
			UpdateBuffer();
		}

		private void UpdateBuffer()
		{
			// With LineLength 2, the X line runs from (2, 0, 0) to (-1, 0, 0).
			pointList = new VertexPositionColor[6];
			pointList[0] = new VertexPositionColor(new Vector3(LineLength, 0f, 0f), Color.Red);
			pointList[1] = new VertexPositionColor(new Vector3(-LineLength / 2f, 0f, 0f), Color.Red);
			pointList[2] = new VertexPositionColor(new Vector3(0, LineLength, 0), Color.Green);
			pointList[3] = new VertexPositionColor(new Vector3(0, -LineLength / 2f, 0), Color.Green);
			pointList[4] = new VertexPositionColor(new Vector3(0, 0, LineLength), Color.Blue);
			pointList[5] = new VertexPositionColor(new Vector3(0, 0, -LineLength / 2f), Color.Blue);
			//dispose of the old vertexbuffer; we created new vertices.
			if (vertexBuffer != null)
			{
				vertexBuffer.Dispose();
				vertexBuffer = null;
			}
		}

		public override void Draw(GameTime GameTime, Camera Camera)
		{
			if (lineEffect == null)
			{
				lineEffect = new BasicEffect(GameBase.GraphicsDevice);
				lineEffect.VertexColorEnabled = true;
			}

			lineEffect.Projection = Camera.Projection;
			lineEffect.View = Camera.View;
			lineEffect.World = Transform;

			lineEffect.CurrentTechnique.Passes[0].Apply();
			if (vertexBuffer == null)
			{
				// A null buffer means either no upload has happened yet or UpdateBuffer has
				// discarded the old one, so the current pointList is uploaded here.
				vertexBuffer = new VertexBuffer(GameBase.GraphicsDevice, typeof(VertexPositionColor), pointList.Length, BufferUsage.None);
				vertexBuffer.SetData(pointList);
			}


			GameBase.GraphicsDevice.SetVertexBuffer(vertexBuffer);
			// Six vertices drawn as a LineList give 6 / 2 = 3 lines.
			GameBase.GraphicsDevice.DrawPrimitives(PrimitiveType.LineList, 0, pointList.Length / 2);
		}

		protected override void UpdateBoundingGeometry()
		{
			// Not applicable.
		}
	}
}
