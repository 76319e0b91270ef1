/*
 * Plays a flipbook animation by showing one texture file per 1/60-second frame from a content
 * directory. SetTextureDirectory records the relative path used for loading and lists the files of
 * the matching folder under the content root. GetValueCore turns the current time into a frame
 * index that wraps around the list, then loads that texture by asset name. GetTotalDuration is
 * finite only when IterationLimit has a value.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Animations
{
	public class Texture2DAnimation : Animation <
	
			Texture2D,
			Texture2DAnimation
	
	>
	{
		private string baseDirectory;
		private DirectoryInfo textureDirectory;
		/// <summary>
		/// Setting this rebuilds the frame list in the order GetFiles returns, and GetValueCore
		/// indexes that list.
		/// </summary>
		public DirectoryInfo TextureDirectory
		{
			get
			{
				return textureDirectory;
			}
			set
			{
				textureDirectory = value;
				files = new List<FileInfo>(textureDirectory.GetFiles());
			}
		}
		
		public LoopType LoopType
		{
			get;
			set;
		}
		
		public int? IterationLimit
		{
			get;
			set;
		}
		
		/// <summary>
		/// Each read creates a new traits instance.
		/// </summary>
		public override IAnimationValueTraits<Texture2D> Traits
		{
			get
			{
				return new Texture2DAnimationValueTraits();
			}
		}
		
		private List<FileInfo> files = new List<FileInfo>();
		
		[Obsolete]
		public Texture2DAnimation()
		{
			this.LoopType = AlreVan.GameCommon.Animations.LoopType.Forward;
			this.IterationLimit = null;
		}
		
		protected override void SnapshotAndReplace(IAnimation<Texture2D> Animation, Texture2D CurrentValue)
		{
		}
		
		protected override void Combine(IAnimation<Texture2D> Animation)
		{
		}
		
		public void SetTextureDirectory(string TextureDirectory)
		{
			baseDirectory = TextureDirectory;
			// The directory is resolved under the content root for listing, while baseDirectory
			// stays relative for LoadContent.
			this.TextureDirectory = new DirectoryInfo(MotiveUtil.ContentDirectory + "/" + TextureDirectory);
		}
		
		public override TimeSpan GetTotalDuration(Texture2D DefaultSource, Texture2D DefaultTarget)
		{
			TimeSpan duration = TimeSpan.MaxValue;
			if (this.IterationLimit.HasValue)
			{
				// Covers one pass over the frames whatever the limit's value: 30 files gives 0.5
				// seconds.
				duration = TimeSpan.FromSeconds((1.0 / 60.0) * files.Count);
			}
			return duration;
		}
		
		protected override Texture2D GetValueCore(TimeSpan CurrentTime, Texture2D DefaultSource, Texture2D DefaultTarget)
		{
			int file = 0;
			
			double target = CurrentTime.TotalMilliseconds;
			double step = TimeSpan.FromSeconds(1.0 / 60.0).TotalMilliseconds;

			// Rounds to the nearest frame: 250 ms / 16.667 ms = 15.
			file = (int)Math.Round(target / step);
			
			// Wraps past the last frame, so 15 with 10 files gives 5; an empty list makes this
			// throw DivideByZeroException.
			file = file % files.Count;
			
			// The extension is dropped because content is loaded by asset name.
			return MotiveUtil.LoadContent<Texture2D>(baseDirectory + "/" + Path.GetFileNameWithoutExtension(files[file].Name));
		}
	}
}
