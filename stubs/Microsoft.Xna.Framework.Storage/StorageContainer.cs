// Stands in for Microsoft's XNA 4 StorageContainer (Microsoft.Xna.Framework.Storage), which MonoGame does not have:
// a container is a folder in the StorageDevice's folder. Only the members the game calls are here.

using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        private readonly string _path;
        private bool _isDisposed;

        internal StorageContainer(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Whether the container holds a file of that name (a path relative to the container).
        /// </summary>
        public bool FileExists(string file)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("StorageContainer");
            }
            return File.Exists(Path.Combine(_path, file));
        }

        /// <summary>
        /// Creates (or overwrites) a file of that name in the container and opens it for writing.
        /// </summary>
        public Stream CreateFile(string file)
        {
            return OpenFile(file, FileMode.Create);
        }

        /// <summary>
        /// Opens a file of that name in the container in the given mode.
        /// </summary>
        public Stream OpenFile(string file, FileMode mode)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("StorageContainer");
            }
            return File.Open(Path.Combine(_path, file), mode);
        }

        /// <summary>
        /// Closes the container; it can't be used afterwards.
        /// </summary>
        public void Dispose()
        {
            // Only sets a flag here, unlike XNA, whose Dispose also raises the Disposing event.
            _isDisposed = true;
        }
    }
}
