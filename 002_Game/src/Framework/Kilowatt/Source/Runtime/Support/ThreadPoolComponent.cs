using Microsoft.Xna.Framework;

namespace KiloWatt.Runtime.Support
{
    public class ThreadPoolComponent : GameComponent
	{
		public ThreadPoolComponent(Game game) : base(game)
		{
		}
	}
}
