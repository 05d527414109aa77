/*
 * Reads and writes the attributes of one external function, identified by funcId, through an
 * attribute handle fetched once when the context is built. Getters call CheckEnv and then
 * LsCheckExprSubType. The int bounds require the integer subtype, while the double bounds and
 * nanable require the nonlinear subtype. Setters run LsCheckModeling between those two checks.
 * Each attribute is addressed by a string key that is encoded again on every call, and several
 * setters share the same key. Equality and hashing depend on the attribute handle and the function
 * id.
 */
using System;


namespace priletix
{
    public class LSExternalContext
    {
        /// <summary>
        /// Subtype codes passed to LsCheckExprSubType: the int bound accessors require the first,
        /// and the double bound and nanable accessors require the second.
        /// </summary>
        private const int LS_EXPR_FUNC_INT = 2;
        private const int LS_EXPR_FUNC_NONLINEAR = 4;

        readonly IntPtr attrsPtr;
        readonly int funcId;
        readonly PrileTix ls;

        /// <summary>
        /// Only code inside the assembly can create a context. attrsPtr is captured here and reused
        /// by every accessor, so later calls never look it up again.
        /// </summary>
        internal LSExternalContext(PrileTix ls, int funcId)
        {
            this.ls = ls;
            attrsPtr = EntryPoint.LsExprAttrs(ls.SolverPtr, funcId);
            this.funcId = funcId;
        }

        public long GetIntLowerBound()
        {
            ls.CheckEnv();
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_INT);
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString("intLowerBound"));
        }

        public long GetIntUpperBound()
        {
            ls.CheckEnv();
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_INT);
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString("intUpperBound"));
        }

        public double GetDoubleLowerBound()
        {
            ls.CheckEnv();
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            return EntryPoint.LsAttrsGetDouble(attrsPtr, EntryPoint.EncodeString("doubleLowerBound"));
        }

        public double GetDoubleUpperBound()
        {
            ls.CheckEnv();
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            return EntryPoint.LsAttrsGetDouble(attrsPtr, EntryPoint.EncodeString("doubleUpperBound"));
        }

        public bool IsNanable()
        {
            ls.CheckEnv();
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            return EntryPoint.LsAttrsGetBool(attrsPtr, EntryPoint.EncodeString("nanable"));
        }

        /// <summary>
        /// The overload chooses the key by argument type: SetLowerBound(5) binds to this long
        /// overload and writes intLowerBound under the integer subtype check, while
        /// SetLowerBound(5.0) writes doubleLowerBound under the nonlinear check.
        /// </summary>
        public void SetLowerBound(long lowerBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_INT);
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intLowerBound"), lowerBound);
        }

        public void SetLowerBound(double lowerBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            EntryPoint.LsAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleLowerBound"), lowerBound);
        }

        public void SetUpperBound(long upperBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_INT);
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intUpperBound"), upperBound);
        }

        public void SetUpperBound(double upperBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            EntryPoint.LsAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleUpperBound"), upperBound);
        }

        /// <summary>
        /// Writes the same intLowerBound key as SetLowerBound(long), with the same checks, so the
        /// two are interchangeable.
        /// </summary>
        public void SetIntLowerBound(long lowerBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_INT);
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intLowerBound"), lowerBound);
        }

        /// <summary>
        /// Duplicates SetUpperBound(long) exactly, writing intUpperBound after the same three
        /// checks.
        /// </summary>
        public void SetIntUpperBound(long upperBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_INT);
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("intUpperBound"), upperBound);
        }

        public void SetDoubleLowerBound(double lowerBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            EntryPoint.LsAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleLowerBound"), lowerBound);
        }

        public void SetDoubleUpperBound(double upperBound)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            EntryPoint.LsAttrsSetDouble(attrsPtr, EntryPoint.EncodeString("doubleUpperBound"), upperBound);
        }

        /// <summary>
        /// As in the other setters, the modeling check runs before the subtype check.
        /// </summary>
        public void SetNanable(bool nanable)
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsCheckExprSubType(ls.SolverPtr, funcId, LS_EXPR_FUNC_NONLINEAR);
            EntryPoint.LsAttrsSetBool(attrsPtr, EntryPoint.EncodeString("nanable"), nanable);
        }

        /// <summary>
        /// Unlike the bound setters, this runs no subtype check. It sets surrogateEnabled to true
        /// and returns a new LSSurrogateParameters for the same ls and funcId on every call.
        /// </summary>
        public LSSurrogateParameters EnableSurrogateModeling()
        {
            ls.CheckEnv();
            EntryPoint.LsCheckModeling(ls.SolverPtr);
            EntryPoint.LsAttrsSetBool(attrsPtr, EntryPoint.EncodeString("surrogateEnabled"), true);
            return new LSSurrogateParameters(ls, funcId);
        }

        /// <summary>
        /// Contexts are equal only when both the attribute handle and the function id match; both
        /// values go through object.Equals, which compares them by value.
        /// </summary>
        protected bool Equals(LSExternalContext other)
        {
            return Equals(attrsPtr, other.attrsPtr) && Equals(funcId, other.funcId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((LSExternalContext)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap instead of throwing. For a handle hash of 1
            // and a funcId of 3, the result is (1 * 397) ^ 3 = 398.
            unchecked
            {
                var hashCode = attrsPtr.GetHashCode();
                hashCode = (hashCode * 397) ^ funcId;
                return hashCode;
            }
        }
    }
}
