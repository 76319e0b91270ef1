/*
 * Supplies a clock in DateTime ticks that can be sped up or shifted, a chained hash set that
 * matches items by reference, and a packet callback delegate. Timing.Init must run before NowTicks
 * is read, because the stopwatch stays null until then. The set finds a bucket by masking each
 * item's hash code with the power-of-two table length and chains colliding items in linked lists.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Steam.Net;
using Microsoft.Xna.Framework.Steam.GamerServices;

namespace Highscores2
{
	/// <summary>
	/// A simple time stamper we can apply to playback events
	/// </summary>
	public class Timing {

		static Stopwatch timer;

		static long baseTicks;

		static double tickScale;

		/// <summary>
		/// Initialize the tick counting system. This should be done before you 
		/// start any games
		/// </summary>
		public static void Init() {
			baseTicks = DateTime.Now.Ticks;
			timer = Stopwatch.StartNew();
			// Converts stopwatch ticks into TimeSpan ticks; a frequency of 10,000,000 gives a
			// scale of exactly 1.0.
			tickScale = (double)TimeSpan.TicksPerSecond / Stopwatch.Frequency;
		}

		/// <summary>
		/// Number of "ticks" into this game we are.
		/// </summary>
		/// <value>The now ticks.</value>
		public static long NowTicks { 
			get {
				// The scale applies to all time elapsed since Init, so AdjustRate also rescales
				// time already counted, and the clock jumps when it is called.
				return baseTicks + (long)(timer.ElapsedTicks * tickScale);
			}
		}

		/// <summary>
		/// Accelerates or declerates the clock
		/// </summary>
		/// <param name="mul"></param>
		public static void AdjustRate(double mul) {
			tickScale *= mul;
		}

		/// <summary>
		/// Advances or retard the clock
		/// </summary>
		/// <param name="ticks"></param>
		public static void JumpTime(long ticks) {
			baseTicks += ticks;
		}

	} // class Timing


	public class HashSet<T> : IEnumerable<T> where T : class
	{
		class Link {
			internal int hash;
			internal T t;
			internal Link next;
		}

		Link[] hashArray;

		struct ValueEnumerator : IEnumerator<T> {
			Link[] ar;
			int n;
			Link l;

			internal ValueEnumerator(Link[] a) {
				ar = a;
				n = 0;
				l = null;
			}

			public T Current {
				get {
					// Only valid after MoveNext has returned true; before that the link is null.
					return l.t;
				}
			}

			public void Dispose()
			{
			}
			
			object System.Collections.IEnumerator.Current {
				get {
					return l.t;
				}
			}
			
			public bool MoveNext()
			{
				if (l != null) {
					l = l.next;
				}
				// Scans forward to the next non-empty bucket, leaving n just past the bucket being
				// walked.
				while (l == null && n < ar.Length) {
					l = ar[n];
					n++;
				}
				return l != null;
			}
			
			public void Reset()
			{
				l = null; n = 0;
			}
		}

		public HashSet() : this(256) {
		}

		public HashSet(int cap)
		{
			// Only powers of two clear to zero here: 256 & 255 is 0, but 96 & 95 is 64.
			if (cap <=0 || (cap&(cap-1)) != 0) {
				throw new ArgumentException("Capacity must be a power of two");
			}
			hashArray = new Link[cap];
		}

		public void Clear() {
			// Resets to 256 buckets whatever capacity was passed to the constructor.
			hashArray = new Link[256];
		}

		public bool Member(T t) {
			int hc = t.GetHashCode();
			// The mask keeps negative hash codes in range too: -1 & 255 is 255.
			int ix = hc & (hashArray.Length-1);

			Link l = hashArray[ix];
			while (l != null) {
				if (l.hash==hc && l.t == t) {
					return true;
				}
				l = l.next;
			}
			return false;
		}

		public bool Add(T t) {
			int hc = t.GetHashCode();
			int ix = hc & (hashArray.Length-1);

				   return MaybeInsert(ref hashArray[ix], hc, t);
		}

		/// <summary>
		/// Walks the chain by reference so the new link lands in the empty slot or tail. The same
		/// reference already present returns false, and the table never grows.
		/// </summary>
		static bool MaybeInsert(ref Link l, int hc, T t) {
			if (l == null) {
				l = new Link();
				l.hash = hc;
				l.t = t;
				return true;
			}
			if (l.hash == hc && l.t == t) {
				return false;
			}
			return MaybeInsert(ref l.next, hc, t);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new ValueEnumerator(hashArray);
		}
		
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return new ValueEnumerator(hashArray);
		}
	}

	public delegate void PacketFunc(LocalNetworkGamer player,
	                                Microsoft.Xna.Framework.Steam.Net.PacketReader reader, NetworkGamer sender, byte type);
}
