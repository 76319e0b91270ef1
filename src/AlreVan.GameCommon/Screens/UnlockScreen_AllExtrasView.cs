using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Screens
{
	/// <summary>
	/// Lists the unlockable extras one below the other: the picture of each extra,
	/// and beside it a box telling which game it belongs to, what it is, and whether
	/// it is unlocked or how to unlock it.
	/// </summary>
	public class UnlockScreen_AllExtrasView : View
	{
		private const int SPACING = 10;

		private List<UnlockableExtra> extras = new List<UnlockableExtra>();
		private List<Sprite> images = new List<Sprite>();

		/// <summary>
		/// Gets or sets the area the extras are listed in, in the coordinates of this view.
		/// </summary>
		public Rectangle BoundingRectangle { get; set; }

		public UnlockScreen_AllExtrasView(List<UnlockableExtra> Extras)
		{
			Refresh(Extras);
		}

		/// <summary>
		/// Shows the given extras in place of the ones shown before.
		/// </summary>
		public void Refresh(List<UnlockableExtra> Extras)
		{
			// Takes the previous extras' sprites and description views off this view before the
			// lists are replaced, so none of them stays drawn.
			for (int i = 0; i < images.Count; i++)
			{
				RemoveSprite(images[i]);
			}
			for (int i = 0; i < extras.Count; i++)
			{
				if (extras[i].DescriptionView != null)
				{
					RemoveView(extras[i].DescriptionView);
				}
			}
			images.Clear();
			// A copy, so later changes to the caller's list don't change what is shown; the extras
			// themselves are shared.
			extras = new List<UnlockableExtra>(Extras);

			for (int i = 0; i < extras.Count; i++)
			{
				UnlockableExtra extra = extras[i];

				Sprite image = new Sprite();
				image.Texture = new ResourceTextureResolver(extra.ImageFileName);
				// Locked extras are drawn half transparent.
				image.Opacity = extra.IsUnlocked ? 1f : 0.5f;
				images.Add(image);
				AddSprite(image);

				// An extra keeps its description view across refreshes; only its message is set
				// again.
				if (extra.DescriptionView == null)
				{
					extra.DescriptionView = new TextBlobView();
				}
				extra.DescriptionView.Message = extra.GameName + ": " + extra.ExtraName + "\n" +
					(extra.IsUnlocked ? "Unlocked!" : extra.HowToUnlock);
				AddView(extra.DescriptionView);
			}
		}

		protected override void UpdateLayout()
		{
			base.UpdateLayout();

			Rectangle area = BoundingRectangle;
			int y = area.Y;
			for (int i = 0; i < extras.Count; i++)
			{
				Sprite image = images[i];
				image.Position = new Vector2(area.X, y);
				// No scale until the image has a size, which also keeps the division off zero.
				if (image.Width > 0 && image.Height > 0)
				{
					image.Scale = new Vector2(UnlockableExtra.TEXTURE_WIDTH / image.Width, UnlockableExtra.TEXTURE_HEIGHT / image.Height);
				}

				int textX = area.X + UnlockableExtra.TEXTURE_WIDTH + SPACING;
				// The description box fills the row from beside the picture to the right edge of
				// the area.
				extras[i].Boundary = new Rectangle(textX, y, area.Right - textX, UnlockableExtra.TEXTURE_HEIGHT);
				extras[i].DescriptionView.BoundingRectangle = extras[i].Boundary;

				// Rows are TEXTURE_HEIGHT + SPACING apart, whatever the height of the area.
				y += UnlockableExtra.TEXTURE_HEIGHT + SPACING;
			}
		}
	}
}
