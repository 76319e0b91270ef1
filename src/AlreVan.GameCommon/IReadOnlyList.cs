using System;
using System.Collections.Generic;

namespace AlreVan.GameCommon
{
    /// <summary>
    /// Inside AlreVan.GameCommon this name resolves to this interface before
    /// System.Collections.Generic.IReadOnlyList&lt;T&gt;, because members of the current namespace
    /// take precedence over using directives.
    /// </summary>
    public interface IReadOnlyList<T>
    {
        int Capacity { get; }
        int Count { get; }
        T this[int index] { get; }

        int BinarySearch(T item);
        int BinarySearch(T item, IComparer<T> comparer);
        int BinarySearch(int index, int count, T item, IComparer<T> comparer);
        bool Contains(T item);
        void CopyTo(T[] array);
        void CopyTo(T[] array, int arrayIndex);
        void CopyTo(int index, T[] array, int arrayIndex, int count);
        void ForEach(Action<T> action);
        /// <summary>
        /// GetRange returns a List&lt;T&gt;, not this interface.
        /// </summary>
        List<T> GetRange(int index, int count);
        int IndexOf(T item);
        int IndexOf(T item, int index);
        int IndexOf(T item, int index, int count);
        int LastIndexOf(T item);
        int LastIndexOf(T item, int index);
        int LastIndexOf(T item, int index, int count);

        /// <summary>
        /// The same as POS[0] in Javascript
        /// </summary>
        /// <returns></returns>
        T First();

        /// <summary>
        /// Does like First(), but with no exception possibility
        /// </summary>
        /// <returns>Returns the default value for that type if no elements are present</returns>
        T FirstOrDefault();

        /// <summary>
        /// The same as POS[-1] in Javascript
        /// </summary>
        /// <returns></returns>
        T Last();

        /// <summary>
        /// Counterpart of FirstOrDefault, for the last element.
        /// </summary>
        T LastOrDefault();
    }
}
