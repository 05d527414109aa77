using System;

namespace priletix
{
    /// <summary>
    /// Wraps the surrogate settings of one expensive function, identified by funcId, within a
    /// single PrileTix environment.
    /// </summary>
    public class LSSurrogateParameters
    {
        /// <summary>
        /// Reference to PrileTix
        /// </summary>
        private readonly PrileTix ls;

        /// <summary>
        /// Reference to the function's attributes
        /// </summary>
        private readonly IntPtr attrsPtr;

        /// <summary>
        /// Function's identifier
        /// </summary>
        private readonly int funcId;

        internal LSSurrogateParameters(PrileTix ls, int funcId)
        {
            this.ls = ls;
            // The attribute handle is fetched once here and reused by every getter and setter, so
            // it is tied to this function for the life of the object.
            this.attrsPtr = EntryPoint.LsExprAttrs(ls.SolverPtr, funcId);
            this.funcId = funcId;
        }

        /// <summary>
        /// Returns the maximum number of evaluations of the expensive function
        /// </summary>
        /// <returns>number of evaluations</returns>
        public int GetEvaluationLimit()
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("evaluationLimit"));
        }

        /// <summary>
        /// Sets the maximum number of evaluations of the expensive function
        /// </summary> 
        /// <param name="evaluationLimit">number of evaluations</param>
        public void SetEvaluationLimit(Int32 evaluationLimit)
        {
            ls.CheckEnv();
            // The evaluation limit may only be changed while the solver is modeling or stopped,
            // and this check runs before any attribute is written.
            EntryPoint.LsCheckModelingOrStopped(ls.SolverPtr);
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("evaluationLimit"), evaluationLimit);
        }

        /// <summary>
        /// Create a new evaluation point using surrogate's values
        /// </summary>
        /// <returns>created evaluation point</returns>
        public LSEvaluationPoint CreateEvaluationPoint()
        {
            ls.CheckEnv();
            // Each call creates a new native evaluation point and returns a new wrapper around it,
            // so two calls never share a point.
            return new LSEvaluationPoint(ls, EntryPoint.LsCreateEvaluationPoint(ls.SolverPtr, funcId));
        }

        /// <summary>
        /// Returns the number of evaluation points.
        /// </summary>
        public Int32 GetNbEvaluationPoints()
        {
            ls.CheckEnv();
            return EntryPoint.LsNbEvaluationPoints(ls.SolverPtr, funcId);
        }

        /// <summary>
        /// Returns the evaluation point at the given position
        /// </summary>
        /// <returns>The evaluation point</returns>
        public LSEvaluationPoint GetEvaluationPoint(Int32 pos)
        {
            ls.CheckEnv();
            // Valid positions run from zero to GetNbEvaluationPoints() minus one.
            return new LSEvaluationPoint(ls, EntryPoint.LsGetEvaluationPoint(ls.SolverPtr, funcId, pos));
        }


        protected bool Equals(LSSurrogateParameters other)
        {
            // Equality compares the native handle and the function id only; the ls reference is
            // not compared.
            return Equals(attrsPtr, other.attrsPtr) && Equals(funcId, other.funcId);
        }

        /// <summary>
        /// Returns true if all node fields are equal
        /// </summary>
        /// <param name="obj">node to compare</param>
        /// <returns>bool</returns>
        public override bool Equals(Object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so an instance never equals an instance of a
            // derived class.
            if (obj.GetType() != GetType()) return false;
            return Equals((LSSurrogateParameters)obj);
        }

        /// <summary>
        /// Returns hashcode
        /// </summary>
        /// <returns>integer</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = attrsPtr.GetHashCode();
                // Multiplying by the odd number 397 before the XOR mixes the handle hash with
                // funcId, so swapped values rarely collide; unchecked lets the product wrap on
                // overflow instead of throwing.
                hashCode = (hashCode * 397) ^ funcId;
                return hashCode;
            }
        }
    }
}
