using System.Collections.Generic;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// A pool of reusable instances of T. Create takes an instance from the pool (or makes a new one when the
    /// pool is empty) and calls the matching Initialize overload; Release puts an instance back for reuse.
    /// </summary>
    public static class Factory<T>
        where T : IFactoryCreatable<T>, new()
    {
        /// <summary>
        /// Each closed type T has its own pool. Released items are not reset; the Initialize in
        /// Create sets their state.
        /// </summary>
        private static readonly Stack<T> _pool = new Stack<T>();
        private static readonly object _lock = new object();

        /// <summary>
        /// The number of instances waiting in the pool.
        /// </summary>
        public static int PoolSize
        {
            get { lock (_lock) { return _pool.Count; } }
        }

        private static T Take()
        {
            // Only the pop is locked; a new T is built outside the lock.
            lock (_lock)
            {
                if (_pool.Count > 0)
                    return _pool.Pop();
            }
            // An empty pool never blocks; a fresh instance is made instead.
            return new T();
        }

        public static T Create()
        {
            T item = Take();
            item.Initialize();
            return item;
        }

        public static T Create(bool Setting)
        {
            T item = Take();
            item.Initialize(Setting);
            return item;
        }

        public static T Create(int Capacity)
        {
            T item = Take();
            item.Initialize(Capacity);
            return item;
        }

        public static T Create(object A)
        {
            T item = Take();
            item.Initialize(A);
            return item;
        }

        public static T Create(object A, object B)
        {
            T item = Take();
            item.Initialize(A, B);
            return item;
        }

        /// <summary>
        /// Takes an instance and copies the state of Source into it (CopyTo sets the whole state, so no
        /// Initialize is called: several types support only CopyTo as their way of being made).
        /// </summary>
        public static T Copy(T Source)
        {
            T item = Take();
            Source.CopyTo(item);
            return item;
        }

        /// <summary>
        /// Returns an instance to the pool, to be handed out again by a later Create.
        /// </summary>
        public static void Release(T Item)
        {
            // A null is ignored. The same instance must not be released twice, or two Creates
            // would hand it out.
            if (Item == null)
                return;
            lock (_lock)
            {
                // The caller must not use Item after this, since a later Create may return it.
                _pool.Push(Item);
            }
        }

        /// <summary>
        /// Fills the pool so that it holds at least MinimumSize instances.
        /// </summary>
        public static void SetMinimumSize(int MinimumSize)
        {
            lock (_lock)
            {
                // These instances are not initialized here; Create initializes them when they are
                // taken. The pool never shrinks.
                while (_pool.Count < MinimumSize)
                    _pool.Push(new T());
            }
        }

        /// <summary>
        /// Fills the pool so that it holds at least MinimumSize instances, each made with the given capacity.
        /// </summary>
        public static void SetMinimumSize(int MinimumSize, int Capacity)
        {
            lock (_lock)
            {
                while (_pool.Count < MinimumSize)
                {
                    T item = new T();
                    // The instance is initialized with Capacity before being pooled; Create still
                    // calls its own Initialize when it is taken.
                    item.Initialize(Capacity);
                    _pool.Push(item);
                }
            }
        }
    }
}
