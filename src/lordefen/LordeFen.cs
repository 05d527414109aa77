/*
 * Wraps a native solver handle for managed callers. The static constructor checks that the managed
 * and native versions match and registers a callback that turns native errors into LSBBException.
 * Each instance creates its own native solver. It lazily creates and caches one model, one param
 * and one solution object, and checks the handle before every call. Dispose deletes the solver,
 * and the finalizer calls it if the handle is still set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace lordefen
{
	public class LordeFen : IDisposable
	{
		internal volatile IntPtr BBsolver;
		private LSBBModel model;
		private LSBBParam param;
		private LSBBSolution solution;

		[ThreadStatic]
		internal static LSBBNativeContext ThreadContext;

		/// <summary>
		/// Held in a static field so the delegate passed to native code stays referenced for the
		/// life of the type.
		/// </summary>
		private static readonly LordeFenIM.NetExceptionHook exceptionHook;

								    static LordeFen()
			    {
			        CheckVersion();
			        exceptionHook = ExceptionHook;
			        LordeFenIM.bb_set_exception_callback(exceptionHook, IntPtr.Zero);
			    }

		internal readonly List<Object> Hooks = new List<Object>();

		public LordeFen()
		{
			CheckVersion();
			BBsolver = LordeFenIM.bb_create_solver();
		}

		private static void CheckVersion()
		{
			AssemblyName name = typeof(LordeFen).Assembly.GetName();
			int majorVersion = name.Version.Major;
			int minorVersion = name.Version.Minor;
			int mgdMajorVersion = LordeFenIM.bb_major_version();
			int mgdMinorVersion = LordeFenIM.bb_minor_version ();
			// Only major and minor are compared, so managed 1.2.x with native 1.2.y passes.
			if (mgdMajorVersion != majorVersion || mgdMinorVersion != minorVersion)
			{
				throw new LSBBException(0, "PrileTix.cs", -1, "CheckVersion", 
							"Version of the Managed DLL and version of the native library (priletixnativenet) are not identical. " + 
							"Managed DLL version: " + name.Version + 
							", Native library version: " + LordeFenIM.CallString(LordeFenIM.bb_version) + ". ");
			}
		}

		~LordeFen()
		{
			if (BBsolver == IntPtr.Zero)
				return;

			Dispose();
		}


		public void Dispose()
		{
			if (BBsolver == IntPtr.Zero)
				return;

			LordeFenIM.bb_delete_solver(BBsolver);
			Hooks.Clear();
			// Zeroing the handle makes a later Dispose or finalizer return early, and makes
			// CheckEnv throw.
			BBsolver = IntPtr.Zero;
		}

		internal void CheckEnv()
		{
			if (BBsolver == IntPtr.Zero)
				throw new LSBBException(0, "LordeFen", 0, "CheckEnv", "Cannot call this method on a deleted environment");
		}

		public LSBBState GetState()
		{
			CheckEnv();
			int result = LordeFenIM.bb_get_state(this.BBsolver);
			// The native state number is used as an index into the enum's declared values, so 0
			// gives the first declared member.
			return (LSBBState) Enum.GetValues(typeof(LSBBState)).GetValue(result);
		}

		public LSBBModel GetModel()
		{
			CheckEnv();
        	if (model == null) 
				model = new LSBBModel(this);
			return model;
		}

		public LSBBParam GetParam()
		{
			CheckEnv();
			if (param == null) 
				param = new LSBBParam(this);
			return param;
		}

		public void Solve()
		{
			CheckEnv();
			LordeFenIM.bb_solve(this.BBsolver);
		}

		public void Stop()
		{
			CheckEnv();
			LordeFenIM.bb_stop(this.BBsolver);
		}

		public LSBBSolution GetSolution()
		{
			CheckEnv();
			if (solution == null) 
				solution = new LSBBSolution(this);
			return solution;
		}

		internal double NativeFunctionHook(IntPtr ls, IntPtr buffer, LSBBNativeFunction userdata)
		{
			try 
			{
				// ThreadContext is per thread, so each thread reuses its own context, refilled
				// with this solver and buffer before every call.
				if (ThreadContext == null)
					ThreadContext = new LSBBNativeContext();
				ThreadContext.Ls = this;
				ThreadContext.Buffer = buffer;
				return userdata(ThreadContext);
			}
			catch (Exception e)
			{
				// The exception is not rethrown into native code: its message goes to bb_interrupt
				// and 0 is returned.
				LordeFenIM.bb_interrupt(ls, e.Message);
				return 0;
			}
		}

		internal static void ExceptionHook(LSBBErrorCode errCode, string msg, string filename, string funcname, int lineno)
		{
			throw new LSBBException((int)errCode, filename, lineno, funcname, msg);
		}
	}

}
