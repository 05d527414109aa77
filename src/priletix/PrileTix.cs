/*
 * Wraps one native solver handle and sends every operation through EntryPoint after CheckEnv
 * confirms the handle has not been cleared by Dispose. An instance either creates and later
 * deletes its own solver, or wraps pointers handed to the internal constructor and only adjusts
 * reference counts on the two modeler pointers. Model, parameter, statistics and solution wrappers
 * are created on first request and then reused. Managed callbacks are wrapped in native hooks that
 * are kept in lists on the instance and that turn a thrown exception into a call to
 * EntryPoint.Interrupt.
 */
namespace priletix
{
    public partial class PrileTix : System.IDisposable
    {
        /// <summary>
        /// Zero means the environment was disposed; CheckEnv tests for it.
        /// </summary>
        internal nint SolverPtr;
        /// <summary>
        /// Nonzero only when built through the internal constructor; Dispose uses it to choose
        /// between releasing references and deleting the solver.
        /// </summary>
        internal nint HandleModelerPtr;
        internal nint SolverModelerPtr;

        private LSModel model;
        private LSSolution solution;
        private LSParam param;
        private LSStatistics statistics;

        /// <summary>
        /// Thread-static, so each thread reads and writes its own value.
        /// </summary>
        [System.ThreadStatic]
        internal static LSExternalArgumentValues ThreadExternalArgs;

        internal void CheckEnv()
        {
            if (SolverPtr == System.IntPtr.Zero)
            {
                throw new LSException(0, "PrileTix", 0, "CheckEnv", "Cannot call this method on a deleted environment");
            }
        }

        /// <summary>
        /// Holds every hook handed to native code so the delegate stays reachable by the garbage
        /// collector while native code may still call it; RemoveCallback does not take entries out
        /// of this list.
        /// </summary>
        internal readonly System.Collections.Generic.List<object> Hooks = new();
        /// <summary>
        /// Pairs each hook with the managed callback and type it came from, for RemoveCallback to
        /// search.
        /// </summary>
        internal readonly System.Collections.Generic.List<LSCallbackInfos> Callbacks = new();

        public PrileTix()
        {
            SolverPtr = EntryPoint.LsCreateSolver();
            // GetParam runs CheckEnv, so it has to follow the assignment of SolverPtr or it would
            // throw.
            GetParam().SetLogWriter(System.Console.Out);
        }

        internal PrileTix(System.IntPtr solverPtr, System.IntPtr handleModelerPtr, System.IntPtr solverModelerPtr)
        {
            SolverPtr = solverPtr;
            HandleModelerPtr = handleModelerPtr;
            SolverModelerPtr = solverModelerPtr;
            // Dispose releases these references; for this kind of instance the solver pointer
            // itself is never deleted here.
            EntryPoint.LspIncRef(handleModelerPtr);
            EntryPoint.LspIncRef(solverModelerPtr);
            GetParam().SetLogWriter(System.Console.Out);
        }

        /// <summary>
        /// Frees the native solver, or drops the modeler references that the internal constructor
        /// took. Any later call throws.
        /// </summary>
        public void Dispose()
        {
            // A second Dispose returns here, because the first one set SolverPtr to zero.
            if (SolverPtr == System.IntPtr.Zero)
                return;
            if (HandleModelerPtr != System.IntPtr.Zero)
            {
                EntryPoint.LspDecRef(HandleModelerPtr);
                EntryPoint.LspDecRef(SolverModelerPtr);
            }
            else
            {
                EntryPoint.LsDeleteSolver(SolverPtr);
            }
            SolverPtr = System.IntPtr.Zero;
        }

        public LSState GetState()
        {
            CheckEnv();
            // The native state number is cast straight to LSState, so the enum's values must line
            // up with the native ones.
            var stateIndex = (int)EntryPoint.LsState(SolverPtr);
            return (LSState)stateIndex;
        }

        public LSModel GetModel()
        {
            CheckEnv();

            // Created once and cached, so later calls return the same LSModel.
            if (model == null)
                model = new LSModel(this);

            return model;
        }

        public LSParam GetParam()
        {
            CheckEnv();

            if (param == null)
                param = new LSParam(this);

            return param;
        }

        public void Solve()
        {
            CheckEnv();
            EntryPoint.LsSolve(SolverPtr);
        }

        public LSInconsistency ComputeInconsistency()
        {
            CheckEnv();
            // Runs the native inconsistency computation first, then wraps the model in a new
            // LSInconsistency on each call.
            EntryPoint.LsComputeIis(SolverPtr);
            return new LSInconsistency(GetModel());
        }

