/*
 * Base class for animations that move a transform from start to end position, rotation and scale
 * over a fixed duration. Each Update adds elapsed game time and passes the completed fraction to
 * the subclass's UpdatePosition, UpdateRotation and UpdateScale, which set the protected
 * properties. Those setters flag the cached matrix as stale, and Transform rebuilds it lazily on
 * its next read. Once the duration is reached the end values are applied directly and
 * AnimationComplete is raised.
 */
using System;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon.Animations;

namespace AlreVan.GameCommon
{
	public abstract class TransformAnimation : ITransformAnimation
	{
		protected Vector3 StartPosition { get; private set; }
		protected Quaternion StartRotation { get; private set; }
		protected Vector3 StartScale { get; private set; }
		protected Vector3 EndPosition { get; private set; }
		protected Quaternion EndRotation { get; private set; }
		protected Vector3 EndScale { get; private set; }
		
		private Vector3 position = Vector3.Zero;
		private Quaternion rotation = Quaternion.Identity;
		private Vector3 scale = Vector3.One;
		/// <summary>
		/// Cached result of Transform, valid while updateTransform is false.
		/// </summary>
		private Matrix transform = Matrix.Identity;
		
		public Vector3 Position
		{
			get
			{
				return position;
			}
			
			protected set
			{
				if (position != value)
				{
					position = value;
					updateTransform = true;
				}
			}
		}
		
		public Quaternion Rotation
		{
			get
			{
				return rotation;
			}
			
			protected set
			{
				if (rotation != value)
				{
					rotation = value;
					updateTransform = true;
				}
			}
		}
		
		public Vector3 Scale
		{
			get
			{
				return scale;
			}
			
			protected set
			{
				if (scale != value)
				{
					scale = value;
					updateTransform = true;
				}
			}
		}
		
		public Matrix Transform
		{
			get
			{
				if (updateTransform)
				{
					// Applies scale first, then rotation, then translation.
					transform = Matrix.CreateScale(scale) * Matrix.CreateFromQuaternion(rotation) * Matrix.CreateTranslation(position);
					updateTransform = false;
				}
				return transform;
			}
		}

		public event EventHandler AnimationComplete;
		
		private TimeSpan duration;
		private TimeSpan elapsed;
		/// <summary>
		/// Set by any property change and cleared only when Transform is read.
		/// </summary>
		private bool updateTransform;
		
		public TransformAnimation(Vector3 StartPosition, Vector3 EndPosition, Quaternion StartRotation, Quaternion EndRotation, Vector3 StartScale, Vector3 EndScale, TimeSpan Duration)
		{
			this.StartPosition = StartPosition;
			// Goes through the setter, so a start value unlike the defaults marks the matrix
			// stale; a start equal to the defaults leaves the Identity matrix, which already
			// matches.
			this.Position = StartPosition;
			this.EndPosition = EndPosition;
			
			this.StartRotation = StartRotation;
			this.Rotation = StartRotation;
			this.EndRotation = EndRotation;
			
			this.StartScale = StartScale;
			this.Scale = StartScale;
			this.EndScale = EndScale;
			
			this.duration = Duration;
		}

		public bool Update(GameTime gameTime)
		{
			elapsed += gameTime.ElapsedGameTime;
			
			// A zero duration takes this branch on the first call, so the percentage below never
			// divides by zero. Because elapsed keeps growing, every later call also lands here and
			// raises AnimationComplete again.
			if (elapsed >= duration)
			{
				Position = EndPosition;
				Rotation = EndRotation;
				Scale = EndScale;
				
				if(AnimationComplete != null) AnimationComplete(this, EventArgs.Empty);
			}
			else
			{
				// Example: 100 ms elapsed of 400 ms gives 0.25.
				float Percent = (float)elapsed.TotalMilliseconds / (float)duration.TotalMilliseconds;
				
				UpdatePosition(Percent);
				UpdateRotation(Percent);
				UpdateScale(Percent);
			}
			// True when something changed since Transform was last read.
			return updateTransform;
		}
		
		protected abstract void UpdatePosition(float Percent);
		protected abstract void UpdateRotation(float Percent);
		protected abstract void UpdateScale(float Percent);
	}
}
