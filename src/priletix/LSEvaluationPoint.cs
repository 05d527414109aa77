/*
 * Reads and writes the values of one call held in a native buffer: slot 0 carries the return value
 * and argument pos lives in slot pos + 1. Each method first asks the owning PrileTix to confirm
 * that its environment has not been disposed. The writing methods also call
 * LsCheckModelingOrStopped on the solver before touching the buffer, while the readers and type
 * tests skip that check. Array return values live in a nested buffer fetched from slot 0.
 */
namespace priletix
{
    public class LSEvaluationPoint
    {
        readonly PrileTix ls;
        /// <summary>
        /// Native buffer address; nothing in this class frees it.
        /// </summary>
        readonly nint bufferPtr;

        internal LSEvaluationPoint(PrileTix ls, nint bufferPtr)
        {
            this.ls = ls;
            this.bufferPtr = bufferPtr;
        }

        /// <summary>
        /// Appends to the end of the buffer instead of writing a fixed slot, so the slot the value
        /// lands in depends on how many entries are already there.
        /// </summary>
        public void AddArgument(long value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            EntryPoint.LsBufferAddInt(bufferPtr, value);
        }

        public void AddArgument(double value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            EntryPoint.LsBufferAddDouble(bufferPtr, value);
        }

        /// <summary>
        /// Overwrites slot pos + 1 and leaves slot 0 for the return value: pos 0 writes slot 1 and
        /// pos 2 writes slot 3. A negative pos throws before any native call.
        /// </summary>
        public void SetArgument(int pos, long value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            CheckPositiveArgumentPos(pos);
            EntryPoint.LsBufferSetInt(bufferPtr, pos + 1, value);
        }

        public void SetArgument(int pos, double value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            CheckPositiveArgumentPos(pos);
            EntryPoint.LsBufferSetDouble(bufferPtr, pos + 1, value);
        }

        /// <summary>
        /// Slot 0 is the return value, so this writes it directly with no position check.
        /// </summary>
        public void SetReturnValue(long value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            EntryPoint.LsBufferSetInt(bufferPtr, 0, value);
        }

        public void SetReturnValue(double value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            EntryPoint.LsBufferSetDouble(bufferPtr, 0, value);
        }

        public void SetReturnValue(long[] value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            // The return slot holds a nested buffer, which is cleared first so earlier contents do
            // not remain; an empty array leaves it empty. A null array throws from the foreach
            // after the clear has already run.
            var arg = EntryPoint.LsBufferGetBuffer(bufferPtr, 0);
            EntryPoint.LsBufferClear(arg);
            foreach (long item in value)
            {
                EntryPoint.LsBufferAddInt(arg, item);
            }
        }

        public void SetReturnValue(double[] value)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            var arg = EntryPoint.LsBufferGetBuffer(bufferPtr, 0);
            EntryPoint.LsBufferClear(arg);
            foreach (double item in value)
            {
                EntryPoint.LsBufferAddDouble(arg, item);
            }
        }

        public bool IsIntReturnValue()
        {
            ls.CheckEnv();
            const int INT = 2;
            return EntryPoint.LsBufferType(bufferPtr, 0) == INT;
        }

        public bool IsDoubleReturnValue()
        {
            ls.CheckEnv();
            const int DOUBLE = 4;
            return EntryPoint.LsBufferType(bufferPtr, 0) == DOUBLE;
        }

        public bool IsArrayReturnValue()
        {
            ls.CheckEnv();
            const int BUFFER = 8;
            return EntryPoint.LsBufferType(bufferPtr, 0) == BUFFER;
        }

        /// <summary>
        /// Accepts either LONG_INT or INT as an integer argument, whereas IsIntReturnValue accepts
        /// only INT.
        /// </summary>
        public bool IsIntArgument(int pos)
        {
            ls.CheckEnv();
            CheckPositiveArgumentPos(pos);
            const int INT = 2;
            const int LONG_INT = 1;
            var type = EntryPoint.LsBufferType(bufferPtr, pos + 1);
            return type == LONG_INT || type == INT;
        }

        public bool IsDoubleArgument(int pos)
        {
            ls.CheckEnv();
            CheckPositiveArgumentPos(pos);
            const int DOUBLE = 4;
            return EntryPoint.LsBufferType(bufferPtr, pos + 1) == DOUBLE;
        }

        /// <summary>
        /// Reads slot 0 without testing its type and without the modeling-or-stopped check that the
        /// writers perform.
        /// </summary>
        public long GetIntReturnValue()
        {
            ls.CheckEnv();
            return EntryPoint.LsBufferGetInt(bufferPtr, 0);
        }

        public double GetDoubleReturnValue()
        {
            ls.CheckEnv();
            return EntryPoint.LsBufferGetDouble(bufferPtr, 0);
        }

        public LSArray GetArrayReturnValue()
        {
            ls.CheckEnv();
            // The local name shadows the field, so this.bufferPtr is needed to read slot 0 of this
            // point's buffer; the nested buffer is wrapped in an LSArray tied to the same
            // environment.
            var bufferPtr = EntryPoint.LsBufferGetBuffer(this.bufferPtr, 0);
            return new LSArray(ls, bufferPtr);
        }

        public long GetIntArgument(int pos)
        {
            ls.CheckEnv();
            CheckPositiveArgumentPos(pos);
            return EntryPoint.LsBufferGetInt(bufferPtr, pos + 1);
        }

        public double GetDoubleArgument(int pos)
        {
            ls.CheckEnv();
            CheckPositiveArgumentPos(pos);
            return EntryPoint.LsBufferGetDouble(bufferPtr, pos + 1);
        }

        /// <summary>
        /// Multiplies the environment's hash by 397 and XORs in the buffer address, in line with
        /// Equals, which needs both to match.
        /// </summary>
        public override int GetHashCode()
        {
            return (ls.GetHashCode() * 397) ^ bufferPtr.GetHashCode();
        }

        protected bool Equals(LSEvaluationPoint other)
        {
            return Equals(ls, other.ls) && bufferPtr.Equals(other.bufferPtr);
        }

        public override bool Equals(System.Object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact runtime type, so an instance of a derived type never equals a
            // base instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((LSEvaluationPoint)obj);
        }

        /// <summary>
        /// Rejects only negative values; 0 passes and maps to slot 1.
        /// </summary>
        private void CheckPositiveArgumentPos(int pos)
        {
            if (pos < 0)
                throw new LSException(0, "LSEvaluationPoint.cs", -1, "CheckPositiveArgumentPos",
                    "Index out of bounds. Argument index must be positive but " + pos.ToString() +
                    " provided.");
        }
    }
}
