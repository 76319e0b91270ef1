/*
 * A horizontal slider control holding a float Value between MinValue and MaxValue, drawn as
 * background, gray track, one tick per step and a knob. Changing the range or step rebuilds the
 * ticks. UpdateLayout places the knob and ticks proportionally across the width given by SetSize.
 * Scroll moves the value by steps. A left-button drag that starts on the knob moves it one step at
 * a time as the cursor passes half a step. Out-of-range values are dropped without raising
 * ValueChanged.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using AlreVan.GameCommon;


namespace AlreVan.BoardGames.Hive
{
    public class Slider: View, IControl
    {
        private RectangleSprite _background;
        private RectangleSprite _sliderTrack;
        private Sprite _sliderKnob;
        private List<RectangleSprite> _ticks = null;

        public event EventHandler<EventArgs> ValueChanged;


        private float _minValue;
        public float MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                _minValue = value;
                UpdateTicksVisuals();
            }
        }
        /// <summary>
        /// Defaults are 0 to 10 in steps of 1, giving 11 ticks until the caller changes them.
        /// </summary>
        private float _maxValue = 10.0f;

        public float MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                _maxValue = value;
                UpdateTicksVisuals();
            }
        }

        private float _stepValue = 1.0f;

        public float StepValue
        {
            get
            {
                return _stepValue;
            }
            set
            {
                _stepValue = value;
                UpdateTicksVisuals();
            }
        }

        private float _value;

        public float Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (value <= MaxValue && value >= MinValue)
                {
                    _value = value;

                    if (ValueChanged != null)
                    {
                        ValueChanged(this, System.EventArgs.Empty);
                    }
                }
            }
        }

        private Vector2 _size = Vector2.Zero;
        
        public Slider()
        {
            Value = 0;

            _background = new RectangleSprite();
            _sliderTrack = new RectangleSprite();

            // The 64-pixel-wide texture region at 0.75 scale gives a 48-pixel knob, so
            // UpdateLayout shifts it left by 24 to center it on its value.
            _sliderKnob = new Sprite()
            {
                Texture = new ResourceTextureResolver("Textures/2dTiles/tilesprites-small"),
                TextureBounds = new Rectangle(0, 342, 64, 57),
                Scale = new Vector2(.75f, .75f),
            };

            AddSprite(_background);
            AddSprite(_sliderTrack);
            AddSprite(_sliderKnob);

            _ticks = new List<RectangleSprite>();
            

            UpdateTicksVisuals();
        }
        private void UpdateTicksVisuals()
        {
            if (_ticks != null)
            {
                for (int i = 0; i < _ticks.Count; i++)
                {
                    RemoveSprite(_ticks[i]);
                }

                _ticks.Clear();

                // The knob is removed and added back after the new ticks so it stays last among
                // the sprites.
                RemoveSprite(_sliderKnob);

                // Counts both ends: 0 to 1 by 0.2 gives round(5) + 1 = 6 ticks, and rounding
                // absorbs float error in the division.
                int numSteps = (int)Math.Round((MaxValue - MinValue) / StepValue) + 1;
                for (int i = 0; i < numSteps; i++)
                {
                    RectangleSprite s = new RectangleSprite()
                    {
                        Color = Color.FromNonPremultiplied(255, 180, 51, 255),
                    };

                    s.SetSize(new Vector2(2, 10));
                    _ticks.Add(s);
                    
                    AddSprite(s);
                }

                AddSprite(_sliderKnob);
            }
        }

        public void SetSize(Vector2 Size)
        {
            _size = Size;
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();

            _background.SetSize(_size);

            _sliderTrack.Position = new Vector2(0, 21);
            // Two pixels wider than the control so the 2-pixel tick at the far end sits fully on
            // the track.
            _sliderTrack.SetSize(new Vector2(_size.X + 2, 4));
            _sliderTrack.Color = Color.Gray;

            // The fraction of the range the value covers. With a width of 250 and value 0.6 of 0
            // to 1, the knob goes to 250 * 0.6 - 24 = 126.
            float val = (Value - MinValue) / (MaxValue - MinValue);

            _sliderKnob.Position = new Vector2(_size.X * val - 24, 0);

            for (int i = 0; i < _ticks.Count; i++)
            {
                // Tick i sits at the fraction for value MinValue + i * StepValue; with width 250
                // and step 0.2, tick 3 lands at x = 150.
                float val2 = (MinValue + i*StepValue);
                val = (val2 - MinValue) / (MaxValue - MinValue);

                _ticks[i].Position = new Vector2(_size.X * val, 30);
            }
        }

        #region IControl Implementation
        public LogicalGamerIndex? AllowedGamer
        {
            get
            {
                return null;
            }
        }

        public bool AllowNavigationTo
        {
            get
            {
                return false;
            }
        }

        public int ControlID { get; set; }

        public void UpdatePickIDs()
        {
            // Subcomponent 255 marks the knob, which MouseDown checks as 0xFF; presses on the
            // track (125) or background (0) start no drag.
            _background.PickID = ControlEncoder.EncodePick(ControlID, 0);
            _sliderTrack.PickID = ControlEncoder.EncodePick(ControlID, 125);
            _sliderKnob.PickID = ControlEncoder.EncodePick(ControlID, 255);
        }

        public bool ProcessInputs(LogicalGamerIndex lgi)
        {
            return false;
        }

        public void Focus()
        {
            
        }

        public void Blur()
        {
           
        }

        public bool Enter(LogicalGamerIndex lgi)
        {
            return true;
        }

        public bool Leave(LogicalGamerIndex lgi)
        {
            return true;
        }

        public bool Select(LogicalGamerIndex lgi)
        {
            return true;
        }

        public bool Scroll(LogicalGamerIndex lgi, int Delta)
        {
            // A positive Delta lowers the value: with step 0.2, Delta 1 turns 0.6 into 0.4. A
            // result outside the range is ignored.
            Value += -StepValue * Delta;

            return true;
        }

        private bool _draggingKnob = false;
        private Vector2 previousMousePos;
        private float intermediateValue;

        public bool MouseDown(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            if (( button & MouseButton.Left) == MouseButton.Left && SubComponentID == 0xFF)
            {
                _draggingKnob = true;

                // Drag tracking starts from the press point and the current value, and the mouse
                // is captured for this control and its knob subcomponent.
                previousMousePos = InputHelper.CursorPosition.Value;

                intermediateValue = Value;

                InputHelper.CaptureMouse(new Pair<IControl, int>(this, SubComponentID));
            }
            return false;
        }

        public bool MouseMove(LogicalGamerIndex lgi, int SubComponentID)
        {
            bool handled = false;

            if (_draggingKnob)
            {
                Vector2 mousePos = InputHelper.CursorPosition.Value;

                Vector2 delta = mousePos - previousMousePos;
                
                // Converts horizontal pixels into value units: 25 pixels across a 250-pixel slider
                // with range 0 to 1 is 0.1.
                float valueDelta = delta.X / (float)_size.X * (MaxValue - MinValue);

                intermediateValue += valueDelta;

                // The unrounded position accumulates across moves, and Value follows by at most
                // one step per event once it passes half a step: at Value 0.4, a drift to 0.52
                // sets 0.6.
                if (intermediateValue > Value + StepValue * 0.5f)
                {
                    Value = Value + StepValue;
                }
                else if (intermediateValue < Value - StepValue * 0.5f)
                {
                    Value = Value - StepValue;
                }

                handled = true;
                previousMousePos = mousePos;
            }

            return handled;
        }

        public bool MouseUp(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
        {
            bool handled = false;
            // Only a left release that ends a drag is handled; it frees the mouse capture and
            // stops tracking.
            if ((button & MouseButton.Left) == MouseButton.Left && _draggingKnob)
            {
                InputHelper.ReleaseMouseCapture();
                _draggingKnob = false;
                handled = true;
            }

            return handled;
        }
        #endregion
    }
}
