using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon.Animations
{
    public class AnimationManager : GameComponent
    {
        public AnimationManager(Game game) : base(game)
        {
        }
    }
}
