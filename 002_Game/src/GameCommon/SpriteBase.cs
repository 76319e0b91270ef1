using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlreVan.GameCommon
{
    public abstract class SpriteBase
    {
        // SKELETON: placeholder members, to be replaced by the real implementation
        public virtual float Width { get; set; }
        public virtual float Height { get; set; }
        public virtual void Draw(GameTime GameTime, SpriteBatch SpriteBatch) { }
    }
}
