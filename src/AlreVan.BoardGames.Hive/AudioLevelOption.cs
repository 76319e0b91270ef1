/*
 * A menu row that pairs a text label with a 0 to 1 slider stepped by 0.2 and mirrors the slider
 * into AudioLevel. Each change the slider accepts (mouse, scroll, D-pad or thumbstick) updates
 * AudioLevel and then raises AudioLevelChanged. Values the slider rejects as out of range raise
 * nothing.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using AlreVan.GameCommon;
using AlreVan.GameCommon.Menus;

namespace AlreVan.BoardGames.Hive
{
    public class AudioLevelOption : MenuOption
    {
        private TextSprite _textSprite;
        private Slider _slider;

        public event EventHandler<EventArgs> AudioLevelChanged;

        public float AudioLevel { get; private set; } 

        public AudioLevelOption(string Label, float InitialValue)
        {
            _textSprite = new TextSprite(Vector2.Zero, Label, Color.Black);
            _textSprite.Position = new Vector2(150, 20);
            _textSprite.FontName = "Fonts/BankGothicMedium";
            _textSprite.LineHeight = 38;

            View.AddVisual(_textSprite);

            AudioLevel = InitialValue;

            _slider = new Slider();
            _slider.MinValue = 0.0f;
            _slider.MaxValue = 1.0f;
            _slider.StepValue = 0.2f;
            // No handler is attached yet, so AudioLevelChanged does not fire here. If InitialValue
            // lies outside 0 to 1 the slider rejects it and keeps 0, while AudioLevel keeps
            // InitialValue.
            _slider.Value = AudioLevel;
            _slider.SetSize(new Vector2(250,48));
            _slider.Position = new Vector2(460, 20);
            _slider.ValueChanged += new EventHandler<EventArgs>(_slider_ValueChanged);

            View.AddView(_slider);

            Height = 76;
            Width = 880;
        }

        private void _slider_ValueChanged(object sender, EventArgs e)
        {
            AudioLevel = _slider.Value;

            if (AudioLevelChanged != null)
            {
                AudioLevelChanged(this, System.EventArgs.Empty);
            }
        }

        protected override void OnSelected()
        {
            base.OnSelected();

            // Selecting the row lowers the level by one 0.2 step; at 0 the slider rejects the new
            // value and nothing changes.
            _slider.Value -= 0.2f;
        }

        public override bool ProcessInputs(LogicalGamerIndex lgi)
        {
            bool handled = base.ProcessInputs(lgi);

            // Right and left adjust only when the base option left the input unhandled. Each press
            // moves one StepValue, e.g. 0.4 to 0.6.
            if (!handled)
            {
                if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickRight) || InputHelper.GamePads[lgi].WasPressed(Buttons.DPadRight))
                {
                    _slider.Value += _slider.StepValue;
                    handled = true;
                }
                else if (InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickLeft) || InputHelper.GamePads[lgi].WasPressed(Buttons.DPadLeft))
                {
                    _slider.Value -= _slider.StepValue;
                    handled = true;
                }
            }

            return handled;
        }
    }
}
