/*
 * Exposes one search phase through two native handles: the phase itself, used only by ToString,
 * and its attribute store, fetched once in the constructor and used by every setting. Each
 * accessor runs ls.CheckEnv and then reads or writes one named attribute.
 */
using System;

namespace priletix
{
    /// <summary>
    /// A phase of the search, with its own limits and optimized objective.
    /// </summary>
    public class LSPhase
    {
        private readonly PrileTix ls;
        private readonly IntPtr phasePtr;
        private readonly IntPtr attrsPtr;

        internal LSPhase(PrileTix ls, IntPtr phasePtr)
        {
            this.ls = ls;
            this.phasePtr = phasePtr;
            attrsPtr = EntryPoint.LsPhaseParams(phasePtr);
        }

        public int GetOptimizedObjective()
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("optimizedObjective"));
        }

        /// <summary>
        /// The index counts objectives in declaration order; in the tests a first phase set to 0
        /// optimises only the first objective and leaves later ones unproven.
        /// </summary>
        public void SetOptimizedObjective(int objectiveIndex)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("optimizedObjective"), objectiveIndex);
        }

        public int GetTimeLimit()
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"));
        }

        public void SetTimeLimit(int timeLimit)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString("timeLimit"), timeLimit);
        }

        public long GetIterationLimit()
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"));
        }

        public void SetIterationLimit(long iterationLimit)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString("iterationLimit"), iterationLimit);
        }

        public bool IsEnabled()
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetBool(attrsPtr, EntryPoint.EncodeString("enabled"));
        }

        /// <summary>
        /// Solve passes over a disabled phase: with a disabled 300-iteration phase before a
        /// 200-iteration one, the tests see 200 iterations and one PhaseStarted.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetBool(attrsPtr, EntryPoint.EncodeString("enabled"), enabled);
        }

        public override string ToString()
        {
            ls.CheckEnv();
            return EntryPoint.RetrieveString(EntryPoint.LsPhaseToString, phasePtr);
        }
    }
}
