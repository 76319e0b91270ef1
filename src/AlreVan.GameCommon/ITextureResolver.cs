/*
 * Supplies a texture's width and height and resolves the Texture2D itself.
 */
using Microsoft.Xna.Framework.Graphics;
namespace AlreVan.GameCommon
{
    public interface ITextureResolver
    {
        int Width { get; }
        int Height { get; }
        Texture2D Resolve();
    }
}
