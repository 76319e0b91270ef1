using Microsoft.Xna.Framework;
using System;

namespace AlreVan.GameCommon
{
    public interface IHasBoundingSphere
    {
        /// <summary>
        /// Tells anyone holding a world-space copy of the sphere that it needs to be transformed
        /// again.
        /// </summary>
        event EventHandler<EventArgs> BoundingSphereChanged;

        /*
        A way to describe the bounds of a model, in object space. It is assumed that
        the entire model is contained inside of this sphere. When the model is transformed
        into world space, then this sphere should also be transformed to create an accurate
        description of the model in world space.
        */
        BoundingSphere BoundingSphere { get; }
    }
}
