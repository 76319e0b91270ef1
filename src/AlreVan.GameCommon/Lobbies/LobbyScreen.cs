using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using AlreVan.GameCommon.Screens;

namespace AlreVan.GameCommon.Lobbies
{
    /// <summary>
    /// A screen where players gather in slots before a game.  Local players join an empty slot of
    /// theirs with Start, say they are ready with A, and back out with B; once enough slots are
    /// occupied and every occupied slot is ready, the lobby is finished (<see cref="OnFinished"/>).
    /// In a network game only the host finishes the lobby this way.
    /// </summary>
    public abstract class LobbyScreen<TGameData, TGameSettings, TPlayerData> : Screen<TGameData, TGameSettings, TPlayerData>, ILobby
        where TGameData : IGameData<TGameSettings, TPlayerData>, new()
        where TGameSettings : IGameSettings, new()
        where TPlayerData : IPlayerData, new()
    {
        /// <summary>
        /// Slot n sits at y = 260 + n * (HEIGHT + 10). With a HEIGHT of 80, the third slot (n = 2)
        /// is at 260 + 2 * 90 = 440.
        /// </summary>
        private const int SLOTS_TOP = 260;
        private const int SLOT_SPACING = 10;

        private List<LobbyPlayerSlot> slots = new List<LobbyPlayerSlot>();
        private List<LobbyPlayerSlotView> slotViews = new List<LobbyPlayerSlotView>();
        private bool hasFinished;

        public LobbyScreen(Game<TGameData, TGameSettings, TPlayerData> game, string backgroundMusic, int minSlots, int maxSlots)
            : base(game, backgroundMusic)
        {
            MinPlayers = minSlots;
            MaxPlayers = maxSlots;
            PreviousScreenIdentifier = ScreenIdentifier.MainMenu;

            // Each gamer's presses are handled in UpdateInternal, so the legend only shows the keys.
            _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.B, Keys.Escape, "Back", null, (LogicalGamerIndex?)null, false));
            _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.Start, Keys.Space, "Join", null, (LogicalGamerIndex?)null, false));
            _mainLegend.AddLegendEntry(new LegendButtonEntry(Buttons.A, Keys.Enter, "Ready", null, (LogicalGamerIndex?)null, false));
        }

        #region Properties

        /// <summary>
        /// Where backing out of the lobby goes.
        /// </summary>
        public ScreenIdentifier PreviousScreenIdentifier { get; set; }

        public IGameController<TGameData, TGameSettings, TPlayerData> Controller
        {
            get { return Game.Controller; }
        }

        public int MinPlayers { get; set; }
        public int MaxPlayers { get; set; }

        public int NumSlots
        {
            get { return slots.Count; }
        }

        #endregion

        #region Slots

        public LobbyPlayerSlot GetSlot(int index)
        {
            return slots[index];
        }

        public void ClearSlots()
        {
            for (int i = 0; i < slotViews.Count; i++)
            {
                ForegroundLayer.RemoveView(slotViews[i]);
            }
            slotViews.Clear();
            slots.Clear();
        }

        public void AddSlot(LobbyPlayerSlot slot)
        {
            // Slots past MaxPlayers are dropped with a warning rather than an exception.
            if (slots.Count >= MaxPlayers)
            {
                Logger.log(LogLevel.WARNING, "Lobby already has its " + MaxPlayers + " slots; slot for " + slot.GetPlayerName() + " not added.");
                return;
            }

            slots.Add(slot);

            LobbyPlayerSlotView view = new LobbyPlayerSlotView(slot);
            // Centred horizontally with integer division. The vertical step uses the count before
            // this view is added, so the first slot sits at SLOTS_TOP.
            view.Position = new Vector2(
                (GameBase.TargetScreenSize.Width - LobbyPlayerSlotView.WIDTH) / 2,
                SLOTS_TOP + (slotViews.Count * (LobbyPlayerSlotView.HEIGHT + SLOT_SPACING)));
            slotViews.Add(view);
            ForegroundLayer.AddView(view);
        }

        /// <summary>
        /// Returns the first slot whose index matches, or null when this gamer has no slot.
        /// </summary>
        private LobbyPlayerSlot GetLocalSlot(LogicalGamerIndex lgi)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].LogicalGamerIndex.HasValue && slots[i].LogicalGamerIndex.Value == lgi)
                    return slots[i];
            }
            return null;
        }

        #endregion

        #region Gamer Actions

        /// <summary>
        /// A shared keyboard key acts for the earliest gamer, in this order, that it changes
        /// anything for.
        /// </summary>
        private static readonly LogicalGamerIndex[] AllGamers = new LogicalGamerIndex[]
        {
            LogicalGamerIndex.One, LogicalGamerIndex.Two, LogicalGamerIndex.Three, LogicalGamerIndex.Four
        };

        /// <summary>
        /// Each gamer's own gamepad buttons act for that gamer.  The keyboard may be shared by several
        /// gamers, so a key press acts for the first gamer it does something for.
        /// </summary>
        private void ProcessGamerInput()
        {
            // Reset every frame, so each key acts for at most one gamer per frame.
            bool joinKeyUsed = false;
            bool readyKeyUsed = false;
            bool backKeyUsed = false;

            for (int i = 0; i < AllGamers.Length; i++)
            {
                LogicalGamerIndex lgi = AllGamers[i];
                GamePadHelper pad = InputHelper.GamePads[lgi];

                // A gamer's own button always acts. The key is checked only when that button was
                // not pressed and no earlier gamer used the key this frame.
                if (pad.WasButtonPressed(Buttons.Start))
                    Join(lgi);
                else if (!joinKeyUsed && pad.WasKeyPressed(Keys.Space))
                    joinKeyUsed = Join(lgi);

                if (pad.WasButtonPressed(Buttons.A))
                    Ready(lgi);
                else if (!readyKeyUsed && pad.WasKeyPressed(Keys.Enter))
                    readyKeyUsed = Ready(lgi);

                if (pad.WasButtonPressed(Buttons.B))
                    Back(lgi);
                else if (!backKeyUsed && pad.WasKeyPressed(Keys.Escape))
                    backKeyUsed = Back(lgi);
            }
        }

        /// <summary>
        /// The gamer takes the empty slot that is theirs.
        /// </summary>
        private bool Join(LogicalGamerIndex lgi)
        {
            // Returns true only when the slot changed, so a shared key that did nothing passes on
            // to the next gamer.
            LobbyPlayerSlot slot = GetLocalSlot(lgi);
            if (slot != null && !slot.IsOccupied)
            {
                slot.IsOccupied = true;
                Sound.PlayEffect(HiveSound.Menu_Click);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The gamer in a slot says they are ready.
        /// </summary>
        private bool Ready(LogicalGamerIndex lgi)
        {
            LobbyPlayerSlot slot = GetLocalSlot(lgi);
            if (slot != null && slot.IsOccupied && !slot.IsReady)
            {
                slot.IsReady = true;
                Sound.PlayEffect(HiveSound.Menu_Click);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A ready gamer is no longer ready; otherwise the gamer leaves their slot, and when no local
        /// gamer is left holding the lobby, the lobby is left.
        /// </summary>
        private bool Back(LogicalGamerIndex lgi)
        {
            // The order matters: a ready gamer first becomes not ready, then a second press leaves
            // the slot. The lobby itself is left only when no occupied local slot remains.
            LobbyPlayerSlot slot = GetLocalSlot(lgi);
            if (slot == null)
                return false;

            if (slot.IsReady)
            {
                slot.IsReady = false;
                return true;
            }

            if (!slot.IsOccupied)
                return false;

            slot.IsOccupied = false;
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].IsPreventingBackingOutOfLobby())
                    return true;
            }
            Game.Data.NextScreenIdentifier = PreviousScreenIdentifier;
            return true;
        }

        #endregion

        #region Screen

        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            // Cleared each time the screen is enabled, so a lobby entered again can finish again.
            if (Enabled)
            {
                hasFinished = false;
            }
            base.OnEnabledChanged(sender, args);
        }

        public override void UpdateInternal(GameTime gameTime)
        {
            base.UpdateInternal(gameTime);

            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].Update(gameTime);
            }

            ProcessGamerInput();

            // hasFinished keeps OnFinished from running every frame after the first time. A
            // network client waits for the host instead.
            if (!hasFinished && IsEveryoneReady() && !IsNetworkClient())
            {
                OnFinished();
            }
        }

        /// <summary>
        /// Enough slots are occupied and every occupied slot is ready.
        /// </summary>
        private bool IsEveryoneReady()
        {
            // Any unready occupied slot fails at once. With no slots and a MinPlayers of 0, this
            // is true straight away.
            int occupied = 0;
            for (int i = 0; i < slots.Count; i++)
            {
                if (slots[i].IsOccupied)
                {
                    if (!slots[i].IsReady)
                        return false;
                    occupied++;
                }
            }
            return occupied >= MinPlayers;
        }

        private bool IsNetworkClient()
        {
            // No session, or a disposed one, counts as not a client, so a local game finishes by
            // itself.
            return Game.Data.NetworkSession != null && !Game.Data.NetworkSession.IsDisposed && !Game.Data.NetworkSession.IsHost;
        }

        /// <summary>
        /// The lobby is done: the players go on to the game.  Subclasses add the game's players, one
        /// for each occupied slot in slot order, and call this, which gives each player the name,
        /// gamertag, picture and network gamer of their slot.
        /// </summary>
        public virtual void OnFinished()
        {
            int playerIndex = 0;
            // Occupied slots are matched to players in order, stopping when either runs out. Slots
            // [occupied, empty, occupied] give players 0 and 1 the data of slots 0 and 2.
            for (int i = 0; i < slots.Count && playerIndex < Game.Data.Players.Count; i++)
            {
                LobbyPlayerSlot slot = slots[i];
                if (!slot.IsOccupied)
                    continue;

                TPlayerData data = Game.Data.Players[playerIndex].Data;
                data.DisplayName = slot.GetPlayerName();
                data.GamerTag = slot.GetGamerTag();
                data.GamerPicture = slot.GetGamerPicture();

                IRemotePlayerData remoteData = data as IRemotePlayerData;
                if (remoteData != null && slot.GetNetworkGamer() != null)
                    remoteData.NetworkGamer = slot.GetNetworkGamer();

                playerIndex++;
            }

            // An override must call this, or hasFinished stays false and OnFinished runs again
            // every frame.
            hasFinished = true;
        }

        #endregion
    }
}
