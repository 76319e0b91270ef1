/*
 * Shows the details of the selected lobby entry and lets the local gamer join it. The constructor
 * builds two sibling subviews, one for a game-in-progress server and one for a joinable lobby.
 * Every frame, UpdateInternal checks the runtime type of Lobby to choose which subview is visible
 * and fills it in. For a lobby listing with Hive settings, it writes a first-player and colour
 * summary, then packs the enabled modifiers into four preallocated ModifierView slots from the top
 * down. Pressing the join button forwards to whatever JoinAction the owner assigned.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AlreVan.GameCommon;
#endregion

namespace AlreVan.BoardGames.Hive.Views
{
    using Screens = AlreVan.GameCommon.Screens;
    #region HiveLobbyView
    public class HiveLobbyView : View, IGameLobbyView
    {
        /// <summary>
        /// Chooses the sentence and icon a ModifierView shows. The numeric values do not set row
        /// order, which UpdateInternal fixes separately.
        /// </summary>
        private enum ModifierType
        {
            TournamentRules = 0,
            Pillbug = 1,
            Ladybug = 2,
            Mosquito = 3
        }

        #region Variable Declarations

        /// <summary>
        /// Join button legend; it belongs to _lobbyView rather than to this view directly.
        /// </summary>
        Screens.LegendView _joinLegend;
        RectangleSprite _background;

        TextSprite _serverLabel;
        TextSprite _serverName;

        TextSprite _hostLabel;
        TextSprite _hostName;

        TextSprite _settingsLabel;
        Tile _playerSettingsTile;
        TextSprite _playerSettingsText;

        TextSprite _modifiersLabel;

        /// <summary>
        /// UpdateInternal makes at most one of these two containers visible, and hides both when
        /// Lobby is neither listing type.
        /// </summary>
        SimpleView _lobbyView;
        SimpleView _serverView;

        /// <summary>
        /// Four reusable rows, one per possible modifier; they are reassigned each frame rather
        /// than created or removed.
        /// </summary>
        List<ModifierView> _modViews;

        TextSprite _noModsText;

        #endregion

        #region Properties

        /// <summary>
        /// Typed as object because UpdateInternal accepts either a LobbyListing or a
        /// GameServerListing here; any other value, including null, hides both subviews.
        /// </summary>
        public object Lobby
        {
            get;
            set;
        }

        /// <summary>
        /// Called with the joining gamer's index when the join button fires; while it is null the
        /// button has no effect.
        /// </summary>
        public Screens.GamerAction JoinAction
        {
            get;
            set;
        }

        #endregion

        #region Class Methods
        /// <summary>
        /// All layout is built once here with fixed pixel coordinates; most text starts empty or at
        /// a default until UpdateInternal fills it.
        /// </summary>
        public HiveLobbyView()
            : base()
        {
            _background = new RectangleSprite();
            // Matches the 572 by 518 boundary given to the join legend below.
            _background.SetSize(new Vector2(572, 518));
            _background.Color = Color.Orange;
            _background.Opacity = .2f;
            base.AddSprite(_background);

            _serverView = new SimpleView();
            base.AddView(_serverView);

            _serverLabel = new TextSprite(new Vector2(10, 10),
             "GAME IN PROGRESS:",
             Color.Black);
            _serverLabel.DropShadowColor = Color.White;
            _serverLabel.FontName = @"Fonts/BankGothicMedium";
            _serverLabel.LineHeight = 38;
            _serverView.AddVisual(_serverLabel);

            _serverName = new TextSprite(new Vector2(10, 50),
                string.Empty,
                Color.White);
            _serverName.FontName = @"Fonts/BankGothicMedium";
            _serverName.LineHeight = 32;
            _serverView.AddVisual(_serverName);

            _lobbyView = new SimpleView();
            base.AddView(_lobbyView);

            _joinLegend = new Screens.LegendView(true);
            _joinLegend.LegendBoundary = new Rectangle(0, 0, 572, 518);
            _joinLegend.AddLegendEntry(new Screens.LegendButtonEntry(Buttons.A,
                Keys.Enter,
                "Join Game",
                new Screens.GamerAction(JoinGame),
                LogicalGamerIndex.One,
                true));
            _lobbyView.AddView(_joinLegend);

            _hostLabel = new TextSprite(new Vector2(10, 10),
            "HOST:",
            Color.Black);
            _hostLabel.DropShadowColor = Color.White;
            _hostLabel.FontName = @"Fonts/BankGothicMedium";
            _hostLabel.LineHeight = 38;
            _lobbyView.AddVisual(_hostLabel);

            _hostName = new TextSprite(new Vector2(130, 13),
                string.Empty,
                Color.White);
            _hostName.FontName = @"Fonts/BankGothicMedium";            
            _hostName.LineHeight = 32;
            _lobbyView.AddVisual(_hostName);

            _settingsLabel = new TextSprite(new Vector2(10, 100),
            "PLAYER SETTINGS",
            Color.Black);
            _settingsLabel.DropShadowColor = Color.White;
            _settingsLabel.FontName = @"Fonts/BankGothicMedium";
            _settingsLabel.LineHeight = 38;
            _lobbyView.AddVisual(_settingsLabel);

            // Default icon (7,3) and background 3 are the values UpdateInternal sets for
            // host-first with random colours, which is also what the default text below says.
            _playerSettingsTile = new Tile(3, new IconIndex(7, 3), false, true);
            _playerSettingsTile.Color = Color.White;
            _playerSettingsTile.Scale = new Vector2(.8f);
            _playerSettingsTile.Position = new Vector2(10, 135);
            _lobbyView.AddView(_playerSettingsTile);

            _playerSettingsText = new TextSprite(new Vector2(65, 130),
            "The host will move first with\na random color assignment.",
            Color.White);
            _playerSettingsText.FontName = @"Fonts/BankGothicMedium";
            _playerSettingsText.LineHeight = 32;
            _lobbyView.AddVisual(_playerSettingsText);

            _modifiersLabel = new TextSprite(new Vector2(10, 220),
                "GAME MODIFIERS",
                Color.Black);
            _modifiersLabel.DropShadowColor = Color.White;
            _modifiersLabel.FontName = @"Fonts/BankGothicMedium";
            _modifiersLabel.LineHeight = 38;
            _lobbyView.AddVisual(_modifiersLabel);

            // Rows are stacked 52 pixels apart from y 255, giving 255, 307, 359 and 411. All start
            // hidden until UpdateInternal assigns a modifier.
            _modViews = new List<ModifierView>();
            for (int i = 0; i < 4; i++)
            {
                ModifierView modView = new ModifierView();
                modView.Position = new Vector2(10, 255 + (i * 52));
                modView.IsVisible = false;

                _modViews.Add(modView);
                _lobbyView.AddView(modView);
            }

            // Shown in place of the modifier rows when none is enabled, at y 264, a little below
            // where the first row would start.
            _noModsText = new TextSprite(new Vector2(65, 130),
            "None", Color.White);
            _noModsText.Position = new Vector2(10, 264);
            _noModsText.IsVisible = false;
            _noModsText.FontName = @"Fonts/BankGothicMedium";
            _noModsText.LineHeight = 32;
            _lobbyView.AddVisual(_noModsText);
        }
        #endregion

        #region Methods


        /// <summary>
        /// Adapts the legend's GamerAction callback to the externally assigned JoinAction.
        /// </summary>
        private void JoinGame(LogicalGamerIndex lgi)
        {
            if (JoinAction != null)
                JoinAction(lgi);
        }

        /// <summary>
        /// Runs every frame, so text, icons and visibility are recomputed from Lobby each time
        /// instead of being cached.
        /// </summary>
        protected override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);
            
            // A lobby listing takes priority; the server listing cast is only tried when this one
            // fails.
            LobbyListing listing = Lobby as LobbyListing;
            if (listing != null)
            {
                _hostName.Text = listing.HostsName;
                _lobbyView.IsVisible = true;
                _serverView.IsVisible = false;

                HiveGameSettings settings = listing.GameSettings as HiveGameSettings;
                // When the settings are not HiveGameSettings, the rows and summary keep whatever
                // the previous frame or the constructor left.
                if (settings != null)
                {
                    // If an enum value matches none of the cases below, these defaults leave that
                    // part of the text empty, the icon cleared and background 0.
                    int tileIndex = 0;
                    IconIndex iconIndex = null;
                    string settingsText = string.Empty;
                    switch (settings.WhoGoesFirst)
                    {
                        case HiveSetting_WhoGoesFirst.P1:
                            iconIndex = new IconIndex(7, 3);
                            settingsText = "The host will go first";
                            break;

                        // Only in this case is no icon drawn on the settings tile.
                        case HiveSetting_WhoGoesFirst.P2:
                            settingsText = "You will go first";
                            iconIndex = null;
                            break;

                        case HiveSetting_WhoGoesFirst.Random:
                            settingsText = "A random player will go first";
                            iconIndex = new IconIndex(7, 0);
                            break;
                    }

                    // The colour sentence is appended on a new line. For example, P1 with
                    // P1_IsWhite gives "The host will go first" then "playing as white." on
                    // background 1.
                    switch (settings.Colors)
                    {
                        case HiveSetting_Colors.P1_IsBlack:
                            settingsText += "\nplaying as black.";
                            tileIndex = 0;
                            break;

                        case HiveSetting_Colors.P1_IsWhite:
                            settingsText += "\nplaying as white.";
                            tileIndex = 1;
                            break;

                        case HiveSetting_Colors.Random:
                            settingsText += "\nplaying as a random color.";
                            tileIndex = 3;
                            break;
                    }

                    _playerSettingsText.Text = settingsText;
                    _playerSettingsTile.IconIndex = iconIndex;
                    _playerSettingsTile.BackgroundIndex = tileIndex;

                    // Rows fill in the order tournament, pillbug, mosquito, ladybug. With only
                    // pillbug and ladybug enabled, they land in rows 0 and 1. There are four flags
                    // and four rows, so count++ never indexes past the list.
                    int count = 0;
                    if (settings.TournamentRules)
                    {
                        ModifierView v = _modViews[count++];
                        v.IsVisible = true;
                        v.ModifierType = ModifierType.TournamentRules;
                    }

                    if (settings.PillbugEnabled)
                    {
                        ModifierView v = _modViews[count++];
                        v.IsVisible = true;
                        v.ModifierType = ModifierType.Pillbug;
                    }
                        
                    if (settings.MosquitoEnabled)
                    {
                        ModifierView v = _modViews[count++];
                        v.IsVisible = true;
                        v.ModifierType = ModifierType.Mosquito;
                    }
                        
                    if (settings.LadybugEnabled)
                    {
                        ModifierView v = _modViews[count++];
                        v.IsVisible = true;
                        v.ModifierType = ModifierType.Ladybug;
                    }

                    // Hides rows still visible from an earlier frame when fewer modifiers are
                    // enabled now.
                    for (int i = count; i < _modViews.Count; i++)
                        _modViews[i].IsVisible = false;

                    // The "None" text and the first modifier row are never shown together.
                    _noModsText.IsVisible = (count == 0);
                }
            }
            else
            {
                // A server listing shows only its name; the join legend sits in _lobbyView and is
                // not shown here.
                GameServerListing server = Lobby as GameServerListing;
                if (server != null)
                {
                    _lobbyView.IsVisible = false;
                    _serverView.IsVisible = true;
                    _serverName.Text = server.ServerName;
                }
                else
                {
                    // With a null or unrecognised Lobby, only the tinted background sprite
                    // remains.
                    _lobbyView.IsVisible = false;
                    _serverView.IsVisible = false;
                }
            }
        }

        #endregion

        #region ModifierView Class

        /// <summary>
        /// One modifier row, an icon tile with a sentence to its right; setting ModifierType
        /// rewrites both.
        /// </summary>
        private class ModifierView : View
        {
            Tile modifierTile;
            TextSprite modifierText;

            private ModifierType _modifierType;
            public ModifierType ModifierType
            {
                get
                {
                    return _modifierType;
                }

                set
                {
                    // The setter updates the sprites immediately, so it relies on the constructor
                    // having already created them.
                    _modifierType = value;

                    IconIndex tileIndex = null;
                    switch (_modifierType)
                    {
                        case ModifierType.TournamentRules:
                            modifierText.Text = "Tournament mode is enabled.";
                            tileIndex = new IconIndex(7, 1);
                            break;

                        case ModifierType.Pillbug:
                            modifierText.Text = "The Pillbug expansion is enabled.";
                            tileIndex = new IconIndex(0, 5);
                            break;

                        case ModifierType.Ladybug:
                            modifierText.Text = "The Ladybug expansion is enabled.";
                            tileIndex = new IconIndex(0, 7);
                            break;

                        case ModifierType.Mosquito:
                            modifierText.Text = "The Mosquito expansion is enabled.";
                            tileIndex = new IconIndex(0, 6);
                            break;
                    }

                    // A value outside the four cases clears the icon but keeps the previous
                    // sentence.
                    modifierTile.IconIndex = tileIndex;
                }
            }

            /// <summary>
            /// The default sentence and icon (7,1) are those of TournamentRules, which is also the
            /// default value 0 of _modifierType, so a fresh row agrees with its field.
            /// </summary>
            public ModifierView()
            {
                modifierText = new TextSprite(new Vector2(65, 9),
                "Tournament mode is enabled.",
                Color.White);
                modifierText.FontName = @"Fonts/BankGothicMedium";
                modifierText.LineHeight = 29;
                AddSprite(modifierText);

                modifierTile = new Tile(1, new IconIndex(7, 1), false, true);
                modifierTile.Scale = new Microsoft.Xna.Framework.Vector2(.8f);
                modifierTile.Color = Color.White;
                AddView(modifierTile);
            }
        }

        #endregion
    }

    #endregion
}
