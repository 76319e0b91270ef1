/*
 * Keeps one player's data and controller. The constructor creates a fresh TPlayerData and stores
 * the army type in it. The controller can be swapped, which disposes the previous one, and
 * presence updates go to the signed-in gamer found through the data's logical gamer index.
 * LocalPlayer is the variant whose IsLocal is always true.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace AlreVan.GameCommon
{
	public abstract class Player<TPlayerData, TPlayerArmyType> : IPlayer<TPlayerData>, IPlayer
		where TPlayerData : IPlayerData, new()
		where TPlayerArmyType : PlayerArmyType
	{
		public abstract Boolean IsLocal { get; }

		IPlayerController IPlayer.Controller
		{
			get { return this.Controller; }
			// The explicit setter casts, so assigning a controller that is not an
			// IPlayerController<TPlayerData> throws InvalidCastException.
			set { this.Controller = (IPlayerController<TPlayerData>)value; }
		}

		private IPlayerController<TPlayerData> _controller;
		public IPlayerController<TPlayerData> Controller
		{
			get
			{
				return _controller;
			}

			set
			{
				// The player owns its controller: the one being replaced is disposed, so it must
				// not be used after reassignment.
				if (_controller != null)
				{
					_controller.Dispose();
				}

				_controller = value;
			}
		}

		IPlayerData IPlayer.Data
		{
			get { return this.Data; }
		}

		private TPlayerData data;
		public TPlayerData Data
		{
			get { return data; }
		}

		public bool IsHuman
		{
			// Requires a controller to be set; with none this throws NullReferenceException.
			get { return Controller.IsHuman; }
		}

		public bool IsLocalHuman
		{
			get { return this.IsLocal && this.IsHuman; }
		}

		public Player(TPlayerArmyType ArmyType)
		{
			data = new TPlayerData();
			data.PlayerArmyType = ArmyType;
		}

		public void SetGamerPresence(GamerPresenceMode presenceMode)
		{
			this.SetGamerPresence(presenceMode, null);
		}

		public void SetGamerPresence(GamerPresenceMode presenceMode, int presenceValue)
		{
			// The cast to int? selects the private overload; passing a plain int would call this
			// method again.
			this.SetGamerPresence(presenceMode, (int?)presenceValue);
		}

		private void SetGamerPresence(GamerPresenceMode presenceMode, int? presenceValue)
		{
			if (Data.LogicalGamerIndex != null)
			{
				SignedInGamer gamer = LogicalGamer.GetSignedInGamer(Data.LogicalGamerIndex.Value);

				if (gamer != null)
				{
					gamer.Presence.PresenceMode = presenceMode;

					if (presenceValue != null)
					{
						gamer.Presence.PresenceValue = presenceValue.Value;
					}
				}
			}
		}
	}

	public class LocalPlayer<TPlayerData, TPlayerArmyType> : Player<TPlayerData, TPlayerArmyType>
		where TPlayerData : IPlayerData, new()
		where TPlayerArmyType : PlayerArmyType
	{
		public override Boolean IsLocal
		{
			get { return true; }
		}

		public LocalPlayer(TPlayerArmyType ArmyType)
			: base(ArmyType)
		{
		}
	}
}
