using System;
using Microsoft.Xna.Framework.Steam.Net;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Steam;


namespace AlreVan.GameCommon.Lobbies
{
    /// <summary>
    /// Event data for a player entering or leaving a slot. The gamertag can be null, because
    /// GetGamerTag returns null for an unoccupied slot.
    /// </summary>
    public class PlayerSlotArgs : EventArgs
    {
        public string GamerTagOfPlayer
        {
            private set;
            get;
        }

        public PlayerSlotArgs(string gamerTagOfPlayer)
        {
            this.GamerTagOfPlayer = gamerTagOfPlayer;
        }
    }

    /// <summary>
    /// LobbyPlayerSlot represents an open (unoccupied) spot in a MultiplayerLobbyScreen that somebody can join.
    /// It has a public variable IsOccupied, which reports whether a player is occupying it as of now.
    /// </summary>
    public abstract class LobbyPlayerSlot
    {
        private NetworkGamer _networkGamer;
        /// <summary>
        /// Raised after every set of IsReady or IsOccupied, even when the value does not change.
        /// </summary>
        public EventHandler<EventArgs> SlotStateChanged;

        public LogicalGamerIndex? LogicalGamerIndex { get; set; }

        /// <summary>
        /// "getPlayerName" returns the gamertag of a player, should they exist.  If one does not, it returns
        /// the text for an unoccupied slot.
        /// </summary>
        /// <returns></returns>
        public abstract string GetPlayerName();
        public abstract ITextureResolver GetGamerPicture();

