using AlreVan.GameCommon;

namespace AlreVan.GameCommon.Menus
{
	/// <summary>
	/// Menu view holding game setting options, which can all be refreshed at once.
	/// </summary>
	public class SettingsMenuView : MenuView
	{
		public SettingsMenuView()
		{
		}


		public void RefreshAllOptions()
		{
			GameSettingMenuOption menu;
			foreach( MenuOption m in menuOptions )
			{
				// Headers, spacers and other non-setting options are skipped. Only
				// GameSettingMenuOption entries are refreshed.
				menu = m as GameSettingMenuOption;
				if( menu != null )
					menu.Refresh();
			}
		}
	}
}
