/*
 * Base for list rows that draw a 75%-opaque rectangle behind their content. Setting IsHovered or
 * IsSelected starts a 0.2-second color animation on that rectangle, with selection taking priority
 * over hover. SetWidth only stores the width, and UpdateLayout sizes the background to it and the
 * view's Height.
 */
using System;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon.Animations;

namespace AlreVan.GameCommon
{
	public abstract class ListViewItem : View
	{
		
		public int ItemIndex {get;set;}
		
		private RectangleSprite background;
		
		/// <summary>
		/// Forwards to the background rectangle, so picking hits the whole row area.
		/// </summary>
		public Color? PickID
		{
			get
			{
				return background.PickID;
			}
			set
			{
				background.PickID = value;
			}
		}
		
		private bool _isHovered;
		
		/// <summary>
		/// This is so clients of a ListViewItem can control when something gets 'hovered'.
		/// </summary>
		public bool IsHovered
		{
			get
			{
				return _isHovered;
			}
			set
			{
				// Animates only on a real change, so repeated assignments don't restart the fade.
				if (_isHovered != value)
				{
					_isHovered = value;
					UpdateBackgroundColor();
				}
			}
		}
		
		private bool _isSelected;
		
		/// <summary>
		/// This is so clients of a ListViewItem can control when something gets 'selected'.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					UpdateBackgroundColor();
				}
			}
		}
		
		private void UpdateBackgroundColor()
		{
			ColorFromToByAnimation animation = Factory<ColorFromToByAnimation>.Create();
			animation.TargetProperty = "Color";
			animation.Duration = TimeSpan.FromSeconds(0.2);
			
			// Selected wins over hovered; with neither set the background fades to transparent.
			if (_isSelected)
			{
				animation.To = Color.FromNonPremultiplied(250, 167, 29, 255);
			}
			else if (_isHovered)
			{
				animation.To = Color.FromNonPremultiplied(255, 200, 65, 255);
			}
			else
			{
				animation.To = Color.Transparent;
			}
			
			GameBase.AnimationManager.StartAnimation(animation, background);
		}
		
		public ListViewItem() {
			background = new RectangleSprite();
			background.Color = Color.Transparent;
			background.IncludeInBounds = false;
			background.Opacity = 0.75f;
			
			AddSprite(background);
		}
		
		int _width;
		/// <summary>
		/// Takes effect at the next UpdateLayout, not immediately.
		/// </summary>
		public void SetWidth(int Width)
		{
			_width = Width;
		}

		protected override void UpdateLayout()
		{
			base.UpdateLayout();
			
			background.SetSize(new Vector2(_width, Height));
		}
	}
}
