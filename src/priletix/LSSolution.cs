/*
 * Reads status and objective bounds from a solution handle the environment passes in; each call
 * runs ls.CheckEnv first.
 */
using System;

namespace priletix
{
    /// <summary>
    /// The best solution the engine holds: its status and the bounds of its objectives.
    /// </summary>
    public class LSSolution
    {
        private readonly PrileTix ls;
        private readonly IntPtr solutionPtr;

        internal LSSolution(PrileTix ls, IntPtr solutionPtr)
        {
            this.ls = ls;
            this.solutionPtr = solutionPtr;
        }

        public LSSolutionStatus GetStatus()
        {
            ls.CheckEnv();
            // The engine's integer maps by declaration order: 0 Inconsistent, 1 Infeasible, 2
            // Feasible, 3 Optimal.
            return (LSSolutionStatus)EntryPoint.LsSolutionStatus(solutionPtr);
        }

        public void Clear()
        {
            ls.CheckEnv();
            EntryPoint.LsSolutionClear(solutionPtr);
        }

        /// <summary>
        /// Indexed like the model's objectives; when maximising x + y under x + y &lt;= 10, the
        /// tests read a bound of 10.
        /// </summary>
        public long GetIntObjectiveBound(int objectiveIndex)
        {
            ls.CheckEnv();
            return EntryPoint.LsSolutionIntObjectiveBound(solutionPtr, objectiveIndex);
        }

        public double GetDoubleObjectiveBound(int objectiveIndex)
        {
            ls.CheckEnv();
            return EntryPoint.LsSolutionDoubleObjectiveBound(solutionPtr, objectiveIndex);
        }

        public double GetObjectiveGap(int objectiveIndex)
        {
            ls.CheckEnv();
            return EntryPoint.LsSolutionObjectiveGap(solutionPtr, objectiveIndex);
        }
    }
}
