/*
 * Draws one lobby slot as a half-transparent black panel with a picture on the left and two text
 * lines beside it, refreshing all of them from the LobbyPlayerSlot on each update. The picture is
 * shrunk to fit a 64-pixel square, and the status line is picked from the slot's occupied, ready
 * and waiting states.
 */
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Lobbies
{
    /// <summary>
    /// Shows one slot of a lobby: the gamer picture, the player's name, and whether the player is
    /// ready (or how to join the slot).
    /// </summary>
    public class LobbyPlayerSlotView : View
    {
        public const int WIDTH = 560;
        public const int HEIGHT = 84;
        private const int PICTURE_SIZE = 64;
        private const int PADDING = 10;

        private LobbyPlayerSlot slot;
        private RectangleSprite background;
        private Sprite picture;
        private TextSprite nameText;
        private TextSprite statusText;

        public LobbyPlayerSlotView(LobbyPlayerSlot Slot)
        {
            slot = Slot;

            background = new RectangleSprite();
            background.SetSize(new Vector2(WIDTH, HEIGHT));
            background.Color = Color.Black;
            background.Opacity = 0.5f;
            AddSprite(background);

            picture = new Sprite();
            picture.Position = new Vector2(PADDING, PADDING);
            AddSprite(picture);

            // The text starts to the right of the picture: 10 padding + 64 picture + 10 padding
            // puts it at x = 84.
            nameText = new TextSprite(new Vector2(PADDING * 2 + PICTURE_SIZE, PADDING), string.Empty, Color.White);
            nameText.FontName = "Fonts/BankGothicMedium";
            nameText.LineHeight = 32;
            nameText.DropShadowColor = Color.Black;
            AddSprite(nameText);

            // The status line sits 36 pixels below the name, just past the name's 32-pixel line
            // height.
            statusText = new TextSprite(new Vector2(PADDING * 2 + PICTURE_SIZE, PADDING + 36), string.Empty, Color.White);
            statusText.FontName = "Fonts/BankGothicMedium";
            statusText.LineHeight = 26;
            statusText.DropShadowColor = Color.Black;
            AddSprite(statusText);
        }

        public LobbyPlayerSlot Slot
        {
            get { return slot; }
        }

        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            ITextureResolver gamerPicture = slot.GetGamerPicture();
            // The bounds are cleared only when the texture changes, and the scaling below is
            // skipped until they are nonzero again.
            if (picture.Texture != gamerPicture)
            {
                picture.Texture = gamerPicture;
                picture.TextureBounds = Rectangle.Empty;
            }
            Rectangle bounds = picture.TextureBounds;
            if (bounds.Width > 0 && bounds.Height > 0)
            {
                // The longer side decides the scale, so the picture fits in 64x64 and keeps its
                // aspect ratio; for example, a 184x96 texture gives 64/184 ≈ 0.348 and is drawn at
                // about 64x33.
                float scale = (float)PICTURE_SIZE / System.Math.Max(bounds.Width, bounds.Height);
                picture.Scale = new Vector2(scale, scale);
            }

            nameText.Text = slot.GetPlayerName();

            // The checks run in order, so ready wins over waiting. A slot with a local gamer index
            // gets the "Press A" prompt, while a slot without one (remote) shows "Not ready".
            if (!slot.IsOccupied)
                statusText.Text = string.Empty;
            else if (slot.IsReady)
                statusText.Text = "Ready!";
            else if (slot is LobbyPlayerSlot_LocalPlayer && ((LobbyPlayerSlot_LocalPlayer)slot).IsWaitingForOpponent)
                statusText.Text = "Waiting for an opponent";
            else if (slot.LogicalGamerIndex.HasValue)
                statusText.Text = "Press A when ready";
            else
                statusText.Text = "Not ready";

            statusText.Color = slot.IsReady ? Color.LightGreen : Color.White;
        }
    }
}
