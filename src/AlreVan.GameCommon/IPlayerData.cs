using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Steam;
using AlreVan.GameCommon.Lobbies;
using Microsoft.Xna.Framework.Steam.Net;
using System;
using Steamworks;

namespace AlreVan.GameCommon
{
	/// <summary>
	/// This is broken out into an interface because it is referenced from IPlayer, 
	/// which is also referenced by IGameData.
	/// 
	/// Actual implementation of an IPlayerData is stored in BasePlayerData.
	/// This avoids many many lines of declarations in every new game implementation
	/// </summary>
	public interface IPlayerData
	{
        /// <summary>
        /// Paired with TurnMode below. IsDeterminingMoveChanged is paired with IsDeterminingMove.
        /// </summary>
        event System.EventHandler<TurnModeChangedEventArgs> TurnModeChanged;
        event EventHandler<IsDeterminingMovedChangedEventArgs> IsDeterminingMoveChanged;

		TurnMode TurnMode { get; set; }

        /// <summary>
        /// Nullable, so a player need not have a LogicalGamerIndex.
        /// </summary>
        LogicalGamerIndex? LogicalGamerIndex { get; set; }
		PlayerArmyType PlayerArmyType { get; set; }

        /// <summary>
        /// Arguly might not actually belong here because we don't call 
        /// BeginTurn for all of the players.  This might make BeginTurn not work.
        /// </summary>
		bool IsMyTurn { get; }

        bool IsDeterminingMove { get; set; }

        // These relate to the remote gamers
        string GamerTag { get; set; }
        /// <summary>
        /// GamerPicture is an ITextureResolver, so its size is known before the texture is
        /// resolved.
        /// </summary>
        string DisplayName { get; set; }
        ITextureResolver GamerPicture { get; set; }
	}
}
