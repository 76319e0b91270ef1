// Stands in for Microsoft's XNA 4 StorageDevice (Microsoft.Xna.Framework.Storage), which MonoGame does not have:
// a storage device is a folder, <My Documents>/SavedGames/<game>, and each container a folder inside it.
// Only the members the game calls are here. Asynchronous calls return a Task (an IAsyncResult) that has
// already completed, as there is no device to choose from on this platform.

using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string _rootPath;

        private StorageDevice(string rootPath)
        {
            _rootPath = rootPath;
        }

        /// <summary>
        /// Whether the device's folder is there.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(_rootPath); }
        }

        /// <summary>
        /// Selects the one storage device there is (creating its folder) and calls back at once.
        /// </summary>
        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            string gameName = (Assembly.GetEntryAssembly() ?? typeof(StorageDevice).Assembly).GetName().Name;
            string rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "SavedGames", gameName);
            Directory.CreateDirectory(rootPath);

            return Complete(new StorageDevice(rootPath), callback, state);
        }

        /// <summary>
        /// XNA gives null here when the player cancels the selector; this stub never shows one, so
        /// it never returns null.
        /// </summary>
        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        /// <summary>
        /// Opens (creating it if needed) the container of that name and calls back at once.
        /// </summary>
        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string containerPath = Path.Combine(_rootPath, displayName);
            Directory.CreateDirectory(containerPath);

            return Complete(new StorageContainer(containerPath), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        private static IAsyncResult Complete<T>(T value, AsyncCallback callback, object state)
        {
            TaskCompletionSource<T> completion = new TaskCompletionSource<T>(state);
            completion.SetResult(value);
            if (callback != null)
            {
                callback(completion.Task);
            }
            return completion.Task;
        }
    }
}
