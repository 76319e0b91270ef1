using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam.Net;

namespace AlreVan.GameCommon.Player {
	/// <summary>
	/// A remote (networked) player.  Same as a local player, but uses a gamertag to sync with the remote Steam user.
	/// This should get registered to a list of RemotePlayers that are registered with the GameNetworkManager.
	/// Then each remote player has its Data synchronized, and gets current-turn information when it is their turn.
	/// </summary>
	/// <typeparam name="TPlayerData"></typeparam>
	/// <typeparam name="TPlayerArmyType"></typeparam>
	public class RemotePlayer<TPlayerData, TPlayerArmyType> : Player<TPlayerData, TPlayerArmyType>
			where TPlayerData : IRemotePlayerData, new()
			where TPlayerArmyType : PlayerArmyType {
		public override bool IsLocal
		{
			get
			{
				return false;
			}
		}
		
		public RemotePlayer(TPlayerArmyType ArmyType, NetworkGamer networkGamer)
			: base(ArmyType)
		{
			// Data is built by the base constructor. Tag and name are copied once here, so later
			// changes on the NetworkGamer are not reflected.
			Data.NetworkGamer = networkGamer;
			Data.GamerTag = Data.NetworkGamer.Gamertag;
			Data.DisplayName = Data.NetworkGamer.DisplayName;
		}
	}
}
