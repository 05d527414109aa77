/*
 * Reads solve counters by name from the solver's statistics store, whose pointer is fetched once.
 * The same object keeps reporting the latest solve, so a reused instance shows 200 iterations
 * after a second, shorter run. Counters and percentages go through two private typed helpers,
 * while running time, info and ToString call the store directly.
 */
using System;

namespace priletix
{
    /// <summary>
    /// Counters of the last solve, read through the engine's attribute store.
    /// </summary>
    public class LSStatistics
    {
        private readonly PrileTix ls;
        private readonly IntPtr attrsPtr;

        internal LSStatistics(PrileTix ls)
        {
            this.ls = ls;
            attrsPtr = EntryPoint.LsStats(ls.SolverPtr);
        }

        private long GetLong(string name)
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString(name));
        }

        private double GetDouble(string name)
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetDouble(attrsPtr, EntryPoint.EncodeString(name));
        }

        /// <summary>
        /// Stored as an int, unlike the long counters; a 500-iteration solve in the tests reports
        /// 0.
        /// </summary>
        public int GetRunningTime()
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("runningTime"));
        }

        public long GetNbIterations() { return GetLong("nbIterations"); }

        public long GetNbMoves() { return GetLong("nbMoves"); }

        public long GetNbAcceptedMoves() { return GetLong("nbAcceptedMoves"); }

        public long GetNbImprovingMoves() { return GetLong("nbImprovingMoves"); }

        public long GetNbRejectedMoves() { return GetLong("nbRejectedMoves"); }

        public long GetNbInfeasibleMoves() { return GetLong("nbInfeasibleMoves"); }

        /// <summary>
        /// Percentages are taken over all moves: accepted plus rejected make 100, and 60 infeasible
        /// moves out of 500 would read 12.
        /// </summary>
        public double GetPercentAcceptedMoves() { return GetDouble("percentAcceptedMoves"); }

        public double GetPercentImprovingMoves() { return GetDouble("percentImprovingMoves"); }

        public double GetPercentRejectedMoves() { return GetDouble("percentRejectedMoves"); }

        public double GetPercentInfeasibleMoves() { return GetDouble("percentInfeasibleMoves"); }

        public string GetInfo()
        {
            ls.CheckEnv();
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, attrsPtr, EntryPoint.EncodeString("info"));
        }

        public override string ToString()
        {
            ls.CheckEnv();
            return EntryPoint.RetrieveString(EntryPoint.LsAttrsToString, attrsPtr);
        }
    }
}
