/*
 * Keeps distinct, non-null items in a BList and gives them set comparison through its operators.
 * Add and DoAdd skip any item that Contains already finds. After each insertion, HomogenityTest
 * sorts the list when its first item is IComparable, which lets Contains use binary search while
 * Homogenous is true. Homogenous reads sametype, which only Clear sets, so an Initialize overload
 * that calls Clear must run before that path is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreVan.GameCommon;

namespace AlreVan.GameCommon {
	public class BSet<T>: IFactoryCreatable<BSet<T>>, IDisposable
    {
        #region FactoryCreation

        //Constructor
        [Obsolete]
		public BSet() { myset = new BList<T>(); }

        /// <summary>
        /// Builds a BList through the factory and copies its items in, so nulls and duplicates are
        /// dropped; the temporary list is disposed afterwards.
        /// </summary>
        public void Initialize() { Clear(); BList<T> ls = Factory<BList<T>>.Create(); DoAdd(ls); ls.Dispose(); }
        public void Initialize(bool Setting) { throw new NotSupportedException(); }
        public void Initialize(int Capacity) { Clear(); myset.Capacity = Capacity;  }
        public void Initialize(object A) { Clear(); BList<T> ls = Factory<BList<T>>.Create(A); DoAdd(ls); ls.Dispose(); }
        public void Initialize(object A, object B) { Clear(); BList<T> ls = Factory<BList<T>>.Create(A, B); DoAdd(ls); ls.Dispose(); }

        /// <summary>
        /// Goes through Dest.Add, so Dest keeps its own items and skips any it already holds.
        /// </summary>
        public void CopyTo(BSet<T> Dest) {
            for (int i = 0; i < Count; i++) 
            {
                T it = this[i];
                Dest.Add(it);
            }
        }

        public void Dispose() { Factory<BSet<T>>.Release(this); }
        #endregion

		public void Clear() {
            myset.Clear();
            sametype = true;
		}

		public bool Add(T obj) {
			if(!Contains(obj) && obj != null) {
				myset.Add(obj);
                // The list must stay sorted after each insert because Contains may binary search
                // it.
                HomogenityTest();
                return true;
			}
            return false;
		}

        public void AddRange(T[] values) {
            DoAdd(values);
        }

        public int Count { get { return myset.Count; } }

		public bool Contains(T obj) {
			if (myset.Count == 0)
				return false;
			
            // Binary search runs only when the flag is set, the first item has obj's runtime type,
            // and obj is IComparable. A null comparer means the default one, matching the order
            // Sort gave. Otherwise a linear scan is used.
            if(Homogenous)
            if (myset[0].GetType() == obj.GetType())
            if(obj is IComparable)
                return myset.BinarySearch(0,  myset.Count,  obj, null) >= 0;
			
			return myset.Contains(obj);
		}

        public bool Homogenous { get { return sametype; } }

        public bool Remove(T obj) {

            // A missing item returns false without touching the list.
            if(!Contains(obj))
                return false;
            
            myset.Remove(obj);

            HomogenityTest();

            return true;
        }

        /// <summary>
        /// Items are removed without a membership check, and nothing reports which ones were
        /// present.
        /// </summary>
        public void Remove(params T[] values) {

            foreach(T it in values)
                myset.Remove(it); 

            HomogenityTest();
        }

        public T First() { return myset.First(); }
        public T FirstOrDefault() { return myset.FirstOrDefault(); }

        public override bool Equals(Object obj) {
            if (!(obj is BSet<T>)) { return false; }

            return Equals((BSet<T>)obj);
        }
        public bool Equals(BSet<T> obj) {

            if (obj == null) return false;

            // Equal counts plus a subset check mean both sets hold the same items, since neither
            // holds duplicates. For example, {1,2} and {2,1} both have count 2, and each item of
            // the first is in the second.
            if (Homogenous != obj.Homogenous) return false;
            if (Count != obj.Count) return false;

            return this <= obj;
        }
 
        
        
        


        public T this[int i] { get { return myset[i]; } }

        public void CopyTo(List<T> list) { list.Clear(); list.AddRange(myset); }

        public static bool operator <=(BSet<T> lhs, BSet<T> rhs) {


            // A larger set cannot be a subset. The loop stops at the first item of lhs that rhs
            // lacks.
            if (lhs.Count > rhs.Count) return false;

            bool tmp = true;
            for (int i = 0; tmp && i < lhs.Count; i++)
                if (!rhs.Contains(lhs[i]))
                    tmp = false;


            return tmp;
        }
        public static bool operator >=(BSet<T> lhs, BSet<T> rhs) { return rhs <= lhs; }
        public static bool operator <(BSet<T> lhs, BSet<T> rhs) {

            if (lhs.Count >= rhs.Count) return false;
            if (lhs == rhs) return false;

            return lhs <= rhs;
        }
        public static bool operator >(BSet<T> lhs, BSet<T> rhs) { return rhs < lhs; }
        /// <summary>
        /// Object.Equals is true for two nulls, false when only one is null, and otherwise calls
        /// the Equals override.
        /// </summary>
        public static bool operator ==(BSet<T> lhs, BSet<T> rhs) { return Object.Equals(lhs, rhs); }
        public static bool operator !=(BSet<T> lhs, BSet<T> rhs) { return !Object.Equals(lhs, rhs); }


        public BSet<T> MapToSet(BSet<T> s, Map m) {
           // The plain constructor skips Clear, so the result's Homogenous is false and its
           // Contains uses the linear scan.
           BSet<T> m_set = new BSet<T>();
            

            T[] values = new T[s.Count];

            for (int i = 0; i < s.Count; i++) {
                T O = s[i];

                // AddRange drops nulls and duplicates among the mapped values, so the result can
                // be smaller than s.
                values[i] = (T)m.Invoke(O);
            }

            m_set.AddRange(values);


            return m_set;
        }
        public delegate Object Map(Object o);

        /// <summary>
        /// A sum does not depend on item order, so Equal sets hash alike; the int sum wraps on
        /// overflow.
        /// </summary>
        public override int GetHashCode() { int res = 0; foreach (T item in myset) { res += item.GetHashCode(); } return res; }




        public T GrabOneItem() {

            T item;

            // After a sort, the first item is the smallest; an empty set gives default(T).
            if (myset.Count > 0) {
                item = myset[0];
            }
            else { item = default(T); }



            return item;
        }

        bool sametype;
		private BList<T> myset;

		private bool HomogenityTest() {

			if (myset.Count > 0)
				if (myset[0] is IComparable) 
					myset.Sort();

            return true;
		}

		private void DoAdd(IList<T> Values) {
			for(int i = 0; i < Values.Count; i++){
				T it = Values[i];
				// Sorting after each insert keeps the list ordered for the next item's Contains
				// check.
				if(!Contains(it) && it != null) {
					myset.Add(it);
					HomogenityTest();
				}
			}
			
			HomogenityTest();
		}


    }		
}
