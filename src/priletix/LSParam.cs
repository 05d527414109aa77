/*
 * Reads and writes solver settings by name in the engine's attribute store, reached through a
 * pointer fetched once when the object is built. Each accessor runs ls.CheckEnv and then passes an
 * encoded attribute name to the matching typed get or set entry point; the named settings are
 * one-line wrappers over four private int and long helpers. Advanced parameters use the same store
 * under any key, falling back to a caller default when the key is undefined. Objective thresholds
 * go to the solver itself, and a log writer is wrapped in a hook that the environment keeps
 * referenced.
 */
using System;
using System.IO;

namespace priletix
{
    /// <summary>
    /// Parameters of a PrileTix environment, read and written through the engine's attribute
    /// store.
    /// </summary>
    public class LSParam
    {
        /// <summary>
        /// Owning environment; every accessor runs its CheckEnv before touching attrsPtr or
        /// SolverPtr.
        /// </summary>
        private readonly PrileTix ls;
        /// <summary>
        /// Attribute store of the solver, fetched once in the constructor and reused by every
        /// attribute read and write.
        /// </summary>
        private readonly IntPtr attrsPtr;

        internal LSParam(PrileTix ls)
        {
            this.ls = ls;
            attrsPtr = EntryPoint.LsParams(ls.SolverPtr);
        }

        public PrileTix GetPrileTix()
        {
            ls.CheckEnv();
            return ls;
        }

