/*
 * Sets up a pre-game settings menu screen. The constructor gets the menu view from the overridable
 * CreateMenuView, adds it to the foreground layer and registers Back and Start Game legend
 * entries; callers then fill the view with headers, spacers and settings. Whenever the screen
 * becomes enabled it refreshes the options, hovers the first one and sets every player's presence
 * to configuring settings. Both legend actions only record a target screen in the game data, and
 * only Start Game then runs OnFinished.
 */
using System;
using System.Linq;
using Steamworks;
using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using AlreVan.GameCommon.Screens;
using Microsoft.Xna.Framework.Storage;

namespace AlreVan.GameCommon.Menus
{
	/// <summary>
	/// Menu screen that lists the game settings before a game starts
	/// </summary>
	public class SettingsMenuScreen<TGameData, TGameSettings, TPlayerData> : Screen<TGameData, TGameSettings, TPlayerData>
		where TGameData : IGameData<TGameSettings, TPlayerData>, new()
		where TGameSettings : IGameSettings, new()
		where TPlayerData : IPlayerData, new()
	{
		protected SettingsMenuView menuView;
		private ScreenIdentifier _previousScreenIdentifier;
		private ScreenIdentifier _nextScreenIdentifier;

		public SettingsMenuScreen(Game<TGameData, TGameSettings, TPlayerData> game, string backgroundMusic)
			: this(game, backgroundMusic, ScreenIdentifier.MainMenu, ScreenIdentifier.PlayingMainGame)
		{
		}

		public SettingsMenuScreen(
			Game<TGameData, TGameSettings, TPlayerData> game,
			string backgroundMusic,
			ScreenIdentifier previousScreen,
			ScreenIdentifier nextScreen
			)
			: base(game, backgroundMusic)
		{
			this.EnableBuyNow = true;
			_previousScreenIdentifier = previousScreen;
			_nextScreenIdentifier = nextScreen;

			// CreateMenuView is called from the constructor, so an override runs before the
			// derived constructor body; it must return a SettingsMenuView or a subclass, or this
			// cast throws InvalidCastException.
			menuView = (SettingsMenuView)CreateMenuView();
			menuView.AllowedGamer = LogicalGamerIndex.One;
			this.ForegroundLayer.AddView(menuView);

			// add the legend
			_mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back", GoBack, LogicalGamerIndex.One, true));
			// Both handlers receive the pressing gamer's index and ignore every gamer except gamer
			// one.
			_mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.Start, Keys.Space, "Start Game", StartGame, LogicalGamerIndex.One, true));
		}

		public void SetPreviousScreen(ScreenIdentifier previousScreenIdentifier)
		{
			// The handlers read these fields at the moment of the press, so a change here affects
			// the next Back or Start Game press.
			_previousScreenIdentifier = previousScreenIdentifier;
		}

		public void SetNextScreen(ScreenIdentifier nextScreenIdentifier)
		{
			_nextScreenIdentifier = nextScreenIdentifier;
		}

		public virtual IMenuView CreateMenuView()
		{
			return new SettingsMenuView();
		}

		public void AddHeader(string headerText)
		{
			this.menuView.AddMenuOption(new HeaderMenuOption(headerText, 1280, 56));
		}

		public void AddTwoPlayerHeader(string p1Text, string p2Text)
		{
			this.menuView.AddMenuOption(new TwoPlayerHeaderMenuOption(p1Text, p2Text));
		}

		public void AddSpacer(int Height)
		{
			this.menuView.AddMenuOption(new SpacerMenuOption(Height));
		}

		public void AddSetting(GameSettingMenuOption settingMenuOption)
		{
			this.menuView.AddMenuOption(settingMenuOption);
		}

		public void ClearSettings()
		{
			this.menuView.Clear();
		}

		public void InsertSetting(int index, GameSettingMenuOption settingMenuOption)
		{
			this.menuView.InsertMenuOption(index, settingMenuOption);
		}

		public void SetOptionViewingArea(Rectangle ViewingRect)
		{
			this.menuView.SetOptionViewingArea(ViewingRect);
		}

		protected override void OnEnabledChanged(object sender, EventArgs args)
		{
			base.OnEnabledChanged(sender, args);

			// The steps below run only when the screen turns enabled; HoverFirst is guarded
			// because an empty menu has no option to hover.
			if (this.Enabled)
			{
				// tell the menu to refresh the options
				this.menuView.RefreshAllOptions();

				// hover the first
				if (this.OptionsCount > 0)
					this.menuView.HoverFirst();

				// gamer presence
				GamerPresenceMode presenceMode = GamerPresenceMode.ConfiguringSettings;
				for (int i = 0; i < this.Game.Data.Players.Count; i++)
				{
					this.Game.Data.Players[i].SetGamerPresence(presenceMode);
				}
			}
		}

		public int OptionsCount
		{
			get { return this.menuView.ItemCount; }
		}

		private void StartGame(LogicalGamerIndex lgi)
		{
			if (lgi == LogicalGamerIndex.One)
			{
				// The target is stored before OnFinished runs, so an override of OnFinished can
				// already see it in the game data.
				this.Game.Data.NextScreenIdentifier = _nextScreenIdentifier;
				this.OnFinished();
			}
		}

		private void GoBack(LogicalGamerIndex lgi)
		{
			if (lgi == LogicalGamerIndex.One)
			{
				// Unlike StartGame, this does not call OnFinished, so going back never configures
				// the controller from the settings.
				this.Game.Data.NextScreenIdentifier = _previousScreenIdentifier;
			}
		}

		public virtual void OnFinished()
		{
			// with exactly two players, configure the game controller from the game settings
			if (this.Game.Data.Players.Count == 2)
			{
				this.Game.Controller.ConfigureByGameSettings(this.Game.Data.GameSettings);
			}
		}
	}
}
