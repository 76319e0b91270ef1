/*
 * Defines event argument types and an abstract generic base that holds one player's turn mode,
 * army, progress percent, move-determining flag and network gamer identity. Each notifying setter
 * ignores a write of the current value and raises its event only when a subscriber exists.
 * Assigning a non-null NetworkGamer copies its gamer tag and display name and builds the avatar
 * resolver from the tag. Subclasses supply the parameterless Initialize, CopyTo and Dispose, and
 * the other Initialize overloads throw.
 */
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.GameCommon
{
	public class TurnModeChangedEventArgs : System.EventArgs
	{
		public TurnMode OldTurnMode { get; private set; }
		public TurnMode NewTurnMode { get; private set; }

		public TurnModeChangedEventArgs(
			TurnMode OldTurnMode,
			TurnMode NewTurnMode )
		{
			this.OldTurnMode       = OldTurnMode;
			this.NewTurnMode       = NewTurnMode;
		}
	}

	public class IsDeterminingMovedChangedEventArgs : System.EventArgs
	{
		public bool IsDeterminingMove { get; private set; }

		public IsDeterminingMovedChangedEventArgs(bool IsDeterminingMove)
		{
			this.IsDeterminingMove = IsDeterminingMove;
		}
	}

	public class ArmyChangedEventArgs<TPlayerArmyType> : System.EventArgs where TPlayerArmyType : PlayerArmyType
	{
		public TPlayerArmyType NewPlayerArmyType { get; private set; }
		public ArmyChangedEventArgs(TPlayerArmyType NewPlayerArmyType)
		{
			this.NewPlayerArmyType = NewPlayerArmyType;
		}
	}

	public class PercentChangedEventArgs : System.EventArgs
	{
		public int OldPercent { get; private set; }
		public int NewPercent { get; private set; }

		public PercentChangedEventArgs(int oldPercent, int newPercent)
		{
			this.OldPercent = oldPercent;
			this.NewPercent = newPercent;
		}
	}

	/// <summary>
	/// Base class for storing a player's turn state, army, progress
	/// and online gamer information.
	/// </summary>
	public abstract class PlayerData<TPlayerData,TPlayerArmyType> : IPlayerData, IFactoryCreatable<TPlayerData>, System.IDisposable
		where TPlayerData      : IFactoryCreatable<TPlayerData>, new()
		where TPlayerArmyType  : PlayerArmyType
	{
		private TurnMode          _turnMode;
		private TPlayerArmyType   _playerArmyType;
		private bool              _isDeterminingMove;
		private int               _percent;
		private NetworkGamer      _networkGamer;


		/// <summary>
		/// Invoked whenever the turn mode changes
		/// </summary>
		public event System.EventHandler<TurnModeChangedEventArgs> TurnModeChanged;

		/// <summary>
		/// Invoked whenever the IsDeterminingMove property changes
		/// </summary>
		public event System.EventHandler<IsDeterminingMovedChangedEventArgs> IsDeterminingMoveChanged;

		/// <summary>
		/// Invoked whenever the army property changes, to a different player army type
		/// Note that equivalent type objects are Different Objects, and will invoke
		/// this method differently.
		/// </summary>
		public event System.EventHandler<ArmyChangedEventArgs<TPlayerArmyType>> ArmyChanged;

		/// <summary>
		/// Invoked whenever the Percent property changes, before the new value is stored.
		/// </summary>
		public event System.EventHandler<PercentChangedEventArgs> PercentChanged;

		public Microsoft.Xna.Framework.Steam.Net.NetworkGamer NetworkGamer
		{
			get { return _networkGamer; }
			set
			{
				_networkGamer = value;
				if( _networkGamer != null )
				{
					GamerTag    = _networkGamer.Gamertag;
					DisplayName = _networkGamer.DisplayName;
					// GamerTag must be a decimal integer string within int range, because
					// int.Parse reads it before the cast to uint. Assigning null leaves GamerTag,
					// DisplayName and GamerPicture as they were.
					GamerPicture = new SteamAvatarTextureResolver( (uint)int.Parse( GamerTag ) );
				}
			}
		}


		public AlreVan.GameCommon.TurnMode TurnMode
        {
            get
			{
				return _turnMode;
			}
            set
			{
				if( value != _turnMode )
				{
					// The args are built before the store so they capture the old mode. The event
					// fires after the store, so handlers that read TurnMode see the new one.
					TurnModeChangedEventArgs args = null;
					if( this.TurnModeChanged != null )
						args = new TurnModeChangedEventArgs( _turnMode, value );
					_turnMode = value;
					if( args!= null )
						TurnModeChanged( this, args );
				}
			}
        }

		public System.Nullable<LogicalGamerIndex> LogicalGamerIndex { get; set; }

		PlayerArmyType IPlayerData.PlayerArmyType
		{
			get { return PlayerArmyType; }
			// Setting through IPlayerData casts to TPlayerArmyType, so a value of any other
			// PlayerArmyType subclass throws InvalidCastException.
			set { PlayerArmyType = (TPlayerArmyType)value; }
		}
		public TPlayerArmyType PlayerArmyType 
        {
            get
			{
				return _playerArmyType;
			}
            set
			{
				if( _playerArmyType != value )
				{
					_playerArmyType = value;
					if( ArmyChanged != null )
						ArmyChanged( this, new ArmyChangedEventArgs<TPlayerArmyType>( _playerArmyType ) );
				}
			}
		}
		/// <summary>
		/// Stores the army without the change check and without raising ArmyChanged.
		/// </summary>
		public void CopyPlayerArmyType( TPlayerArmyType armyTypeToCopy )
		{
			_playerArmyType = armyTypeToCopy;
		}

		public virtual bool IsMyTurn
		{
			// Any mode other than Inactive counts as this player's turn. Setting true stores
			// Active and setting false stores Inactive.
			get { return TurnMode!=null && TurnMode!=AlreVan.GameCommon.TurnMode.Inactive; }
			set
			{
				if( value )
					TurnMode = AlreVan.GameCommon.TurnMode.Active;
				else
					TurnMode =  AlreVan.GameCommon.TurnMode.Inactive;
			}
		}

		public bool IsDeterminingMove
		{
			get { return _isDeterminingMove; }
			set
			{
				if ( _isDeterminingMove != value )
				{
					_isDeterminingMove = value;
					if ( IsDeterminingMoveChanged != null )
						IsDeterminingMoveChanged( this, new IsDeterminingMovedChangedEventArgs( this.IsDeterminingMove ) );
				}
			}
		}

		public int Percent
		{
			get { return _percent; }
			set
			{
				if( value != _percent )
				{
					// Fires before _percent is updated, so handlers see the old value through
					// Percent and the new one in the args. For example, on a change from 40 to 75
					// a handler reads Percent as 40.
					if( this.PercentChanged != null )
						PercentChanged( this, new PercentChangedEventArgs( _percent, value ) );
				_percent = value;
				}
			}
		}

		/// <summary>
		/// Gets the Steam ID of this player
		/// </summary>
		public string GamerTag { get; set; }
		public string DisplayName { get; set; }
		public ITextureResolver GamerPicture { get; set; }
		
		#region IFactoryCreatable<PlayerData,PlayerArmyType>
		/// <summary>
		/// Only the parameterless abstract Initialize is meant to be called; these four overloads
		/// throw NotSupportedException.
		/// </summary>
		public void Initialize( bool Setting ) { throw new System.NotSupportedException(); }
		public void Initialize( int Capacity ) { throw new System.NotSupportedException(); }
		public void Initialize( object A ) { throw new System.NotSupportedException(); }
		public void Initialize( object A, object B ) { throw new System.NotSupportedException(); }
		public abstract void Initialize();
		public abstract void CopyTo( TPlayerData Dest );
		#endregion

		public abstract void Dispose();
	}
}