        /// <summary>
        /// Shared by the named int settings such as seed and verbosity, each of which passes a
        /// fixed attribute name here.
        /// </summary>
        private int GetInt(string name)
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString(name));
        }

        private void SetInt(string name, int value)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeString(name), value);
        }

        /// <summary>
        /// Long counterpart, used by iterationLimit and iterationBetweenTicks, which are stored as
        /// longs.
        /// </summary>
        private long GetLong(string name)
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsGetLong(attrsPtr, EntryPoint.EncodeString(name));
        }

        private void SetLong(string name, long value)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetLong(attrsPtr, EntryPoint.EncodeString(name), value);
        }

        public int GetSeed() { return GetInt("seed"); }

        public void SetSeed(int seed) { SetInt("seed", seed); }

        public int GetNbThreads() { return GetInt("nbThreads"); }

        public void SetNbThreads(int nbThreads) { SetInt("nbThreads", nbThreads); }

        public int GetTimeLimit() { return GetInt("timeLimit"); }

        public void SetTimeLimit(int timeLimit) { SetInt("timeLimit", timeLimit); }

        public long GetIterationLimit() { return GetLong("iterationLimit"); }

        public void SetIterationLimit(long iterationLimit) { SetLong("iterationLimit", iterationLimit); }

        public int GetAnnealingLevel() { return GetInt("annealingLevel"); }

        public void SetAnnealingLevel(int annealingLevel) { SetInt("annealingLevel", annealingLevel); }

        public int GetVerbosity() { return GetInt("verbosity"); }

        public void SetVerbosity(int verbosity) { SetInt("verbosity", verbosity); }

        public int GetTimeBetweenDisplays() { return GetInt("timeBetweenDisplays"); }

        public void SetTimeBetweenDisplays(int timeBetweenDisplays) { SetInt("timeBetweenDisplays", timeBetweenDisplays); }

        public int GetTimeBetweenTicks() { return GetInt("timeBetweenTicks"); }

        public void SetTimeBetweenTicks(int timeBetweenTicks) { SetInt("timeBetweenTicks", timeBetweenTicks); }

        public long GetIterationBetweenTicks() { return GetLong("iterationBetweenTicks"); }

        public void SetIterationBetweenTicks(long iterationBetweenTicks) { SetLong("iterationBetweenTicks", iterationBetweenTicks); }

        public string GetLogFile()
        {
            ls.CheckEnv();
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, attrsPtr, EntryPoint.EncodeString("logFile"));
        }

        public void SetLogFile(string path)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetString(attrsPtr, EntryPoint.EncodeString("logFile"), EntryPoint.EncodeStringNoNull(path));
        }

        /// <summary>
        /// Sends the engine's log lines to the writer; null silences them.
        /// </summary>
        public void SetLogWriter(TextWriter writer)
        {
            // The hook decodes each message from a pointer and length and writes it without adding
            // a line break; the tests count the writer's lines to match Display callbacks.
            ls.CheckEnv();
            EntryPoint.LogWriterHook hook = null;
            if (writer != null)
            {
                hook = (solver, message, length, userData) =>
                {
                    // As in the other hooks, no exception may unwind through the engine's frames.
                    try
                    {
                        writer.Write(EntryPoint.DecodeString(message, length));
                    }
                    catch (Exception exception)
                    {
                        // The exception is held in a GCHandle whose pointer goes to Interrupt
                        // along with its message, so the same object can be recovered from that
                        // pointer.
                        var gcHandle = System.Runtime.InteropServices.GCHandle.Alloc(exception);
                        EntryPoint.Interrupt(EntryPoint.EncodeString(exception.Message),
                            System.Runtime.InteropServices.GCHandle.ToIntPtr(gcHandle));
                    }
                };
                // Keeping the delegate in ls.Hooks gives it a managed reference while native code
                // holds it; a delegate with no such reference could be collected.
                ls.Hooks.Add(hook);
            }
            // Called in both branches, so a null writer replaces any earlier hook with null.
            EntryPoint.LsSetLogWriter(ls.SolverPtr, hook, IntPtr.Zero, 0);
        }

        public bool IsAdvancedParamSet(string key)
        {
            ls.CheckEnv();
            return EntryPoint.LsAttrsIsDefined(attrsPtr, EntryPoint.EncodeStringNoNull(key));
        }

        /// <summary>
        /// CheckEnv runs inside IsAdvancedParamSet; when the key is undefined, defaultValue comes
        /// back without a typed read, so an unset key with default 5 yields 5.
        /// </summary>
        public int GetAdvancedParam(string key, int defaultValue)
        {
            if (!IsAdvancedParamSet(key))
                return defaultValue;
            return EntryPoint.LsAttrsGetInt(attrsPtr, EntryPoint.EncodeString(key));
        }

        public double GetAdvancedParam(string key, double defaultValue)
        {
            if (!IsAdvancedParamSet(key))
                return defaultValue;
            return EntryPoint.LsAttrsGetDouble(attrsPtr, EntryPoint.EncodeString(key));
        }

        public string GetAdvancedParam(string key, string defaultValue)
        {
            if (!IsAdvancedParamSet(key))
                return defaultValue;
            return EntryPoint.RetrieveString<IntPtr, byte[]>(EntryPoint.LsAttrsGetString, attrsPtr, EntryPoint.EncodeString(key));
        }

        /// <summary>
        /// The overload is chosen by the argument's static type, so SetAdvancedParam(key, 1) stores
        /// an int and SetAdvancedParam(key, 1.0) stores a double.
        /// </summary>
        public void SetAdvancedParam(string key, int value)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetInt(attrsPtr, EntryPoint.EncodeStringNoNull(key), value);
        }

        public void SetAdvancedParam(string key, double value)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetDouble(attrsPtr, EntryPoint.EncodeStringNoNull(key), value);
        }

        public void SetAdvancedParam(string key, string value)
        {
            ls.CheckEnv();
            EntryPoint.LsAttrsSetString(attrsPtr, EntryPoint.EncodeStringNoNull(key), EntryPoint.EncodeStringNoNull(value));
        }

        /// <summary>
        /// Thresholds go to the solver pointer, not the attribute store; integer arguments bind to
        /// the long overload, so 10 sets an int threshold and 10.0 a double one.
        /// </summary>
        public void SetObjectiveThreshold(int objectiveIndex, long threshold)
        {
            ls.CheckEnv();
            EntryPoint.LsSetIntObjectiveThreshold(ls.SolverPtr, objectiveIndex, threshold);
        }

        public void SetObjectiveThreshold(int objectiveIndex, double threshold)
        {
            ls.CheckEnv();
            EntryPoint.LsSetDoubleObjectiveThreshold(ls.SolverPtr, objectiveIndex, threshold);
        }

        public long GetIntObjectiveThreshold(int objectiveIndex)
        {
            ls.CheckEnv();
            return EntryPoint.LsIntObjectiveThreshold(ls.SolverPtr, objectiveIndex);
        }

        public double GetDoubleObjectiveThreshold(int objectiveIndex)
        {
            ls.CheckEnv();
            return EntryPoint.LsDoubleObjectiveThreshold(ls.SolverPtr, objectiveIndex);
        }

        public override string ToString()
        {
            ls.CheckEnv();
            return EntryPoint.RetrieveString(EntryPoint.LsAttrsToString, attrsPtr);
        }
    }
}
