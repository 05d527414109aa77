/*
 * Wraps one native evaluation-point buffer of a black-box function, holding its return value and
 * its argument values. Slot 0 of the buffer holds the return value and argument pos lives in slot
 * pos + 1, so every argument method shifts the index while the return-value methods use 0. Each
 * method runs CheckEnv and then CheckStopped on the owning solver before touching the buffer.
 */
using System;

namespace priletix
{
    public class LSBlackBoxEvaluationPoint
    {
        private readonly PrileTix _ls;
        private readonly IntPtr _bufferPtr;

        /// <summary>
        /// Instances come from LSBlackBoxContext, which passes a buffer pointer it obtained for one
        /// function id.
        /// </summary>
        internal LSBlackBoxEvaluationPoint(PrileTix ls, IntPtr bufferPtr)
        {
            _ls = ls;
            _bufferPtr = bufferPtr;
        }

        /// <summary>
        /// Takes no position, so where the value lands is decided by BufferAddInt, unlike
        /// SetArgument, which names a slot.
        /// </summary>
        public void AddArgument(long value)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            EntryPoint.BufferAddInt(_bufferPtr, value);
        }

        public void AddArgument(double value)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            EntryPoint.BufferAddDouble(_bufferPtr, value);
        }

        public void SetArgument(int pos, long value)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            // Example: SetArgument(0, 7L) writes slot 1, because slot 0 holds the return value.
            EntryPoint.BufferSetInt(_bufferPtr, pos + 1, value);
        }

        public void SetArgument(int pos, double value)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            EntryPoint.BufferSetDouble(_bufferPtr, pos + 1, value);
        }

        public void SetReturnValue(long value)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            // Writes slot 0, the slot that GetIntReturnValue and IsIntReturnValue read.
            EntryPoint.BufferSetInt(_bufferPtr, 0, value);
        }

        public void SetReturnValue(double value)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            EntryPoint.BufferSetDouble(_bufferPtr, 0, value);
        }

        public bool IsIntReturnValue()
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            // Only code 0x02 counts here; unlike LSBlackBoxArgumentValues.IsInt, a 0x01 code gives
            // false.
            return (EntryPoint.BufferType(_bufferPtr, 0) == 0x02); // LSType::LS_INT
        }

        public bool IsDoubleReturnValue()
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            return (EntryPoint.BufferType(_bufferPtr, 0) == 0x04); // LSType::LS_DOUBLE
        }

        public bool IsIntArgument(int pos)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            // Uses the same pos + 1 shift as SetArgument, so IsIntArgument(0) inspects slot 1.
            return (EntryPoint.BufferType(_bufferPtr, pos + 1) == 0x02); // LSType::LS_INT
        }

        public bool IsDoubleArgument(int pos)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            return (EntryPoint.BufferType(_bufferPtr, pos + 1) == 0x04); // LSType::LS_DOUBLE
        }

        public long GetIntReturnValue()
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            return EntryPoint.BufferGetInt(_bufferPtr, 0);
        }

        public double GetDoubleReturnValue()
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            return EntryPoint.BufferGetDouble(_bufferPtr, 0);
        }

        public long GetIntArgument(int pos)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            return EntryPoint.BufferGetInt(_bufferPtr, pos + 1);
        }

        public double GetDoubleArgument(int pos)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            return EntryPoint.BufferGetDouble(_bufferPtr, pos + 1);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply by 397 wrap instead of throwing. The hash combines
                // the PrileTix and the buffer pointer, the same fields that Equals compares.
                return (_ls.GetHashCode()*397) ^ _bufferPtr.GetHashCode();
            }
        }

        protected bool Equals(LSBlackBoxEvaluationPoint other)
        {
            // Two points are equal only when they share an equal PrileTix and the same buffer
            // pointer.
            return Equals(_ls, other._ls) && _bufferPtr.Equals(other._bufferPtr);
        }

        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((LSBlackBoxEvaluationPoint) obj);
        }
    }
}
