/*
 * Reads and writes the attributes of one black-box function, named by its function id in a solver,
 * and reaches that function's evaluation points. The constructor fetches the attribute handle once
 * through EntryPoint.ExprAttrs and keeps it for the object's life. The bound and nanable accessors
 * first check the function's subtype with CheckExprSubType, using 0x02 for integer and 0x04 for
 * double, then read or write a named attribute key. Their setters also call CheckModeling, while
 * the evaluation-limit setter and the evaluation-point methods call CheckStopped instead.
 */
using System;

namespace priletix
{
    public class LSBlackBoxContext
    {
        private readonly PrileTix _ls;
        private readonly IntPtr _attrsPtr;
        private readonly int _funcId;

        /// <summary>
        /// The attribute pointer is resolved here from ls.SolverPtr, so ls must already hold its
        /// solver pointer when the context is built.
        /// </summary>
        internal LSBlackBoxContext(PrileTix ls, int funcId)
        {
            _ls = ls;
            _attrsPtr = EntryPoint.ExprAttrs(ls.SolverPtr, funcId);
            _funcId = funcId;
        }

        public long GetIntLowerBound()
        {
            _ls.CheckEnv();
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x02); // LSType::LS_INT
            // This key is the one written by both SetLowerBound(long) and SetIntLowerBound, so a
            // value set through either is read back here.
            return EntryPoint.AttrsGetLong(_attrsPtr, EntryPoint.EncodeString("intLowerBound"));
        }

        public long GetIntUpperBound()
        {
            _ls.CheckEnv();
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x02); // LSType::LS_INT
            return EntryPoint.AttrsGetLong(_attrsPtr, EntryPoint.EncodeString("intUpperBound"));
        }

        public double GetDoubleLowerBound()
        {
            _ls.CheckEnv();
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            return EntryPoint.AttrsGetDouble(_attrsPtr, EntryPoint.EncodeString("doubleLowerBound"));
        }

        public double GetDoubleUpperBound()
        {
            _ls.CheckEnv();
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            return EntryPoint.AttrsGetDouble(_attrsPtr, EntryPoint.EncodeString("doubleUpperBound"));
        }

        public bool IsNanable()
        {
            _ls.CheckEnv();
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            return EntryPoint.AttrsGetBool(_attrsPtr, EntryPoint.EncodeString("nanable"));
        }

        public int GetEvaluationLimit()
        {
            _ls.CheckEnv();
            // No subtype check is made, so the limit reads the same for integer and double
            // functions.
            return EntryPoint.AttrsGetInt(_attrsPtr, EntryPoint.EncodeString("evaluationLimit"));
        }

        /// <summary>
        /// Writes the same intLowerBound key as SetIntLowerBound, with the same checks. A call such
        /// as SetLowerBound(5) with an int literal resolves to this long overload, because C# ranks
        /// int-to-long above int-to-double, while SetLowerBound(5.0) goes to the double overload.
        /// </summary>
        public void SetLowerBound(long lowerBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x02); // LSType::LS_INT
            EntryPoint.AttrsSetLong(_attrsPtr, EntryPoint.EncodeString("intLowerBound"), lowerBound);
        }

        /// <summary>
        /// Same key and checks as SetDoubleLowerBound; on an integer function the 0x04 subtype
        /// check runs before any write.
        /// </summary>
        public void SetLowerBound(double lowerBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            EntryPoint.AttrsSetDouble(_attrsPtr, EntryPoint.EncodeString("doubleLowerBound"), lowerBound);
        }

        /// <summary>
        /// Same intUpperBound key and the same checks as SetIntUpperBound.
        /// </summary>
        public void SetUpperBound(long upperBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x02); // LSType::LS_INT
            EntryPoint.AttrsSetLong(_attrsPtr, EntryPoint.EncodeString("intUpperBound"), upperBound);
        }

        public void SetUpperBound(double upperBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            EntryPoint.AttrsSetDouble(_attrsPtr, EntryPoint.EncodeString("doubleUpperBound"), upperBound);
        }
        
        public void SetIntLowerBound(long lowerBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x02); // LSType::LS_INT
            EntryPoint.AttrsSetLong(_attrsPtr, EntryPoint.EncodeString("intLowerBound"), lowerBound);
        }

        public void SetIntUpperBound(long upperBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x02); // LSType::LS_INT
            EntryPoint.AttrsSetLong(_attrsPtr, EntryPoint.EncodeString("intUpperBound"), upperBound);
        }

        public void SetDoubleLowerBound(double lowerBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            EntryPoint.AttrsSetDouble(_attrsPtr, EntryPoint.EncodeString("doubleLowerBound"), lowerBound);
        }

        public void SetDoubleUpperBound(double upperBound)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            EntryPoint.AttrsSetDouble(_attrsPtr, EntryPoint.EncodeString("doubleUpperBound"), upperBound);
        }

        /// <summary>
        /// Requires a double function, as IsNanable does when reading the same nanable key.
        /// </summary>
        public void SetNanable(bool nanable)
        {
            _ls.CheckEnv();
            EntryPoint.CheckModeling(_ls.SolverPtr);
            EntryPoint.CheckExprSubType(_ls.SolverPtr, _funcId, 0x04); // LSType::LS_DOUBLE
            EntryPoint.AttrsSetBool(_attrsPtr, EntryPoint.EncodeString("nanable"), nanable);
        }

        public void SetEvaluationLimit(int evaluationLimit)
        {
            _ls.CheckEnv();
            // This setter uses CheckStopped rather than CheckModeling and has no subtype check, so
            // the limit is written whatever the function's return type.
            EntryPoint.CheckStopped(_ls.SolverPtr);
            EntryPoint.AttrsSetInt(_attrsPtr, EntryPoint.EncodeString("evaluationLimit"), evaluationLimit);
        }

        public LSBlackBoxEvaluationPoint CreateEvaluationPoint()
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            // Each call asks the native side for a new point for this function id. The wrapper
            // shares _ls so the point can run the same CheckEnv and CheckStopped guards.
            return new LSBlackBoxEvaluationPoint(_ls, EntryPoint.CreateBlackBoxEvaluationPoint(_ls.SolverPtr, _funcId));
        }

        public int GetNbEvaluationPoints()
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            return EntryPoint.NbBlackBoxEvaluationPoints(_ls.SolverPtr, _funcId);
        }

        public LSBlackBoxEvaluationPoint GetEvaluationPoint(int pos)
        {
            _ls.CheckEnv();
            EntryPoint.CheckStopped(_ls.SolverPtr);
            // pos goes to the native call unchanged, with no range check in this method.
            return new LSBlackBoxEvaluationPoint(_ls, EntryPoint.GetBlackBoxEvaluationPoint(_ls.SolverPtr, _funcId, pos));
        }

        protected bool Equals(LSBlackBoxContext other)
        {
            // Two contexts are equal when they hold the same attribute pointer and the same
            // function id; the owning PrileTix is not compared.
            return Equals(_attrsPtr, other._attrsPtr) && Equals(_funcId, other._funcId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((LSBlackBoxContext) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // unchecked lets the multiply by 397 wrap on overflow instead of throwing in a
                // checked build. For example, a pointer hash of 10 and id 3 give 3970 ^ 3 = 3969.
                var hashCode = _attrsPtr.GetHashCode();
                hashCode = (hashCode*397) ^ _funcId;
                return hashCode;
            }
        }
    }
}
