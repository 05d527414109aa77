using System;
using System.Collections;
using System.Collections.Generic;

namespace priletix
{
	/// <summary>
	/// Represent a collection: a set of integer values accessed by iteration using methods count() and get(pos).
	/// </summary>
	public class LSCollection : IEnumerable<long>
	{
		/// <summary>
		/// Wraps a native integer buffer. When built with an expression id it also keeps a solution
		/// pointer so that Add and Clear can edit that expression. An exprId of -1 marks it
		/// read-only.
		/// </summary>
		private readonly PrileTix ls;
		private readonly IntPtr bufferPtr;
		private readonly IntPtr solutionPtr;
		private readonly int exprId;

		private void CheckReadWriteCollection()
		{
			// -1 is the read-only marker. The four-argument constructor also yields a read-only
			// collection if it is given -1.
			if (this.exprId == -1)
				throw new LSException(
					0,
					"LSCollection.cs",
					-1,
					"CheckReadWriteCollection",
					"This collection is read-only and cannot be modified"
				);
		}

		/// <summary>
		/// For library internal use only.
		/// </summary>
		/// <param name="ls">Parent solver</param>
		/// <param name="bufferPtr">Pointer to buffer</param>
		internal LSCollection(PrileTix ls, IntPtr bufferPtr)
		{
			this.ls = ls;
			this.bufferPtr = bufferPtr;
			// solutionPtr stays IntPtr.Zero here, and the -1 guard keeps Add and Clear from
			// passing it on.
			this.exprId = -1;
		}

		/// <summary>
		/// For library internal use only.
		/// </summary>
		/// <param name="ls">Parent solver</param>
		/// <param name="bufferPtr">Pointer to buffer</param>
		/// <param name="solutionPtr">Pointer to solution</param>
		/// <param name="exprId">Expression id</param>
		internal LSCollection(PrileTix ls, IntPtr bufferPtr, IntPtr solutionPtr, int exprId)
		{
			this.ls = ls;
			this.bufferPtr = bufferPtr;
			this.solutionPtr = solutionPtr;
			this.exprId = exprId;
		}

		/// <summary>
		/// Adds a value to a collection in a solution.
		/// </summary>
		/// <param name="val">A value to push in the collection.</param>
		public void Add(long val)
		{
			this.ls.CheckEnv();
			// The environment check runs first, so a closed solver reports that error rather than
			// the read-only one.
			CheckReadWriteCollection();
			EntryPoint.LsSolutionCollectionAdd(this.solutionPtr, this.exprId, val);
		}

		/// <summary>
		/// Clear a collection in a solution.
		/// </summary>
		public void Clear()
		{
			ls.CheckEnv();
			CheckReadWriteCollection();
			EntryPoint.LsSolutionCollectionClear(this.solutionPtr, this.exprId);
		}

		/// <returns>the size of the collection.</returns>
		public int Count() {
			this.ls.CheckEnv();
			return (int)EntryPoint.LsBufferCount(this.bufferPtr);
		}

		/// <returns>the value encoded at position position. Value is undefined is position is greater or equal to collection count.</returns>
		public long Get(int position) {
			this.ls.CheckEnv();
			return EntryPoint.LsBufferGetInt(this.bufferPtr, position);
		}

		/// <returns>true if the collection contains the given value.</returns>
		public bool Contains(long val) {
			return EntryPoint.LsBufferContainsInt(this.bufferPtr, val);
		}

		/// <returns>the value encoded at position position. Value is undefined is position is greater or equal to collection count.</returns>
		public long this[int position] {
			get {
				// The indexer has no setter; values change only through Add and Clear.
				return Get(position);
			}
		}

		public IEnumerator<long> GetEnumerator() {
			// The iterator body runs lazily, so CheckEnv first fires on the first MoveNext.
			// Count() is re-read on every step, so the loop ends at whatever the count is at that
			// moment.
			for(var i=0; i<Count(); i++)
				yield return Get(i);
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		/// <summary>
		/// Copy all integer values of the buffer to the given matrix of size k.
		/// /!\ If the buffer contains more than k values, an ArrayIndexOutOfBounds exception will be raised /!\
		/// </summary>
		/// <param name="values"> Table with a length >= nbInts </param>
		public void CopyTo(long[] values)
		{
			ls.CheckEnv();
			EntryPoint.LsBufferCopyInt(bufferPtr, values, values.Length);
		}

		/// <returns>a string representation of the collection.</returns>
		public override string ToString()
		{
			ls.CheckEnv();
			return EntryPoint.RetrieveString<IntPtr>(EntryPoint.LsBufferToString, bufferPtr);
		}

		public override int GetHashCode()
		{
			var hashCode = (ls != null ? ls.GetHashCode() : 0);
			hashCode = (hashCode*397) ^ bufferPtr.GetHashCode();
			hashCode = (hashCode*397) ^ solutionPtr.GetHashCode();
			hashCode = (hashCode*397) ^ exprId;
			return hashCode;
		}

		protected bool Equals(LSCollection other)
		{
			// Equal only when solver, buffer, solution and expression id all match, so a read-only
			// wrapper and an editable one over the same buffer are not equal.
			return Equals(ls, other.ls) && bufferPtr.Equals(other.bufferPtr) && solutionPtr.Equals(other.solutionPtr) && exprId == other.exprId;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != this.GetType())
				return false;
			return Equals((LSCollection)obj);
		}
	}
}
