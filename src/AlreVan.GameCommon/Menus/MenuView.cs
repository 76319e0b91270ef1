/*
 * Keeps an ordered list of menu options, each with a child view, and tracks which one is hovered
 * by index. Gamepad presses go through ProcessInputs, which tries navigation or selection first
 * and hands the press to the hovered option only when nothing handled it. Mouse input uses
 * capture: MouseDown captures the sub-component id, MouseMove hovers only that id while captured,
 * and MouseUp selects it if released over the same id. After any change to the option list,
 * UpdatePickIDs must run so each option's pick id and index match its position, which
 * SetMenuOptions, AddMenuOption and InsertMenuOption do. HoveredIndex and each option's IsHovered
 * flag are updated together by Hover and ClearHover.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using System;
using System.Collections.Generic;
using System.Linq;

namespace AlreVan.GameCommon.Menus
{
	/// <summary>
	/// Menu is a view that displays a bunch of different menuoptions.
	/// </summary>
	public abstract class MenuView : View, IMenuView
	{
		protected List<MenuOption> menuOptions;
		protected Rectangle optionViewingArea;
		protected List<Rectangle> optionBounds = new List<Rectangle>();
		public IMenuOptionRenderStrategy RenderStrategy { get; set; }
		
		protected Color textColor = Color.White;
		public int ItemCount { get { return menuOptions.Count; } }
		/// <summary>
		/// Walks every option on each read; the count is not cached.
		/// </summary>
		public int EnabledOptionsCount { get {
				int count = 0; foreach(MenuOption mo in menuOptions){if (mo.IsEnabled){count++;}} return count; } }
		#region IMenuView Members

		public int ControlID { get; set; }
		public int? HoveredIndex { get; private set; }
		public bool AllowNavigationTo { get; set; }
		private bool _isFocused = false;
		private LogicalGamerIndex? _allowedGamer = null;
		public LogicalGamerIndex? AllowedGamer { get { return _allowedGamer; } set { _allowedGamer = value; } }
		#endregion
		public MenuView()
		{
			AllowNavigationTo = true;
			RenderStrategy = new MenuOptionRenderStrategy_ScaledToFit();
			PlaySoundOnSelection = true;
			DrawBorder = false;
			BorderThickness = 1; BorderColor = Color.Gray;
			menuOptions = new List<MenuOption>(0);
			optionViewingArea = new Rectangle(0, 0, 800, 600);
		}
		/// <summary>
		/// Empties all menu options and their views, so that the menu has no items.
		/// </summary>
		public void Clear()
		{
			// Child views are reached through the options, so they are removed before the list is
			// emptied.
			for (int i = 0; i < menuOptions.Count; i++)
			{
				RemoveView(menuOptions[i].View);
			}
			menuOptions.Clear();
		}
		/// <summary>
		/// Identity mapping, so the sub-component id that MouseUp passes in is used directly as the
		/// list index.
		/// </summary>
		public int VisibleIndexToIndex(int VisibleIndex) { return VisibleIndex; }

		protected override void UpdateLayout()
		{
			base.UpdateLayout();

			// Stacks options top to bottom from the origin: with heights 30 and 40, the options
			// land at Y 0, 30 and 70. X stays 0.
			Vector2 nextMenuOptionLocation = Vector2.Zero;
			for (int i = 0; i < menuOptions.Count; i++)
			{
				menuOptions[i].Position = nextMenuOptionLocation;
				nextMenuOptionLocation.Y += menuOptions[i].Height;
				menuOptions[i].UpdateVisuals();
			}
		}

		public void SetMenuOptions(List<MenuOption> options)
		{
			for (int i = 0; i < menuOptions.Count; i++)
			{
				RemoveView(menuOptions[i].View);
			}
			// Clearing hover first keeps HoveredIndex from pointing into the list being replaced.
			ClearHover();
			// The caller's list itself becomes the menu's list, so later changes to it affect the
			// menu.
			this.menuOptions = options;
			for (int i = 0; i < menuOptions.Count; i++)
			{
				AddView(menuOptions[i].View);
			}
			this.UpdatePickIDs();
			// An unfocused menu gets its first hover later, from Focus.
			if (_isFocused)
			{
				this.HoverFirst();
			}
		}

		public void AddMenuOption(MenuOption option)
		{
			menuOptions.Add(option);
			AddView(option.View);
			this.UpdatePickIDs();
		}
		public void InsertMenuOption(int indexToAddAt, MenuOption option)
		{
			// Inserting shifts later options down one place; renumbering below keeps their pick
			// ids in step.
			menuOptions.Insert(indexToAddAt, option);
			AddView(option.View);
			this.UpdatePickIDs();
		}
		public void SetOptionViewingArea(Rectangle boundingRectangle)
		{
			optionViewingArea = boundingRectangle;
		}
		public void UpdatePickIDs()
		{
			for (int i = 0; i < menuOptions.Count; i++)
			{
				// The pick id combines ControlID with the position, so if ControlID changes after
				// options are added, this must be called again.
				menuOptions[i].PickID = ControlEncoder.EncodePick(this.ControlID, i);
				menuOptions[i].ItemIndex = i;
			}
		}
		
		public void Focus()
		{
			// Only the change from unfocused to focused resets hover; repeated Focus calls keep
			// the current hover, and Blur leaves it in place.
			if (!_isFocused)
			{
				_isFocused = true;
				this.HoverFirst();
			}
		}
		public void Blur()
		{
			_isFocused = false;
		}
		public bool Select(LogicalGamerIndex lgi) {
			bool result = false;
			// With nothing hovered this returns false and plays no sound.
			if (HoveredIndex != null) {
                Sound.PlayEffect(HiveSound.Menu_Click);
			    menuOptions[HoveredIndex.Value].SetSelected(lgi);

				// override if we actually were able to select something
				result = true;
			}
			
			return result;
		}
		
		public bool Select(int IndexToSelect, LogicalGamerIndex lgi)
		{
            Sound.PlayEffect(HiveSound.Menu_Click);
			// No bounds check, so the index must be valid.
			menuOptions[IndexToSelect].SetSelected(lgi);
			return true;
		}
		
		public bool ProcessInputs(LogicalGamerIndex lgi)
		{
			bool result = false;
			// Only the first matching press is acted on, tested in the order down, up, right,
			// left, select.
			if (InputHelper.GamePads[lgi].WasPressed(Buttons.DPadDown) || InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickDown))
			{
				result = NavigateDown(lgi);
			}
			else if (InputHelper.GamePads[lgi].WasPressed(Buttons.DPadUp) || InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickUp))
			{
				result = NavigateUp(lgi);
			}
			else if (InputHelper.GamePads[lgi].WasPressed(Buttons.DPadRight) || InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickRight))
			{
				result = NavigateRight(lgi);
			}
			else if (InputHelper.GamePads[lgi].WasPressed(Buttons.DPadLeft) || InputHelper.GamePads[lgi].WasPressed(Buttons.LeftThumbstickLeft))
			{
				result = NavigateLeft(lgi);
			} else if (InputHelper.GamePads[lgi].WasButtonPressed(Buttons.A) || InputHelper.GamePads[lgi].WasKeyPressed(Keys.Enter))
			{
				result = Select(lgi);
			}
			if (!result)
			{
				// The hovered option gets the input only when the menu itself did not use it.
				if (HoveredIndex != null)
				{
					result = menuOptions[HoveredIndex.Value].ProcessInputs(lgi);
				}
			}
			return result;
		}
		
		public virtual bool NavigateRight(LogicalGamerIndex lgi)
		{
			return false;
		}
		public virtual bool NavigateLeft(LogicalGamerIndex lgi)
		{
			return false;
		}
		public virtual bool NavigateDown(LogicalGamerIndex lgi)
		{
			bool result = false;
			if (HoveredIndex != null)
			{
				if (HoveredIndex.Value + 1 < menuOptions.Count)
				{
					int indexOfNext = HoveredIndex.Value + 1;
					// Skips options that cannot be selected: hovering 0 with 1 and 2 unselectable
					// and 3 selectable moves to 3. If none after the current one is selectable,
					// the loop stops on the last option, the check below fails, and hover stays
					// put.
					while (!menuOptions[indexOfNext].CanSelect && indexOfNext+1 < menuOptions.Count)
					{
						indexOfNext++;
					}
					if (menuOptions[indexOfNext].CanSelect)
					{
						result = true;
						this.Hover(indexOfNext, lgi);
					}
				}
			}
			return result;
		}
		public virtual bool NavigateUp(LogicalGamerIndex lgi)
		{
			bool result = false;
			if (HoveredIndex != null)
			{
				if (HoveredIndex.Value > 0)
				{
					int indexOfNext = HoveredIndex.Value - 1;
					// Mirror of NavigateDown, searching toward index 0.
					while (!menuOptions[indexOfNext].CanSelect && indexOfNext > 0)
					{
						indexOfNext--;
					}
					if (menuOptions[indexOfNext].CanSelect)
					{
						result = true;
						this.Hover(indexOfNext, lgi);
					}
				}
			}
			return result;
		}
		
		public bool Enter(LogicalGamerIndex lgi)
		{
			return true;
		}
		public bool Leave(LogicalGamerIndex lgi)
		{
			return true;
		}
		public bool Scroll(LogicalGamerIndex lgi, int Delta)
		{
			return false;
		}
		public void ClearHover()
		{
			for (int i = 0; i < menuOptions.Count; i++)
			{
				menuOptions[i].IsHovered = false;
			}
			HoveredIndex = null;
		}
		public void HoverFirst()
		{
            for (int i = 0; i < menuOptions.Count; i++)
			{
				if (menuOptions[i].CanSelect)
				{
					this.Hover(i);
					break;
				}
			}
		}
		public void HoverLast()
		{
			
			for (int i = menuOptions.Count - 1; i >= 0; i--)
			{
				if (menuOptions[i].CanSelect)
				{
					this.Hover(i);
					break;
				}
			}
		}
		private bool Hover(int IndexToHover)
		{
			bool result = false;
			for (int i = 0; i < menuOptions.Count; i++)
			{
				// Sets every flag, so at most one option shows as hovered; an out-of-range index
				// clears them all.
				menuOptions[i].IsHovered = (IndexToHover == i);
				if (IndexToHover == i)
				{
					result = true;
				}
			}
			if (result)
			{
				// The navigate sound plays only when the hovered index actually changes, including
				// from none.
				if (HoveredIndex != IndexToHover || !HoveredIndex.HasValue)
				{
					Sound.PlayEffect(HiveSound.Navigate);
					HoveredIndex = IndexToHover;
				}
				
			}
			else
			{
				// An index outside the list leaves nothing hovered and returns false.
				HoveredIndex = null;
			}
			return result;
		}
		
		public bool Hover(int IndexToHover, LogicalGamerIndex lgi)
		{
			return Hover(IndexToHover);
		}
		
		public bool MouseDown(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
		{
			bool handled = false;
			// Tested as a flag, so a press that includes the left button counts.
			if ((button & MouseButton.Left) == MouseButton.Left)
			{
				handled = true;
				InputHelper.CaptureMouse(new Pair<IControl, int>(this, SubComponentID));
			}
			return handled;
		}
		public bool MouseMove(LogicalGamerIndex lgi, int SubComponentID)
		{
			bool handled = true;
			// While a press is captured, hover follows only the captured sub-component, so
			// dragging over other options does not move it.
			if (InputHelper.CapturedControl != null)
			{
				if (InputHelper.CapturedControl.Second == SubComponentID)
				{
					this.Hover(SubComponentID, lgi);
				}
			}
			else
			{
				this.Hover(SubComponentID, lgi);
			}
			return handled;
		}
		public bool MouseUp(LogicalGamerIndex lgi, MouseButton button, int SubComponentID)
		{
			// by default we say that the menu option element in the lst view 
			// can handle the mousedown event independantly,
			// since we have an overlay ontop of that guy.
			bool handled = true;
			// Selection happens only when the left button is released over the sub-component that
			// was captured; capture is released after every button release.
			if ((button & MouseButton.Left) == MouseButton.Left)
			{
				if (InputHelper.CapturedControl != null)
				{
					if (SubComponentID == InputHelper.CapturedControl.Second)
					{
						handled = this.Select(VisibleIndexToIndex(SubComponentID), lgi);
					}
				}
			}
			InputHelper.ReleaseMouseCapture();
			return handled;
		}

		public bool PlaySoundOnSelection { get; set; }
		public bool DrawBorder { get; set; }
		public int BorderThickness { get; set; }
		public Color BorderColor { get; set; }
    }
}