        private bool _isReady;
        public bool IsReady
        {
            get { return _isReady; }
            // The network gamer's flag is written only for a local gamer whose session is still in
            // the Lobby state. In every case SlotStateChanged is raised afterwards.
            set
            {
                // only send a message across the network if we're in the MultiplayerLobbyScreen
                if (this.IsOccupied && _networkGamer != null && _networkGamer.Session.SessionState == NetworkSessionState.Lobby && _networkGamer.IsLocal)
                {
                    _networkGamer.IsReady = value;
                    _isReady = value;
                }
                else
                {
                    _isReady = value;
                }

                if (SlotStateChanged != null)
                {
                    SlotStateChanged(this, EventArgs.Empty);
                }
            }
        }
        private bool _isOccupied;
        public virtual bool IsOccupied
        {
            get { return _isOccupied; }
            set
            {
                _isOccupied = value;

                if (SlotStateChanged != null)
                {
                    SlotStateChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Copies the ready flag from the network gamer straight into the field, so
        /// SlotStateChanged is not raised here.
        /// </summary>
        public virtual void RefreshSlot(NetworkSession currentNetworkSession)
        {
            if (this.IsOccupied && _networkGamer != null)
            {
                _isReady = _networkGamer.IsReady;
            }
            else
            {
                _isReady = false;
            }
        }
        public LobbyPlayerSlot()
        {
            this.LogicalGamerIndex = null;
            _isReady = false;
            _isOccupied = false;
            _networkGamer = null;
        }
        /// <summary>
        /// con be a h4x0red version of networkGamer, not guaranteed to be an actual network gamer.
        /// </summary>
        /// <param name="networkGamer"></param>
        public virtual void SetNetworkGamer(NetworkGamer networkGamer)
        {
            _networkGamer = networkGamer;

            // if the network gamer you set here is something that we are supposed to be... clearing out...
            if (networkGamer == null)
            {
                _isReady = false;
            }
            else
            {
                this.IsOccupied = true;
                _isReady = _networkGamer.IsReady;
            }
        }
        /// <summary>
        /// returns first network gamer associated with this lobby player slot, if any
        /// </summary>
        /// <returns></returns>
        public NetworkGamer GetNetworkGamer()
        {
            return _networkGamer;
        }
        /// <summary>
        /// A slot with no LogicalGamerIndex, such as a remote slot, never keeps the lobby open.
        /// </summary>
        public virtual bool IsPreventingBackingOutOfLobby()
        {
            return this.LogicalGamerIndex.HasValue && this.IsOccupied;
        }


        public virtual string GetGamerTag()
        {
            return null;
        }

        /// <summary>
        /// Content path of the fallback avatar, also used when a Steam avatar cannot be shown.
        /// </summary>
        protected string defaultAvatarFilename = "Textures/64px-Nuvola_person_icon";
        public virtual void Update(GameTime gameTime)
        {
            return;
        }
    }
    /// <summary>
    /// A slot owned by one local LogicalGamerIndex. While empty it shows the join prompt and the
    /// controller Start picture.
    /// </summary>
    public class LobbyPlayerSlot_LocalPlayer : LobbyPlayerSlot
    {
        public const string UNOCCUPIED_GAMER_NAME = "Press 'Start' to join";
        public const string UNOCCUPIED_GAMER_PIC_STRING = @"Textures/xboxControllerStart_64";

        
        private string _gamerTag;
        private string _displayName;
        private ITextureResolver _gamerPicture;

        /// <summary>
        /// Every '#' is replaced by this slot's LogicalGamerIndex as text.
        /// </summary>
        public String defaultName = "Player #";

        private bool _isSignedIn;

        public bool IsMultiplayerHost { get; set; }

        public bool IsWaitingForOpponent { get; set; }

        public LobbyPlayerSlot_LocalPlayer(LogicalGamerIndex logicalGamerIndex) : base()
        {
            this.LogicalGamerIndex = logicalGamerIndex;
            // Nothing can be subscribed to the events yet, so these property sets raise nothing
            // outside this object.
            this.IsReady = false;
            this.IsOccupied = false;
            this.IsMultiplayerHost = false;
            _isSignedIn = false;

            _displayName = UNOCCUPIED_GAMER_NAME;
            _gamerPicture = new ResourceTextureResolver(UNOCCUPIED_GAMER_PIC_STRING);
        }
        public override void RefreshSlot(NetworkSession currentNetworkSession)
        {
            base.RefreshSlot(currentNetworkSession);

            // refresh main state variables in case a lobby guy takes or leaves our spot,
            // for instance if the host port has changed or something
            // this in turn makes the textures reload
            if (this.IsOccupied)
            {
                // Setting false then true re-runs the setter to reload the name and picture. It
                // also raises OnPlayerLeftSlot, OnPlayerEnteredSlot and SlotStateChanged twice.
                this.IsOccupied = false;
                this.IsOccupied = true;
            }
        }

        public event EventHandler<PlayerSlotArgs> OnPlayerLeftSlot;
        public event EventHandler<PlayerSlotArgs> OnPlayerEnteredSlot;

        public override bool IsOccupied
        {
            get
            {
                return base.IsOccupied;
            }
            set
            {
                // Read before base.IsOccupied changes: once the slot is unoccupied GetGamerTag
                // returns null, and OnPlayerLeftSlot needs the tag of the player who left.
                string prevTag = this.GetGamerTag();
                base.IsOccupied = value;

                // if we set this to true, that means some player has signed in to this guy I guess
                if (value)
                {
                    _isSignedIn = false;

                    if (this.LogicalGamerIndex.HasValue)
                    {
                        SignedInGamer s = LogicalGamer.GetSignedInGamer(this.LogicalGamerIndex.Value);
                        if (s != null)
                        {
                            _isSignedIn = true;
                            _gamerTag = s.Gamertag;
                            if (s.DisplayName == null)
                            {
                                _displayName = _gamerTag;
                            }
                            else
                            {
                                _displayName = s.DisplayName;
                            }
                            try
                            {
                                _displayName = defaultName.Replace("#", this.LogicalGamerIndex.Value.ToString());
                                // make sure we try to update the gamer picture

                                _gamerPicture = new ResourceTextureResolver(defaultAvatarFilename);
                            }
                            catch (System.InvalidOperationException e)
                            {
                                Logger.log(LogLevel.DEBUG, "Caught exception in " + System.Reflection.MethodBase.GetCurrentMethod().Name + ": " + e);
                                // some crazy exception!
                                _gamerPicture = new ResourceTextureResolver(defaultAvatarFilename);
                            }
                            s.Presence.PresenceMode = GamerPresenceMode.TheMenus;
                        }
                        _isSignedIn = true;

                        // The gamer at index 0 is shown as the Steam user. Other local gamers get
                        // the numbered default name and avatar.
                        if (this.LogicalGamerIndex.Value == 0)
                        {

                            // The account id is stored as a decimal string. The remote slot parses
                            // a gamertag back with uint.Parse, so the two must stay in this
                            // format.
                            _gamerTag = Steamworks.Steam.GetUserAccountID().ToString();
                            _displayName = Steamworks.Steam.GetPlayersName();
                            _gamerPicture = new SteamAvatarTextureResolver(Steamworks.Steam.GetUserAccountID(), defaultAvatarFilename);

                        }
                        else
                        {
                            // we have a local player signing in
                            _displayName = defaultName.Replace("#", this.LogicalGamerIndex.Value.ToString());
                            _gamerPicture = new ResourceTextureResolver(defaultAvatarFilename);
                        }


                    }

                    // the player who's supposed to be here isnt... display a default avatar and name
                    if (!_isSignedIn)
                    {
                        _displayName = defaultName.Replace("#", this.LogicalGamerIndex.Value.ToString());
                        _gamerPicture = new ResourceTextureResolver(defaultAvatarFilename);
                    }

                    if (OnPlayerEnteredSlot != null)
                    {
                        // Raised after the name, tag and picture are set, so handlers see the new
                        // values.
                        OnPlayerEnteredSlot(this, new PlayerSlotArgs(this.GetGamerTag()));
                    }
                }
                // A player left this slot!  Better set "displayname" to be the unoccupied thingarooni
                else
                {
                    // set the texture back to the "press start to join" icon
                    _gamerPicture = new ResourceTextureResolver(UNOCCUPIED_GAMER_PIC_STRING);

                    // The old name and tag stay in their fields, but GetPlayerName and GetGamerTag
                    // hide them while the slot is unoccupied.
                    if (OnPlayerLeftSlot != null)
                    {
                        OnPlayerLeftSlot(this, new PlayerSlotArgs(prevTag));
                    }
                }
            }
        }

        public override string GetPlayerName()
        {
            // A null display name also falls back to the join prompt.
            return (!this.IsOccupied || _displayName == null) ? UNOCCUPIED_GAMER_NAME : _displayName;
        }
        public override string GetGamerTag()
        {
            return (!this.IsOccupied) ? null : _gamerTag;
        }
        public override ITextureResolver GetGamerPicture()
        {
            return _gamerPicture;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (this.IsOccupied)
            {
            }
        }
    }
}
