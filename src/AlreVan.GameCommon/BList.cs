using System;
using System.Collections.Generic;
using System.Linq;

namespace AlreVan.GameCommon
{
	/// <summary>
	/// A disposable list class
	/// </summary>
	public class BList<T> : List<T>, IReadOnlyList<T>, IFactoryCreatable<BList<T>>, IDisposable
	{
		/// <summary>
		/// Gets the first element, or the default value if the container does not contain one
		/// </summary>
		/// <returns>the first element</returns>
		public T FirstOrDefault()
		{
			// Returns default(T) on an empty list instead of throwing, unlike First.
			T item = default(T);
			if (Count > 0)
				item = First();
			return item;
		}

		/// <summary>
		/// Gets the first element
		/// </summary>
		/// <returns>the first element</returns>
		public new T First()
		{
			// This hides the LINQ First extension. It indexes directly, so an empty list throws
			// ArgumentOutOfRangeException.
			return this[0];
		}

		/// <summary>
		/// Gets the last element, or the default value if the container does not contain one
		/// </summary>
		/// <returns>the last element</returns>
		public T LastOrDefault()
		{
			T item = default(T);
			if (Count > 0)
				item = Last();
			return item;
		}

		/// <summary>
		/// Gets the last element
		/// </summary>
		/// <returns>the last element</returns>
		public new T Last()
		{
			// On an empty list the index becomes -1, so the call throws just as First does.
			return this[Count - 1];
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="List&lt;T&gt;"/> class that is empty and has the default initial capacity.
		/// </summary>
		[Obsolete("Use Factory.Make")]
		public BList()
			:
			base()
		{
		}


		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Initialize()
		{
			// Clear keeps the existing capacity, so a reused list does not reallocate.
			Clear();
		}

		/// <summary>
		/// Not supported; always throws.
		/// </summary>
		/// <param name="Setting">unused.</param>
		public void Initialize(bool Setting)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Clears this instance and ensures it has at least the specified 
		/// capacity.
		/// </summary>
		/// <param name="Capacity">the desired capacity, or greater, of the  instance</param>
		public void Initialize(int Capacity)
		{
			Clear();
			// Capacity only ever grows here. A smaller request leaves the current buffer in place.
			if (base.Capacity < Capacity)
				base.Capacity = Capacity;
		}

		/// <summary>
		/// Adds the elements of the specified array, list or enumerable to this instance.
		/// </summary>
		/// <param name="A">the enumerable used to initialize the 
		/// elements of this instance.</param>
		public void Initialize(object A)
		{
			// This overload does not clear first, so the given elements are appended to whatever
			// the list already holds.
			if (A is T[])
			{
				T[] threeArray = (T[])A;
				for (int i = 0; i < threeArray.Length; i++)
				{
					Add(threeArray[i]);
				}
				return;
			}
			// This IReadOnlyList<T> is the project's own interface, since it declares Capacity and
			// BinarySearch. Another BList therefore matches this branch.
			if (A is IReadOnlyList<T>)
			{
				IReadOnlyList<T> list = (IReadOnlyList<T>)A;
				for (int i = 0; i < list.Count; i++)
				{
					Add(list[i]);
				}
				return;
			}
			if (A is IList<T>)
			{
				IList<T> list = (IList<T>)A;
				for (int i = 0; i < list.Count; i++)
				{
					Add(list[i]);
				}
				return;
			}

			// This is the fallback for non-generic sequences. Items that are not T, including
			// nulls, are skipped without error.
			if (A is System.Collections.IEnumerable)
			{
				foreach (var o in (System.Collections.IEnumerable)A)
				{
					if (o is T)
						Add((T)o);
				}
			}
			else
			{
				// Anything that is not enumerable, including a null argument, ends up here.
				throw new NotSupportedException();
			}
		}

		public void Initialize(object A, object B)
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// Copies all the items of this instance to the destination.
		/// </summary>
		/// <param name="Dest">the destination instance.</param>
		public void CopyTo(BList<T> Dest)
		{
			// Items are appended without clearing Dest. Passing this list as Dest modifies it
			// during enumeration, which throws InvalidOperationException.
			foreach (var i in this)
				Dest.Add(i);
		}

		/// <summary>
		/// Copies the items of this instance to the destination, over the range specified.
		/// </summary>
		/// <param name="Dest">the destination instance</param>
		/// <param name="StartIndex">the index to start from</param>
		/// <param name="Count">the number of element to copy starting from StartIndex</param>
		public void CopyTo(BList<T> Dest, int StartIndex, int Count)
		{
			// The range is clipped at the end of this list. For example, with 5 items, StartIndex
			// 3 and Count 10, only indices 3 and 4 are copied. A negative StartIndex throws from
			// the indexer.
			for (int i = StartIndex; i < StartIndex + Count && i < this.Count; ++i)
				Dest.Add(this[i]);
		}

		/// <summary>
		/// Copies the items of this instance to the destination, over the range specified.
		/// </summary>
		/// <param name="Dest">the destination instance.</param>
		/// <param name="StartIndex">the index to start from</param>
		/// <param name="Count">the number of element to copy starting from StartIndex.</param>
		public void CopyTo(BSet<T> Dest, int StartIndex, int Count)
		{
			// The range is clipped exactly as in the BList overload.
			for (int i = StartIndex; i < StartIndex + Count && i < this.Count; ++i)
				Dest.Add(this[i]);
		}

		/// <summary>
		/// Clears this instance, and returns it to the cache.
		/// </summary>
		public void Dispose()
		{
			Factory<BList<T>>.Release(this);
			// Clear drops the element references but keeps the capacity.
			Clear();
		}

		#region List explicit wrapper

		/// <summary>
		/// These explicit implementations forward to List&lt;T&gt;, so the read-only interface
		/// exposes these queries without exposing any mutating members.
		/// </summary>
		int IReadOnlyList<T>.Capacity
		{
			get
			{
				return base.Capacity;
			}
		}
		int IReadOnlyList<T>.BinarySearch(T item)
		{
			return base.BinarySearch(item);
		}

		int IReadOnlyList<T>.BinarySearch(T item, IComparer<T> comparer)
		{
			return base.BinarySearch(item, comparer);
		}

		int IReadOnlyList<T>.BinarySearch(int index, int count, T item, IComparer<T> comparer)
		{
			return base.BinarySearch(index, count, item, comparer);
		}

		void IReadOnlyList<T>.CopyTo(T[] array)
		{
			base.CopyTo(array);
		}

		void IReadOnlyList<T>.CopyTo(int index, T[] array, int arrayIndex, int count)
		{
			base.CopyTo(index, array, arrayIndex, count);
		}

		void IReadOnlyList<T>.ForEach(Action<T> action)
		{
			base.ForEach(action);
		}

		List<T> IReadOnlyList<T>.GetRange(int index, int count)
		{
			return base.GetRange(index, count);
		}

		int IReadOnlyList<T>.IndexOf(T item, int index)
		{
			return base.IndexOf(item, index);
		}

		int IReadOnlyList<T>.IndexOf(T item, int index, int count)
		{
			return base.IndexOf(item, index, count);
		}

		int IReadOnlyList<T>.LastIndexOf(T item)
		{
			return base.LastIndexOf(item);
		}

		int IReadOnlyList<T>.LastIndexOf(T item, int index)
		{
			return base.LastIndexOf(item, index);
		}

		int IReadOnlyList<T>.LastIndexOf(T item, int index, int count)
		{
			return base.LastIndexOf(item, index, count);
		}

		#endregion
	}

}
