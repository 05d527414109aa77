/*
 * Gives a black-box function read access to its argument values in a native buffer, through the
 * internal Buffer pointer and the owning PrileTix in Ls. Each accessor runs Ls.CheckEnv before the
 * EntryPoint call. Positions reach the buffer unshifted, unlike LSBlackBoxEvaluationPoint, which
 * keeps slot 0 for the return value.
 */
using System;

namespace priletix
{
    public class LSBlackBoxArgumentValues
    {
        internal PrileTix Ls;
        internal IntPtr Buffer;

        /// <summary>
        /// The constructor sets neither field, so Ls and Buffer must be assigned before any method
        /// is called, because every method but the equality members dereferences Ls.
        /// </summary>
        public LSBlackBoxArgumentValues()
        {
        }

        public PrileTix GetPrileTix()
        {
            Ls.CheckEnv();
            return Ls;
        }

        public bool IsBool(int pos)
        {
            Ls.CheckEnv();
            return (EntryPoint.BufferType(Buffer, pos) == 0x01); // LSType::LS_BOOL
        }

        public bool IsInt(int pos)
        {
            Ls.CheckEnv();
            // Type code 0x01 also counts as an integer here, so a boolean argument returns true
            // from both IsBool and IsInt.
            return (EntryPoint.BufferType(Buffer, pos) == 0x02 || EntryPoint.BufferType(Buffer, pos) == 0x01); // LSType::LS_INT or LSType::LS_BOOL
        }

        public bool IsDouble(int pos)
        {
            Ls.CheckEnv();
            return (EntryPoint.BufferType(Buffer, pos) == 0x04); // LSType::LS_DOUBLE
        }

        public long GetIntValue(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.BufferGetInt(Buffer, pos);
        }
        
        public double GetDoubleValue(int pos)
        {
            Ls.CheckEnv();
            return EntryPoint.BufferGetDouble(Buffer, pos);
        }

        public int Count()
        {
            Ls.CheckEnv();
            return EntryPoint.BufferCount(Buffer);
        }

        public void CopyTo(long[] values)
        {
            Ls.CheckEnv();
            // values.Length is passed as the count, so the array's size sets how many values are
            // copied; a null array throws NullReferenceException at values.Length, after CheckEnv
            // has run.
            EntryPoint.BufferCopyInt(Buffer, values, values.Length);
        }

        public void CopyTo(double[] values)
        {
            Ls.CheckEnv();
            EntryPoint.BufferCopyDouble(Buffer, values, values.Length);
        }

        protected bool Equals(LSBlackBoxArgumentValues other)
        {
            // Identity rests on the buffer pointer alone and Ls is not compared, so GetHashCode
            // hashes that same pointer.
            return Equals(Buffer, other.Buffer);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((LSBlackBoxArgumentValues) obj);
        }

        public override int GetHashCode()
        {
            return Buffer.GetHashCode();
        }
    }
}
