/*
 * Wraps a native argument buffer so callers can test the type at each position, read scalar,
 * interval, collection or array values, and copy the contents into managed arrays. Each public
 * method other than the equality members first calls CheckEnv on Ls, then passes Buffer and the
 * position to an EntryPoint routine, so Ls and Buffer must both be set before use.
 */
using System;


namespace priletix
{
    public class LSExternalArgumentValues
    {
        /// <summary>
        /// Type codes returned by LsBufferType. Each test compares for equality, so at most one of
        /// the Is methods other than IsInt is true for a given position.
        /// </summary>
        private const int LS_EXPR_CONST_BOOL = 1;
        private const int LS_EXPR_CONST_LONG = 2;
        private const int LS_EXPR_CONST_DOUBLE = 4;
        private const int LS_EXPR_CONST_ARRAY = 8;
        private const int LS_EXPR_CONST_COLLECTION = 16;
        private const int LS_EXPR_CONST_INTERVAL = 64;

        internal PrileTix Ls;
        internal IntPtr Buffer;

        public PrileTix GetPrileTix()
        {
            Ls.CheckEnv();
            return Ls;
        }

        public bool IsBool(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferType(Buffer, pos) == LS_EXPR_CONST_BOOL;
        }

        /// <summary>
        /// Also accepts a bool position, so IsInt is true wherever IsBool is true; the type is
        /// fetched again for each comparison.
        /// </summary>
        public bool IsInt(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferType(Buffer, pos) == LS_EXPR_CONST_LONG ||
                EntryPoint.LsBufferType(Buffer, pos) == LS_EXPR_CONST_BOOL;
        }

        public bool IsDouble(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferType(Buffer, pos) == LS_EXPR_CONST_DOUBLE;
        }

        public bool IsInterval(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferType(Buffer, pos) == LS_EXPR_CONST_INTERVAL;
        }

        public bool IsCollection(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferType(Buffer, pos) == LS_EXPR_CONST_COLLECTION;
        }

        public bool IsArray(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferType(Buffer, pos) == LS_EXPR_CONST_ARRAY;
        }

        /// <summary>
        /// Reads directly without first calling LsCheckBufferType, unlike the collection and array
        /// getters below.
        /// </summary>
        public long GetIntValue(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferGetInt(Buffer, pos);
        }

        public double GetDoubleValue(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferGetDouble(Buffer, pos);
        }

        public LSInterval GetIntervalValue(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferGetInterval(Buffer, pos);
        }

        /// <summary>
        /// The type is checked before the nested buffer is fetched, and each call builds a new
        /// LSCollection around that buffer using the same Ls.
        /// </summary>
        public LSCollection GetCollectionValue(int pos)
        {
            Ls.CheckEnv();
            EntryPoint.LsCheckBufferType(Buffer, pos, LS_EXPR_CONST_COLLECTION);
            return new LSCollection(Ls, EntryPoint.LsBufferGetBuffer(Buffer, pos));
        }

        public LSArray GetArrayValue(int pos)
        {
            Ls.CheckEnv();
            EntryPoint.LsCheckBufferType(Buffer, pos, LS_EXPR_CONST_ARRAY);
            return new LSArray(Ls, EntryPoint.LsBufferGetBuffer(Buffer, pos));
        }

        public int Count()
        {
            Ls.CheckEnv();
            return EntryPoint.LsBufferCount(Buffer);
        }

        /// <summary>
        /// The array's own length is passed as the count, so the array's size sets how many values
        /// are copied; a null array throws NullReferenceException after CheckEnv has run.
        /// </summary>
        public void CopyTo(long[] values)
        {
            Ls.CheckEnv();
            EntryPoint.LsBufferCopyInt(Buffer, values, values.Length);
        }

        public void CopyTo(double[] values)
        {
            Ls.CheckEnv();
            EntryPoint.LsBufferCopyDouble(Buffer, values, values.Length);
        }

        /// <summary>
        /// Two instances are equal when they wrap the same Buffer pointer value, whatever their Ls;
        /// GetHashCode hashes only Buffer to stay consistent with this.
        /// </summary>
        protected bool Equals(LSExternalArgumentValues other)
        {
            return Equals(Buffer, other.Buffer);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so a subclass instance is never equal to a
            // base-class instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((LSExternalArgumentValues)obj);
        }

        public override int GetHashCode()
        {
            return Buffer.GetHashCode();
        }
    }
}
