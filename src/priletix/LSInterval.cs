using System;
using System.Collections;
using System.Collections.Generic;

namespace priletix
{
	/// <summary>
	/// Integer interval.<br/>
	/// An interval is enumerable with foreach statement.
	/// </summary>
	public struct LSInterval : IEnumerable<long>, IEquatable<LSInterval>
	{
		/// <summary>
		/// Pairs with start &gt; end are all treated as the same void interval, whatever bounds
		/// they store.
		/// </summary>
		private long start, end;

		public LSInterval(long start, long end)
		{
			this.start = start;
			this.end = end;
		}
		
		/// <summary>
		/// The void interval.<br/>
		/// Equals (1,0).
		/// </summary>
		public static LSInterval Void = new LSInterval(1, 0);

		/// <summary>
		/// Tells if the interval is void.
		/// </summary>
		public bool IsVoid()
		{
			return start > end;
		}

		/// <summary>
		/// Tells if the interval is degenerate (only one value in the interval).
		/// </summary>
		public bool IsDegenerate()
		{
			return Count() == 1;
		}

		/// <summary>
		/// Gets the start of the interval (inclusive).
		/// </summary>
		public long Start()
		{
			// A void interval's stored bounds carry no meaning, so reading them throws instead of
			// returning them.
			if (this.IsVoid()) {
				throw new LSException(0, "LSInterval", -1, "Start", "This interval is void and has no valid bounds.");
			}

			return start;
		}

		/// <summary>
		/// Gets the end of the interval (exclusive).
		/// </summary>
		public long End()
		{
			if (this.IsVoid()) {
				throw new LSException(0, "LSInterval", -1, "End", "This interval is void and has no valid bounds.");
			}
			
			return end;
		}

		/// <summary>
		/// Gets the number of values in the interval.
		/// </summary>
		public long Count()
		{
			if (IsVoid()) {
				return 0;
			}
			// End is exclusive: (2, 5) holds 2, 3 and 4, so the count is 3.
			return end - start;
		}

		/// <summary>
		/// Tells if the value val is in the interval.
		/// </summary>
		public bool Contains(long val)
		{
			if (IsVoid()) {
				return false;
			}
			
			// Upper bound excluded: (2, 5) contains 2 but not 5.
			return start <= val && val < end;
		}

		/// <summary>
		/// Gets an enumerator on the interval.
		/// </summary>
		public IEnumerator<long> GetEnumerator()
		{
			// For a void interval the loop body never runs, so nothing is yielded.
			for (var val = start; val < end; ++val) {
				yield return val;
			}
		}

		/// <summary>
		/// Gets an enumerator on the interval.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets a string representation of the interval.
		/// </summary>
		public override string ToString()
		{
			return EntryPoint.RetrieveString(EntryPoint.LsIntervalToString, this);
		}
		
		public override int GetHashCode()
		{
			// Every void interval hashes to 0, matching Equals, which treats any two void
			// intervals as equal.
			if (IsVoid()) {
				return 0;
			}
			unchecked {
				var hashCode = 0;
				hashCode = (hashCode * 397) ^ start.GetHashCode();
				hashCode = (hashCode * 397) ^ end.GetHashCode();
				return hashCode;
			}
		}
		
		public bool Equals(LSInterval other)
		{
			if (other == null) {
				return false;
			}
			if (ReferenceEquals(this, other)) {
				return true;
			}
			// Void intervals with different stored bounds, such as (1, 0) and (5, 3), compare
			// equal.
			if (this.IsVoid() && other.IsVoid()) {
				return true;
			}
			return start == other.start && end == other.end;
		}

		public override bool Equals(object obj)
		{
			// Only a boxed LSInterval can match. Any other type gives false.
			if (obj == null || obj.GetType() != GetType()) {
				return false;
			}

			var interval = (LSInterval) obj;
			return Equals(interval);
		}

		public static bool operator == (LSInterval interval1, LSInterval interval2)
		{
			if (interval1 == null) {
				return false;
			}
			return interval1.Equals(interval2);
		}

		public static bool operator != (LSInterval interval1, LSInterval interval2)
		{
			return !(interval1 == interval2);
		}
	}
}
