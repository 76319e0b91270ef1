using System;
using AlreVan.GameCommon;
using AlreVan.GameCommon.Animations;
using AlreVan.GameCommon.Menus;
using Microsoft.Xna.Framework;

namespace AlreVan.BoardGames.Hive
{
    /// <summary>
    /// The text menu of Hive's main menu. It can fade all its options in and out, and
    /// shows <see cref="HiveTextMenuOption"/>s side by side in one row.
    /// </summary>
    public class HiveTextMenuView : TextMenuView, IAnimatableObject
    {
        /// <summary>How long a fade started with <see cref="SetOpacity"/> takes.</summary>
        private static readonly TimeSpan FADE_DURATION = TimeSpan.FromMilliseconds(250);

        /// <summary>
        /// The area the options are laid out in unless another is set: the top row of the
        /// main menu's option column.
        /// </summary>
        private static readonly Rectangle DEFAULT_VIEWING_AREA = new Rectangle(85, 265, 450, 87);

        /// <summary>
        /// Animated by SetOpacity under the name "Opacity" and copied to every option's visuals on
        /// each update.
        /// </summary>
        private AnimatableProperty<float> opacity = new AnimatableProperty<float>(1f);

        public HiveTextMenuView()
        {
            SetOptionViewingArea(DEFAULT_VIEWING_AREA);
        }

        /// <summary>
        /// Fades all options to the given opacity.
        /// </summary>
        /// <param name="Opacity">The opacity to fade to.</param>
        /// <param name="Completed">Run once the fade has finished; may be null.</param>
        public void SetOpacity(float Opacity, Action Completed)
        {
            SingleFromToByAnimation anim = Factory<SingleFromToByAnimation>.Create();
            anim.TargetProperty = "Opacity";
            anim.To = Opacity;
            anim.Duration = FADE_DURATION;

            // The animation runs on this view and reaches the opacity through
            // IAnimatableObject.GetAnimatableProperty.
            AnimationController controller = GameBase.AnimationManager.StartAnimation(anim, this);
            if (Completed != null)
            {
                // Wrapped so the caller's callback takes no arguments.
                controller.Completed += delegate(object sender, EventArgs e) { Completed(); };
            }
        }

        /// <summary>
        /// Gets if the options are shown side by side: when all of them are <see cref="HiveTextMenuOption"/>s.
        /// </summary>
        private bool IsRow
        {
            get
            {
                // An empty menu is not a row, which also keeps UpdateLayout from dividing by zero.
                if (menuOptions.Count == 0)
                {
                    return false;
                }
                for (int i = 0; i < menuOptions.Count; i++)
                {
                    if (!(menuOptions[i] is HiveTextMenuOption))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            // Applied on every update, so options and sprites added after a fade also take the
            // current opacity. Sprites that are not Visuals are left as they are.
            float currentOpacity = opacity.Value;
            for (int i = 0; i < menuOptions.Count; i++)
            {
                for (int j = 0; j < menuOptions[i].View.Sprites.Count; j++)
                {
                    Visual visual = menuOptions[i].View.Sprites[j] as Visual;
                    if (visual != null)
                    {
                        visual.Opacity = currentOpacity;
                    }
                }
            }
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();

            if (IsRow)
            {
                // Integer division leaves the remainder unused at the right. Example: 450 / 4 =
                // 112, so 2 pixels stay empty.
                int optionWidth = optionViewingArea.Width / menuOptions.Count;
                for (int i = 0; i < menuOptions.Count; i++)
                {
                    menuOptions[i].Width = optionWidth;
                    menuOptions[i].Height = optionViewingArea.Height;
                    menuOptions[i].Position = new Vector2(optionViewingArea.X + i * optionWidth, optionViewingArea.Y);
                    menuOptions[i].UpdateVisuals();
                }
            }
        }

        /// <summary>
        /// Left and right move only when the options form a row, and then reuse up and down
        /// navigation.
        /// </summary>
        public override bool NavigateLeft(LogicalGamerIndex lgi)
        {
            return IsRow && NavigateUp(lgi);
        }

        public override bool NavigateRight(LogicalGamerIndex lgi)
        {
            return IsRow && NavigateDown(lgi);
        }

        /// <summary>
        /// "Opacity" is served here. Other names go to GetAnimatableProperty. The cast yields null
        /// when T is not float.
        /// </summary>
        IAnimatableProperty<T> IAnimatableObject.GetAnimatableProperty<T>(string Name)
        {
            if (Name == "Opacity")
            {
                return opacity as IAnimatableProperty<T>;
            }
            return GetAnimatableProperty<T>(Name);
        }
    }
}
