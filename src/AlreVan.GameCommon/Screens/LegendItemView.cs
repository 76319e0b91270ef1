/*
 * Shows one entry of an on-screen input legend, a button or key icon beside a caption, and passes
 * mouse, hotkey and Space-key input on it to the entry's actions. LegendItemView wraps a
 * LegendEntry; each UpdateInternal recomputes its pick ID and copies text, texture and texture
 * bounds from the entry, then UpdateLayout sizes the background and border and centers icon and
 * text in one padded row. LegendButtonEntry picks a controller-button texture or a region of a
 * keyboard sprite sheet from the allowed gamer's input mode, using the view's two static helpers.
 * Hover and focus changes fade the background color, and LegendHiddenEntry and LegendInfoEntry
 * cover entries that are not drawn or that carry a fixed texture.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon.Screens
{
    /// <summary>
    /// Its sprites are added to the view only when the entry is visible, so a hidden entry still
    /// takes hotkeys and input but draws nothing.
    /// </summary>
    public class LegendItemView : View, IHasHotkeys, IControl
    {
        Sprite buttonSprite;
        TextSprite textSprite;
        BorderSprite border;
        /// <summary>
        /// Carries the pick ID through PickID and gets its color from the hover and focus fade.
        /// </summary>
        RectangleSprite background;

        public LegendEntry Entry { get; private set; }

        public int LineHeight { get { return textSprite.LineHeight; } set { textSprite.LineHeight = value; } }
        public string FontName { get { return textSprite.FontName; } set { textSprite.FontName = value; } }
        public Color FontColor { get { return textSprite.Color; } set { textSprite.Color = value; } }
        public Color DropShadowColor { get { return textSprite.DropShadowColor; } set { textSprite.DropShadowColor = value; } }
        public Vector2 DropShadowOffset { get { return textSprite.DropShadowOffset; } set { textSprite.DropShadowOffset = value; } }

        public int ButtonAndTextSpacing { get; set; }
        public int Padding { get; set; }
        /// <summary>
        /// Stored on the background sprite; UpdateLayout also uses whether it has a value to show
        /// or hide the background and border.
        /// </summary>
        public Color? PickID { get { return background.PickID; } set { background.PickID = value; } }

        public int ControlID { get; set; }

        public bool AllowNavigationTo
        {
            // Always false, so this item is not offered as a navigation target even though Focus
            // and Blur exist.
            get { return false; }
        }

        bool _isHovered;
        public bool IsHovered
        {
            get { return _isHovered; }
            // A fade starts only when the value really changes, so setting it every frame to the
            // same value does not restart the animation.
            set
            {
                if (_isHovered != value)
                {
                    _isHovered = value;
                    UpdateBackgroundColor();
                }
            }
        }

        bool _isFocused;
        private bool IsFocused
        {
            get { return _isFocused; }
            // Same change-only rule as IsHovered; changed only through Focus and Blur.
            set
            {
                if (_isFocused != value)
                {
                    _isFocused = value;
                    UpdateBackgroundColor();
                }
            }
        }



        /// <summary>
        /// Fades the background over 0.2 seconds to a color chosen by priority: the hover color if
        /// hovered, else the focus color if focused, else gray. Because hover is checked first, an
        /// item that is both hovered and focused shows the hover color. A new animation is created
        /// on each call and started with SnapshotAndReplace handoff on the background.
        /// </summary>
        private void UpdateBackgroundColor()
        {
            var anim = Factory<ColorFromToByAnimation>.Create();
            anim.TargetProperty = "Color";
            anim.TargetObject = background;
            var color = Color.Gray;
            if (_isHovered)
            {
                color = new Color(255, 207, 69);
            }
            else if (_isFocused)
            {
                color = new Color(250, 167, 29);
            }
            anim.To = color;
            anim.Duration = TimeSpan.FromSeconds(0.2);
            anim.HandoffBehavior = AnimationHandoffBehavior.SnapshotAndReplace;
            GameBase.AnimationManager.StartAnimation(anim, background);
        }



        public void Focus()
        {
            IsFocused = true;
        }

        public void Blur()
        {
            IsFocused = false;
        }

        /// <summary>
        /// Runs PressedAction for a mouse click. It returns true only if the entry is a button
        /// entry, the gamer is allowed (no AllowedGamer means any gamer) and a pressed action
        /// exists. It never runs ReleasedAction.
        /// </summary>
        private bool Select(LogicalGamerIndex lgi)
        {
            bool result = false;
            LegendButtonEntry entry = Entry as LegendButtonEntry;

            if (entry != null && (!entry.AllowedGamer.HasValue || entry.AllowedGamer.Value == lgi))
            {
                if (entry.PressedAction != null)
                {
                    entry.PressedAction(lgi);
                    result = true;
                }
            }
            
            return result;
        }


        /// <summary>
        /// Mouse enter and leave only switch hover state, which fades the background, and always
        /// report the event as handled.
        /// </summary>
        public bool Enter(LogicalGamerIndex lgi)
        {
            this.IsHovered = true;
            return true;
        }

        public bool Leave(LogicalGamerIndex lgi)
        {
            this.IsHovered = false;
            return true;
        }

        /// <summary>
        /// Scrolling is never handled here.
        /// </summary>
        public bool Scroll(LogicalGamerIndex lgi, int Delta)
        {
            return false;
        }

        int _buttonHeight;
        public int ButtonHeight { get { return _buttonHeight; } set { _buttonHeight = value; } }

        /// <summary>
        /// Null for entries that are not button entries, such as info entries; the same holds for
        /// ControllerButton and AllowedGamer below.
        /// </summary>
        public Keys? KeyboardKey
        {
            get
            {
                var key = default(Keys?);
                LegendButtonEntry entry = Entry as LegendButtonEntry;
                if (entry != null) key = entry.KeyboardKey;
                return key;
            }
        }

        public Buttons? ControllerButton
        {
            get
            {
                var button = default(Buttons?);
                LegendButtonEntry entry = Entry as LegendButtonEntry;
                if (entry != null) button = entry.ControllerButton;
                return button;
            }
        }

        public LogicalGamerIndex? AllowedGamer
        {
            get
            {
                var lgi = default(LogicalGamerIndex?);
                LegendButtonEntry entry = Entry as LegendButtonEntry;
                if (entry != null) lgi = entry.AllowedGamer;
                return lgi;
            }
        }

        /// <summary>
        /// Defaults of 5 pixels spacing, 5 pixels padding and black text are set after the sprites
        /// exist, because FontColor writes through to textSprite.
        /// </summary>
        public LegendItemView(LegendEntry Entry)
        {
            this.Entry = Entry;
            background = new RectangleSprite { Color = Color.Gray, Opacity = 0.75f };
            border = new BorderSprite { Color = Color.Black, BorderThickness = 2 };
            buttonSprite = new Sprite();
            textSprite = new TextSprite();

            // Text is copied here and again on every UpdateInternal, so later changes to
            // Entry.Text show up in the next update.
            textSprite.Text = Entry.Text;

            if (Entry.IsVisible)
            {
                this.AddSprite(background);
                this.AddSprite(border);
                this.AddSprite(buttonSprite);
                this.AddSprite(textSprite);
            }

            this.ButtonAndTextSpacing = 5;
            this.Padding = 5;
            this.FontColor = Color.Black;
        }


        /// <summary>
        /// Only the Space key is handled, and only for button entries whose allowed gamer matches
        /// lgi or that allow any gamer. A press is tested first, so if the gamepad state reports
        /// both a press and a release at once, only PressedAction runs. It returns true only when
        /// an action actually ran.
        /// </summary>
        public bool ProcessInputs(LogicalGamerIndex lgi)
        {
            bool result = false;
            LegendButtonEntry entry = Entry as LegendButtonEntry;

            if (entry != null && (!entry.AllowedGamer.HasValue || entry.AllowedGamer.Value == lgi))
            {
                if (InputHelper.GamePads[lgi].WasKeyPressed(Keys.Space) && entry.PressedAction != null)
                {
                    entry.PressedAction(lgi);
                    result = true;
                }
                else if (InputHelper.GamePads[lgi].WasKeyReleased(Keys.Space) && entry.ReleasedAction != null)
                {
                    entry.ReleasedAction(lgi);
                    result = true;
                }
            }

            
            return result;
        }

        /// <summary>
        /// Gives the item a pick ID, built from ControlID, only when the entry is clickable and its
        /// gamer is not in GamePad input mode; otherwise PickID is null. A null PickID hides the
        /// background and border in UpdateLayout.
        /// </summary>
        public void UpdatePickIDs()
        {
            // For a button entry, InputMode reads the allowed gamer's current input mode and falls
            // back to gamer One when AllowedGamer is null.
            bool suppressClickSubControl = (Entry is LegendButtonEntry) && ((LegendButtonEntry)Entry).InputMode == InputMode.GamePad;

            if (Entry.IsClickable && !suppressClickSubControl)
            {
                this.PickID = ControlEncoder.EncodePick(this.ControlID);
            }
            else
            {
                this.PickID = null;
            }
        }


        #region Static Utility

        /// <summary>
        /// Maps a key to its region in the keyboard sprite sheet, a grid of 80x80 cells. The
        /// rectangle's X is yOffsetCounter*80 and its Y is xOffsetCounter*80, and widthCounter
        /// widens the region. For example Keys.A gives (80, 400, 80, 80), Space gives (0, 800, 240,
        /// 80), and a key with no case gives (0, 640, 160, 80).
        /// </summary>
        public static Rectangle KeyToTextureBounds(Keys Key)
        {
            // Hardcoded offsets for where images exist in the sprite sheet
            int xOffsetCounter = 0;
            int yOffsetCounter = 0;
            int widthCounter = 1;

            // images are 80x80 in size
            int Width = 80;
            int Height = 80;

            switch (Key)
            {
                case Keys.A:
                    xOffsetCounter = 5;
                    yOffsetCounter = 1;
                    break;
                case Keys.B:
                    xOffsetCounter = 6;
                    yOffsetCounter = 10;
                    break;
                case Keys.C:
                    xOffsetCounter = 6;
                    yOffsetCounter = 8;
                    break;
                case Keys.D:
                    xOffsetCounter = 5;
                    yOffsetCounter = 12;
                    break;
                case Keys.E:
                    xOffsetCounter = 5;
                    yOffsetCounter = 2;
                    break;
                case Keys.F:
                    xOffsetCounter = 5;
                    yOffsetCounter = 13;
                    break;
                case Keys.G:
                    xOffsetCounter = 6;
                    yOffsetCounter = 0;
                    break;
                case Keys.H:
                    xOffsetCounter = 6;
                    yOffsetCounter = 1;
                    break;
                case Keys.I:
                    xOffsetCounter = 5;
                    yOffsetCounter = 7;
                    break;
                case Keys.J:
                    xOffsetCounter = 6;
                    yOffsetCounter = 2;
                    break;
                case Keys.K:
                    xOffsetCounter = 6;
                    yOffsetCounter = 3;
                    break;
                case Keys.L:
                    xOffsetCounter = 6;
                    yOffsetCounter = 4;
                    break;
                case Keys.M:
                    xOffsetCounter = 6;
                    yOffsetCounter = 5;
                    break;
                case Keys.N:
                    xOffsetCounter = 6;
                    yOffsetCounter = 11;
                    break;
                case Keys.O:
                    xOffsetCounter = 5;
                    yOffsetCounter = 8;
                    break;
                case Keys.P:
                    xOffsetCounter = 5;
                    yOffsetCounter = 9;
                    break;
                case Keys.Q:
                    xOffsetCounter = 5;
                    yOffsetCounter = 10;
                    break;
                case Keys.R:
                    xOffsetCounter = 5;
                    yOffsetCounter = 3;
                    break;
                case Keys.S:
                    xOffsetCounter = 5;
                    yOffsetCounter = 11;
                    break;
                case Keys.T:
                    xOffsetCounter = 5;
                    yOffsetCounter = 4;
                    break;
                case Keys.U:
                    xOffsetCounter = 5;
                    yOffsetCounter = 6;
                    break;
                case Keys.V:
                    xOffsetCounter = 6;
                    yOffsetCounter = 9;
                    break;
                case Keys.W:
                    xOffsetCounter = 6;
                    yOffsetCounter = 6;
                    break;
                case Keys.X:
                    xOffsetCounter = 6;
                    yOffsetCounter = 7;
                    break;
                case Keys.Y:
                    xOffsetCounter = 5;
                    yOffsetCounter = 5;
                    break;
                case Keys.Z:
                    xOffsetCounter = 5;
                    yOffsetCounter = 0;
                    break;
                case Keys.Space:
                    xOffsetCounter = 10;
                    yOffsetCounter = 0;
                    widthCounter = 3;
                    break;

                // Right and LeftControl share one cell, and both Alt keys share another.
                case Keys.Right:
                case Keys.LeftControl:
                    xOffsetCounter = 0;
                    yOffsetCounter = 0;
                    break;
                case Keys.LeftAlt:
                case Keys.RightAlt:
                    xOffsetCounter = 10;
                    yOffsetCounter = 6;
                    break;

                case Keys.Insert:
                    xOffsetCounter = 4;
                    yOffsetCounter = 0;
                    break;
                        
                case Keys.Escape:
                    xOffsetCounter = 0;
                    yOffsetCounter = 10;
                    break;
                case Keys.Back:
                    xOffsetCounter = 8;
                    yOffsetCounter = 2;
                    widthCounter = 2;
                    break;

                default:
                    xOffsetCounter = 8;
                    yOffsetCounter = 0;
                    widthCounter = 2;
                    break;

            } // End switch(key)

            // Final return that passes in all hardcoded values 
            return new Rectangle(yOffsetCounter * Width, xOffsetCounter * Height, Width * widthCounter, Height);  
        }// End Function


        /// <summary>
        /// Maps a controller button, passed as its integer enum value, to a texture resource name.
        /// Values with no case keep the initial name.
        /// </summary>
        public static ITextureResolver ButtonToTexture(int button)
        {
            string textureName = string.Empty;
            switch (button)
            {
                case 4096: textureName = "Textures/xboxControllerButtonA_80"; break;
                case 8192: textureName = "Textures/xboxControllerButtonB_80"; break;
                case 16384: textureName = "Textures/xboxControllerButtonX_80"; break;
                case 32768: textureName = "Textures/xboxControllerButtonY_80"; break;
                case 16: textureName = "Textures/xboxControllerStart_80"; break;
                case 32: textureName = "Textures/xboxControllerBack_80"; break;
                case 64: textureName = "Textures/xboxControllerLeftThumbstick_80"; break;
                case 128: textureName = "Textures/xboxControllerRightThumbstick_80"; break;
                case 256: textureName = "Textures/xboxControllerLeftShoulder_80"; break;
                case 512: textureName = "Textures/xboxControllerRightShoulder_80"; break;
                case 2048: textureName = "Textures/xboxControllerGuide_40"; break;
            }
            return new ResourceTextureResolver(textureName);

        }
        #endregion



        /// <summary>
        /// Runs every update, so the pick ID, caption, texture and texture bounds follow the
        /// entry's current state and the gamer's input mode, for example when a gamer switches
        /// between keyboard and gamepad. The border and background are reset to zero size here, and
        /// UpdateLayout sets their real size.
        /// </summary>
        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            this.UpdatePickIDs();

            textSprite.Text = Entry.Text; buttonSprite.Texture = Entry.Texture;
            buttonSprite.TextureBounds = Entry.TextureBounds;

            border.SetSize(Vector2.Zero);
            background.SetSize(Vector2.Zero);
        }

        /// <summary>
        /// Once set, this value replaces the computed width in UpdateLayout, whether it is larger
        /// or smaller than the content.
        /// </summary>
        int? forcedWidth = null;
        public void ForceWidth(int Width)
        {
            forcedWidth = Width;
        }

        /// <summary>
        /// Scales the icon to ButtonHeight and sizes the box to icon width plus text width plus
        /// padding on both sides plus spacing, with height equal to the scaled icon plus padding.
        /// For example, with ButtonHeight 40, an 80-pixel icon, text 100 wide and 20 high, and
        /// padding and spacing of 5: scale 0.5, width 40+100+10+5=155, height 50. The icon sits at
        /// (5, 5) and the text at (50, 15), each centered in a row of height max(40, 20).
        /// </summary>
        protected override void UpdateLayout()
        {
            base.UpdateLayout();

            background.Position = Vector2.Zero; border.Position = Vector2.Zero;
            // ButtonHeight must be set and the button sprite must have a height, or the scale is
            // zero or not a number.
            buttonSprite.Scale = new Vector2(this.ButtonHeight / (float)buttonSprite.Height);

            float totalWidth = buttonSprite.Width * buttonSprite.Scale.X +
                                textSprite.Width +
                                Padding * 2 + ButtonAndTextSpacing;

            // NOTE: this is a cheapskate way to impose a min width. If it works, make this more elegant.
            if (forcedWidth.HasValue)
            {
                totalWidth = forcedWidth.Value;
            }

            background.SetSize(new Vector2(totalWidth, buttonSprite.Height * buttonSprite.Scale.Y + Padding * 2));
            border.SetSize(new Vector2(totalWidth, buttonSprite.Height * buttonSprite.Scale.Y + Padding * 2));
            border.IsVisible = background.IsVisible = this.PickID.HasValue;

            // Both icon and text are centered vertically in the taller of the two, and positions
            // are rounded to whole pixels.
            float rowHeight = Math.Max(buttonSprite.Height * buttonSprite.Scale.Y, textSprite.Height * textSprite.Scale.Y);

            buttonSprite.Position = new Vector2(Padding,
                (int)Math.Round((rowHeight - buttonSprite.Height * buttonSprite.Scale.Y) / 2f) + Padding);

            textSprite.Position = new Vector2((int)Math.Round(buttonSprite.Width * buttonSprite.Scale.X + ButtonAndTextSpacing) + Padding,
                (int)Math.Round((rowHeight - textSprite.Height * textSprite.Scale.Y) / 2f) + Padding);
        }


        /// <summary>
        /// Unlike Select and ProcessInputs, the hotkey handlers do not check AllowedGamer; they
        /// only need a button entry with the matching action.
        /// </summary>
        public void OnHotkeyUp(LogicalGamerIndex lgi)
        {
            LegendButtonEntry entry = Entry as LegendButtonEntry;
            if (entry != null )
            {
                if(entry.ReleasedAction != null)
                {
                    entry.ReleasedAction(lgi);
                }
            }

        }

        public void OnHotkeyDown(LogicalGamerIndex lgi)
        {
            LegendButtonEntry entry = Entry as LegendButtonEntry;
            if (entry != null)
            {
                if (entry.PressedAction != null)
                {
                    entry.PressedAction(lgi);
                }
            }

        }

        #region IControl Members

        /// <summary>
        /// A left-button press captures the mouse to this control and sub-component, so the
        /// matching MouseUp comes back here. Other buttons are not handled.
        /// </summary>
        public bool MouseDown(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            bool result = false;

            if ((button & MouseButton.Left) == MouseButton.Left)
            {
                result = true;
                InputHelper.CaptureMouse(new Pair<IControl, int>(this, SubComponentID));
            }

            return result;
        }

        public bool MouseMove(LogicalGamerIndex lgi, int SubComponentID)
        {
            return false;
        }

        /// <summary>
        /// The capture is always released. The result stays true unless a left release with a
        /// captured control and a real sub-component (not -1) runs Select, in which case Select's
        /// result is returned.
        /// </summary>
        public bool MouseUp(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            bool result = true;

            if ((button & MouseButton.Left) == MouseButton.Left)
            {
                if (InputHelper.CapturedControl != null && SubComponentID != -1)
                {
                    result = Select(lgi);
                }
            }

            InputHelper.ReleaseMouseCapture();

            return result;
        }

        #endregion
    }


    /// <summary>
    /// Defaults to visible and not clickable; TextureBounds is empty unless a subclass overrides
    /// it.
    /// </summary>
    public abstract class LegendEntry
    {
        public string Text { get; set; }
        public abstract ITextureResolver Texture { get; }
        public virtual Rectangle TextureBounds { get { return Rectangle.Empty; } }

        public bool IsClickable { get; protected set; }
        public bool IsVisible { get; set; }

        public LegendEntry()
        {
            IsVisible = true;
            IsClickable = false;
        }
    }

    public class LegendButtonEntry : LegendEntry
    {
        /// <summary>
        /// The input mode of the allowed gamer, or of gamer One when any gamer is allowed; Texture
        /// and TextureBounds both depend on it.
        /// </summary>
        public InputMode InputMode { get { return InputHelper.GamePads[AllowedGamer.HasValue ? AllowedGamer.Value : LogicalGamerIndex.One].InputMode; } }

        public Buttons ControllerButton { get; set; }
        public Keys KeyboardKey { get; set; }

        public GamerAction PressedAction { get; set; }
        public GamerAction ReleasedAction { get; set; }

        public LogicalGamerIndex? AllowedGamer { get; set; }

        /// <summary>
        /// In GamePad mode this is the per-button texture; in any other mode it is the keyboard
        /// sprite sheet.
        /// </summary>
        public override ITextureResolver Texture
        {
            get
            {
                ITextureResolver texture = null;
                switch (this.InputMode)
                {
                    case AlreVan.GameCommon.InputMode.GamePad:
                        texture = LegendItemView.ButtonToTexture((int)ControllerButton);
                        break;
                    case AlreVan.GameCommon.InputMode.KeyboardMouse:
                        texture = new ResourceTextureResolver("Textures/keyboardkeys");
                        break;
                    default:
                        texture = new ResourceTextureResolver("Textures/keyboardkeys");
                        break;

                }
                return texture;
            }
        }

        /// <summary>
        /// In KeyboardMouse mode this is the key's cell in the sheet; in GamePad or any other mode
        /// it is Rectangle.Empty.
        /// </summary>
        public override Rectangle TextureBounds
        {
            get
            {
                var lgi = AllowedGamer.HasValue ? AllowedGamer.Value : LogicalGamerIndex.One;
                Rectangle bounds = Rectangle.Empty;

                switch (InputHelper.GamePads[lgi].InputMode)
                {
                    case AlreVan.GameCommon.InputMode.GamePad:
                        bounds = Rectangle.Empty;
                        break;
                    case AlreVan.GameCommon.InputMode.KeyboardMouse:
                        bounds = LegendItemView.KeyToTextureBounds(this.KeyboardKey);
                        break;
                }
                return bounds;
            }
        }

        #region ctor's
        /// <summary>
        /// Chains to the full constructor with no released action; by default it is bound to gamer
        /// One and is clickable.
        /// </summary>
        public LegendButtonEntry(Buttons Button, Keys Key, string Text, GamerAction PressedAction, LogicalGamerIndex? GamerIndex = LogicalGamerIndex.One, bool Clickable = true)
            : this(Button, Key, Text, PressedAction, null, GamerIndex, Clickable)
        {

        }

        public LegendButtonEntry(Buttons Button, Keys Key, string Text, GamerAction PressedAction, GamerAction ReleasedAction, LogicalGamerIndex? GamerIndex = LogicalGamerIndex.One, bool Clickable = true)
        {
            this.ControllerButton = Button;
            this.KeyboardKey = Key;
            this.Text = Text;
            this.PressedAction = PressedAction;
            this.ReleasedAction = ReleasedAction;
            this.AllowedGamer = GamerIndex;
            this.IsClickable = Clickable;
        }
        #endregion
    }

    public class LegendHiddenEntry : LegendButtonEntry
    {
        /// <summary>
        /// Same arguments as a button entry, but IsVisible is set to false, so the view adds no
        /// sprites while still handling the entry's input.
        /// </summary>
        public LegendHiddenEntry(Buttons Button, Keys Key, string Text, GamerAction PressedAction, GamerAction ReleasedAction, LogicalGamerIndex? GamerIndex = LogicalGamerIndex.One, bool Clickable = true)
            : base(Button, Key, Text, PressedAction, ReleasedAction, GamerIndex, Clickable)
        {
            this.IsVisible = false;
            this.ControllerButton = Button;
            this.KeyboardKey = Key;
            this.Text = Text;
            this.PressedAction = PressedAction;
            this.ReleasedAction = ReleasedAction;
            this.AllowedGamer = GamerIndex;
            this.IsClickable = Clickable;
        }
    }

    /// <summary>
    /// A legend entry with a fixed texture and caption; it is never clickable and has no actions,
    /// so the view's input paths ignore it.
    /// </summary>
    public class LegendInfoEntry : LegendEntry
    {
        ITextureResolver _texture;
        public override ITextureResolver Texture
        {
            get { return _texture; }
        }

        public LegendInfoEntry(ITextureResolver Texture, string Text)
        {
            _texture = Texture;
            this.Text = Text;

            this.IsClickable = false;
        }
    }
}
