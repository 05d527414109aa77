using System;

namespace priletix
{
	/// <summary>
	/// Represent an array: a collection of variables or values that can be accessed by expression x[i].
	/// </summary>
	public class LSArray
	{
		/// <summary>
		/// Holds only the native buffer pointer and the parent solver. Every member first calls
		/// CheckEnv on the solver before it touches the pointer.
		/// </summary>
		private readonly PrileTix ls;
		private readonly IntPtr bufferPtr;

		/// <summary>
		/// For library internal use only.
		/// </summary>
		/// <param name="ls">Parent solver</param>
		/// <param name="bufferPtr">Pointer to buffer</param>
		internal LSArray(PrileTix ls, IntPtr bufferPtr)
		{
			this.ls = ls;
			this.bufferPtr = bufferPtr;
		}

		/// <returns>The number of elements in this array.</returns>
		public int Count()
		{
			ls.CheckEnv();
			// The native count is narrowed to int.
			return (int)EntryPoint.LsBufferCount(bufferPtr);
		}

		/// <returns>true if the element at position pos has type boolean.</returns>
		public bool IsBool(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferType(bufferPtr, pos) == 1;
		}

		/// <returns>true if the element at position pos has type integer or boolean.</returns>
		public bool IsInt(int pos)
		{
			ls.CheckEnv();
			// Booleans count as integers here, so IsInt is true wherever IsBool is true. Test
			// IsBool first when the two must be told apart.
			return EntryPoint.LsBufferType(bufferPtr, pos) == 2 ||
			       EntryPoint.LsBufferType(bufferPtr, pos) == 1;
		}

		/// <returns>true if the element at position pos has type double.</returns>
		public bool IsDouble(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferType(bufferPtr, pos) == 4;
		}

		/// <returns>true if the element at position pos has type interval.</returns>
		public bool IsInterval(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferType(bufferPtr, pos) == 64;
		}

		/// <returns>true if the element at position pos has type array.</returns>
		public bool IsArray(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferType(bufferPtr, pos) == 8;
		}

		/// <returns>true if the element at position pos has type collection.</returns>
		public bool IsCollection(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferType(bufferPtr, pos) == 16;
		}

		/// <returns>true if variable in position pos has not been initialized with a value.</returns>
		public bool IsUndefined(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferIsUndefined(bufferPtr, pos);
		}

		/// <returns>the integer value of the element at position pos.</returns>
		public long GetIntValue(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferGetInt(bufferPtr, pos);
		}

		/// <returns>the double value of the element at position pos.</returns>
		public double GetDoubleValue(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferGetDouble(bufferPtr, pos);
		}

		/// <returns>the interval value of the element at position pos.</returns>
		public LSInterval GetIntervalValue(int pos)
		{
			ls.CheckEnv();
			return EntryPoint.LsBufferGetInterval(bufferPtr, pos);
		}

		/// <returns>the array value of the element at position pos.</returns>
		public LSArray GetArrayValue(int pos)
		{
			ls.CheckEnv();
			// Each call builds a new wrapper around the returned pointer. Equals compares only
			// solver and pointer, so wrappers over the same pointer are equal even though they are
			// distinct objects.
			return new LSArray(ls, EntryPoint.LsBufferGetBuffer(bufferPtr, pos));
		}

		/// <returns>the collection value of the element at position pos.</returns>
		public LSCollection GetCollectionValue(int pos)
		{
			ls.CheckEnv();
			// This uses the two-argument constructor, so the resulting collection is read-only and
			// Add or Clear on it throws.
			return new LSCollection(ls, EntryPoint.LsBufferGetBuffer(bufferPtr, pos));
		}

		/// <returns>a string representation of the array.</returns>
		public override string ToString()
		{
			ls.CheckEnv();
			return EntryPoint.RetrieveString<IntPtr>(EntryPoint.LsBufferToString, bufferPtr);
		}

		/// <summary>
		/// Copy all integer values of the buffer to the given matrix of size k.
		/// /!\ If the buffer contains more than k values, an ArrayIndexOutOfBounds exception will be raised /!\
		/// </summary>
		/// <param name="values"> Table with a length >= nbInts </param>
		public void CopyTo(long[] values)
		{
			ls.CheckEnv();
			// The array length is passed as the capacity, so the caller must size the array. A
			// null array throws NullReferenceException here, before the native call.
			EntryPoint.LsBufferCopyInt(bufferPtr, values, values.Length);
		}

		/// <summary>
		/// Copy all double values of the buffer to the given matrix of size k.
		/// /!\ If the buffer contains more than k values, an ArrayIndexOutOfBounds exception will be raised /!\
		/// </summary>
		/// <param name="values"> Table with a length >= nbDoubles </param>
		public void CopyTo(double[] values)
		{
			ls.CheckEnv();
			EntryPoint.LsBufferCopyDouble(bufferPtr, values, values.Length);
		}

		protected bool Equals(LSArray other)
		{
			// Identity is the solver plus the pointer, not the element contents.
			return Equals(ls, other.ls) && bufferPtr.Equals(other.bufferPtr);
		}

		public override int GetHashCode()
		{
			// Combines the two hashes so that the same fields give the same value as Equals
			// requires. A null solver hashes as 0.
			return ((ls != null ? ls.GetHashCode() : 0) * 397) ^ bufferPtr.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			// This is an exact type match, so a subclass instance never equals a base instance,
			// which keeps Equals symmetric.
			if (obj.GetType() != this.GetType())
				return false;
			return Equals((LSArray)obj);
		}
	}
}