        public void Stop()
        {
            CheckEnv();
            EntryPoint.LsStop(SolverPtr);
        }

        public LSPhase CreatePhase()
        {
            CheckEnv();
            // Each call returns a fresh LSPhase wrapper, and GetPhase does the same even for an
            // index it was given before.
            return new LSPhase(this, EntryPoint.LsAddPhase(SolverPtr));
        }

        public LSPhase GetPhase(int phaseIndex)
        {
            CheckEnv();
            return new LSPhase(this, EntryPoint.LsPhase(SolverPtr, phaseIndex));
        }

        public int GetNbPhases()
        {
            CheckEnv();
            return EntryPoint.LsNbPhases(SolverPtr);
        }

        public LSSolution GetSolution()
        {
            CheckEnv();
            // The best-solution pointer is fetched only on the first call; later calls reuse the
            // same wrapper.
            if (solution == null)
                solution = new LSSolution(this, EntryPoint.LsBestSolution(SolverPtr));
            return solution;
        }

        public LSStatistics GetStatistics()
        {
            CheckEnv();

            if (statistics == null)
                statistics = new LSStatistics(this);

            return statistics;
        }

        public override string ToString()
        {
            CheckEnv();
            return EntryPoint.RetrieveString(EntryPoint.LsToString, SolverPtr);
        }

        public void SaveEnvironment(string filename)
        {
            CheckEnv();
            EntryPoint.LsSaveEnvironment(SolverPtr, EntryPoint.EncodeStringNoNull(filename));
        }

        public void LoadEnvironment(string filename)
        {
            CheckEnv();
            EntryPoint.LsLoadEnvironment(SolverPtr, EntryPoint.EncodeStringNoNull(filename));
        }

        public void AddCallback(LSCallbackType type, LSCallback callback)
        {
            CheckEnv();
            // The native side passes its own solver pointer and user data, but the lambda ignores
            // both and hands this instance to the callback.
            var hook = new EntryPoint.CallbackHook((ls, cbType, userData) =>
            {
                try
                {
                    callback(this, cbType);
                }
                catch (System.Exception exception)
                {
                    // The exception is not let through into the native caller; a GCHandle keeps it
                    // alive, and its message and handle are passed to EntryPoint.Interrupt.
                    var gcHandle = System.Runtime.InteropServices.GCHandle.Alloc(exception);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(exception.Message),
                        System.Runtime.InteropServices.GCHandle.ToIntPtr(gcHandle));
                }
            });
            // No user data is passed, since the lambda already captures this and callback.
            EntryPoint.LsAddCallback(SolverPtr, (int)type, hook, System.IntPtr.Zero);
            Callbacks.Add(new LSCallbackInfos(hook, callback, type));
            Hooks.Add(hook);
        }

        /// <summary>
        /// Matches on delegate equality and type and returns the first hit, so a callback added
        /// twice for one type takes two removals; returns null when nothing matches.
        /// </summary>
        private LSCallbackInfos FindCallbackInfos(LSCallbackType type, LSCallback callback)
        {
            foreach (var callbackInfo in Callbacks)
            {
                if (callbackInfo.Callback == callback && callbackInfo.Type == type)
                    return callbackInfo;
            }

            return null;
        }

        public bool RemoveCallback(LSCallbackType type, LSCallback callback)
        {
            CheckEnv();
            var callbackInfo = FindCallbackInfos(type, callback);
            if (callbackInfo == null)
                return false;
            var result = EntryPoint.LsRemoveCallback(SolverPtr, (int)callbackInfo.Type, callbackInfo.Hook);
            // The entry leaves Callbacks only when the native removal reports success.
            if (result)
                Callbacks.Remove(callbackInfo);
            return result;
        }

        /// <summary>
        /// Equality rests on the solver pointer alone, and GetHashCode hashes the same pointer.
        /// </summary>
        protected bool Equals(PrileTix other)
        {
            return SolverPtr.Equals(other.SolverPtr);
        }

        public override bool Equals(System.Object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((PrileTix)obj);
        }

        public override int GetHashCode()
        {
            return SolverPtr.GetHashCode();
        }

        /// <summary>
        /// Links a native hook to the managed callback and type it was registered with.
        /// </summary>
        internal class LSCallbackInfos
        {
            public LSCallback Callback;
            public LSCallbackType Type;
            public EntryPoint.CallbackHook Hook;

            public LSCallbackInfos(EntryPoint.CallbackHook hook, LSCallback callback, LSCallbackType type)
            {
                Hook = hook;
                Callback = callback;
                Type = type;
            }
        }
    }
}
