using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Menus
{
	/// <summary>
	/// A menu of text options, laid out in the option viewing area by the menu's
	/// render strategy.
	/// </summary>
	public class TextMenuView : MenuView
	{
		public TextMenuView()
		{
		}

		/// <summary>
		/// Creates a text option and adds it at the end of the menu.
		/// </summary>
		/// <param name="OptionName">The text of the option.</param>
		/// <param name="OptionDelegate">The code to run when the option is selected.</param>
		/// <param name="Enabled">If the option can be selected.</param>
		public void CreateOption(string OptionName, MenuOption.SelectedHandler OptionDelegate, bool Enabled)
		{
			TextMenuOption option = new TextMenuOption(OptionName, OptionDelegate, Enabled);
			// Let the option create its text sprite now: sprites can't be added while the layout is locked.
			option.UpdateVisuals();
			AddMenuOption(option);
		}

		/// <summary>
		/// Sizes come from the render strategy before base.UpdateLayout stacks the options by
		/// Height. Their positions are then replaced with the strategy's bounds. Options beyond the
		/// bounds it returns keep the stacked layout.
		/// </summary>
		protected override void UpdateLayout()
		{
			RenderStrategy.RecalculateOptionBounds(menuOptions, optionViewingArea, optionBounds);
			for (int i = 0; i < menuOptions.Count && i < optionBounds.Count; i++)
			{
				menuOptions[i].Width = optionBounds[i].Width;
				menuOptions[i].Height = optionBounds[i].Height;
			}

			base.UpdateLayout();

			for (int i = 0; i < menuOptions.Count && i < optionBounds.Count; i++)
			{
				menuOptions[i].Position = new Vector2(optionBounds[i].X, optionBounds[i].Y);
			}
		}
	}
}
