using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Screens
{
	/// <summary>
	/// Shows a message in a framed box: the text is broken into lines that fit the
	/// box, and centered in it.
	/// </summary>
	public class TextBlobView : View
	{
		private const int PADDING = 10;
		private const int BORDER_THICKNESS = 2;

		private RectangleSprite background;
		private BorderSprite border;
		private TextSprite text;

		/// <summary>
		/// Gets or sets the color of the frame around the box.
		/// </summary>
		public Color BorderColor
		{
			get { return border.Color; }
			set { border.Color = value; }
		}

		/// <summary>
		/// Gets or sets the box, in the coordinates of this view.
		/// </summary>
		public Rectangle BoundingRectangle { get; set; }

		/// <summary>
		/// Gets or sets the message shown in the box.
		/// </summary>
		public string Message
		{
			get { return text.Text; }
			set { text.Text = value; }
		}

		public TextBlobView()
		{
			background = new RectangleSprite();
			// Alpha 200 of 255 leaves the box about 78% opaque.
			background.Color = Color.FromNonPremultiplied(40, 40, 40, 200);
			// Added in drawing order: background, border, then text on top, since sprites of equal
			// ZIndex keep the order they were added in.
			AddSprite(background);

			border = new BorderSprite();
			border.BorderThickness = BORDER_THICKNESS;
			border.Color = Color.White;
			AddSprite(border);

			text = new TextSprite();
			text.FontName = "Fonts/GillSansBold";
			text.LineHeight = 30;
			text.Color = Color.White;
			text.Justification = TextJustification.Center;
			AddSprite(text);
		}

		protected override void UpdateLayout()
		{
			base.UpdateLayout();

			Rectangle box = BoundingRectangle;
			background.Position = new Vector2(box.X, box.Y);
			background.SetSize(new Vector2(box.Width, box.Height));
			border.Position = new Vector2(box.X, box.Y);
			border.SetSize(new Vector2(box.Width, box.Height));

			Rectangle inside = box;
			// Shrinks every side by PADDING: a 400 by 200 box at (0, 0) leaves 380 by 180 at (10,
			// 10).
			inside.Inflate(-PADDING, -PADDING);
			text.CenterInBounds(inside, true);
		}
	}
}
