using AlreVan.GameCommon.Animations;
using Microsoft.Xna.Framework;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Represents a 3D object within our game.
    /// </summary>
    public interface IEntity : IAnimatableObject
    {
    	Vector3 Position { get; set; }
    	Vector3 Scale { get; set; }
    	Quaternion Rotation { get; set; }
        /// <summary>
        /// Read-only, unlike Position, Scale and Rotation above.
        /// </summary>
        Matrix Transform { get; }
    }
}
