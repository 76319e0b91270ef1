/*
 * Abstract base for views that hold game data of type TGameData; the constructor stores it once,
 * and only this class can reassign the GameData property afterwards.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Steamworks;
using Microsoft.Xna.Framework.Steam.GamerServices;
using Microsoft.Xna.Framework.Steam;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AlreVan.GameCommon
{
	public abstract class GameView<TGameData> : View
		where TGameData : IGameData
	{
		public TGameData GameData {get; private set;}

		#region constructor

		public GameView(TGameData GameData)
		{
			this.GameData = GameData;
		}

		#endregion
	}
}
