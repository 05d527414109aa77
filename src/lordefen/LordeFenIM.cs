/*
 * Declares the P/Invoke bridge into the native library priletixnativenet, whose exported entry
 * points carry a CSharp_ prefix. Most calls take as their first argument the solver handle that
 * bb_create_solver returns, and expressions and evaluation points are named by the int ids that
 * the bb_create functions return. Two callback delegate types let native code call into managed
 * code. The CallString overloads read text from native functions that fill a caller-supplied
 * StringBuilder.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace lordefen {
    internal class LordeFenIM {
        /// <summary>
        /// The four delegate shapes differ only in their leading arguments. Each ends with a
        /// StringBuilder and its capacity, and CallString treats the int result as the needed
        /// length without the terminating null.
        /// </summary>
        internal delegate int GetStringDelegate(StringBuilder builder, int size);
        internal delegate int GetStringDelegate2(IntPtr ptr, StringBuilder builder, int size);
        internal delegate int GetStringDelegate3(IntPtr ptr, int index, StringBuilder builder, int size);
        internal delegate int GetStringDelegate4(IntPtr ptr, string str1, string str2, StringBuilder builder, int size);

        /// <summary>
        /// No CallingConvention is given on these imports, so the platform default applies. bool
        /// results use the default marshaling as a 4-byte Win32 BOOL. Here jarg2 is the buffer
        /// pointer held by LSBBNativeContext, and jarg3 is a position in it.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_buffer_size")]
        public static extern int bb_buffer_size(IntPtr jarg1, IntPtr jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_buffer_is_bool")]
        public static extern bool bb_buffer_is_bool(IntPtr jarg1, IntPtr jarg2, int jarg3);
                
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_buffer_is_int")]
        public static extern bool bb_buffer_is_int(IntPtr jarg1, IntPtr jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_buffer_is_double")]
        public static extern bool bb_buffer_is_double(IntPtr jarg1, IntPtr jarg2, int jarg3);
                
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_buffer_get_int_value")]
        public static extern long bb_buffer_get_int_value(IntPtr jarg1, IntPtr jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_buffer_get_double_value")]
        public static extern double bb_buffer_get_double_value(IntPtr jarg1, IntPtr jarg2, int jarg3);

        /// <summary>
        /// Evaluation point calls take the solver handle, the point id and, for positional access,
        /// an argument position; the add and set-returned calls take only the value.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_is_argument_int")]
        public static extern bool bb_evaluation_point_is_argument_int(IntPtr jarg1, int jarg2, int jarg3);
                
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_is_argument_double")]
        public static extern bool bb_evaluation_point_is_argument_double(IntPtr jarg1, int jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_get_argument_int")]
        public static extern long bb_evaluation_point_get_argument_int(IntPtr jarg1, int jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_get_argument_double")]
        public static extern double bb_evaluation_point_get_argument_double(IntPtr jarg1, int jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_get_returned_value")]
        public static extern double bb_evaluation_point_get_returned_value(IntPtr jarg1, int jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_add_argument_int")]
        public static extern void bb_evaluation_point_add_argument_int(IntPtr jarg1, int jarg2, long jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_add_argument_double")]
        public static extern void bb_evaluation_point_add_argument_double(IntPtr jarg1, int jarg2, double jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_set_argument_int")]
        public static extern void bb_evaluation_point_set_argument_int(IntPtr jarg1, int jarg2, int jarg3, long jarg4);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_set_argument_double")]
        public static extern void bb_evaluation_point_set_argument_double(IntPtr jarg1, int jarg2, int jarg3, double jarg4);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_evaluation_point_set_returned_value")]
        public static extern void bb_evaluation_point_set_returned_value(IntPtr jarg1, int jarg2, double jarg3);

        /// <summary>
        /// The handle returned here is the jarg1 of every per-solver call, and bb_delete_solver
        /// takes that same handle.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_create_solver")]
        public static extern IntPtr bb_create_solver();

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_delete_solver")]
        public static extern void bb_delete_solver(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_get_state")]
        public static extern int bb_get_state(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_solve")]
        public static extern void bb_solve(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_stop")]
        public static extern void bb_stop(IntPtr jarg1);

        /// <summary>
        /// Creators return the new id. bb_create_expression receives the LSBBOperator value cast to
        /// int, and bb_add_objective receives an LSBBObjectiveDirection cast the same way.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_create_int_constant")]
        public static extern int bb_create_int_constant(IntPtr jarg1, long jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_create_double_constant")]
        public static extern int bb_create_double_constant(IntPtr jarg1, double jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_create_expression")]
        public static extern int bb_create_expression(IntPtr jarg1, int jarg2);

        /// <summary>
        /// The marshaler turns jarg2 into a native function pointer that stays valid only while the
        /// delegate is reachable, which is why LSBBModel.CreateNativeFunction keeps it in Ls.Hooks.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_create_native_function")]
        public static extern int bb_create_native_function(IntPtr jarg1, NetNativeFunctionHook jarg2, IntPtr jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_create_evaluation_point")]
        public static extern int bb_create_evaluation_point(IntPtr jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_add_objective")]
        public static extern void bb_add_objective(IntPtr jarg1, int jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_close")]
        public static extern void bb_close(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_is_closed")]
        public static extern bool bb_is_closed(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_expr_add_operand")]
        public static extern void bb_expr_add_operand(IntPtr jarg1, int jarg2, int jarg3);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_set_seed")]
        public static extern void bb_set_seed(IntPtr jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_get_seed")]
        public static extern int bb_get_seed(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_set_time_limit")]
        public static extern void bb_set_time_limit(IntPtr jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_get_time_limit")]
        public static extern int bb_get_time_limit(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_set_evaluation_limit")]
        public static extern void bb_set_evaluation_limit(IntPtr jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_get_evaluation_limit")]
        public static extern int bb_get_evaluation_limit(IntPtr jarg1);

        /// <summary>
        /// Read the current value of an expression id. LSBBSolution calls them after its
        /// constructor has checked that the solver is paused or stopped.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_expr_get_int_value")]
        public static extern long bb_expr_get_int_value(IntPtr jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_expr_get_double_value")]
        public static extern double bb_expr_get_double_value(IntPtr jarg1, int jarg2);

        /// <summary>
        /// Takes no solver handle, so the exception hook is registered independently of any single
        /// solver.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_set_exception_callback")]
        public static extern void bb_set_exception_callback(NetExceptionHook jarg1, IntPtr jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_major_version")]
        public static extern int bb_major_version();

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_minor_version")]
        public static extern int bb_minor_version();

        /// <summary>
        /// Has the GetStringDelegate shape, so it can be passed to the handle-free CallString
        /// overload to read the version text.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_version")]
        public static extern int bb_version(StringBuilder jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_interrupt")]
        public static extern void bb_interrupt(IntPtr jarg1, string jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_expr_is_bool")]
        public static extern bool bb_expr_is_bool(IntPtr jarg1, int jarg2);
                
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_expr_is_int")]
        public static extern bool bb_expr_is_int(IntPtr jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_expr_is_double")]
        public static extern bool bb_expr_is_double(IntPtr jarg1, int jarg2);

        /// <summary>
        /// The wrapper constructors call these checks before storing an id or handle, and discard
        /// the returned bool.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_check_paused_or_stopped")]
        public static extern bool bb_check_paused_or_stopped(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_check_not_running")]
        public static extern bool bb_check_not_running(IntPtr jarg1);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_expr_check_index")]
        public static extern bool bb_expr_check_index(IntPtr jarg1, int jarg2);

        [DllImport("priletixnativenet", EntryPoint="CSharp_bb_set_objective_bound")]
        public static extern void bb_set_objective_bound(IntPtr jarg1, double jarg2);


        /// <summary>
        /// Both callback delegates use Cdecl so native code can call them directly.
        /// NetExceptionHook receives the error code already typed as LSBBErrorCode, with its
        /// strings marshaled from native text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NetExceptionHook(LSBBErrorCode errCode, string msg, string filename, string funcname, int lineno);

        /// <summary>
        /// userdata is marshaled from a function pointer into an LSBBNativeFunction delegate. This
        /// lets the pointer that LSBBModel passes as userdata to bb_create_native_function be
        /// received here as a callable function.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate double NetNativeFunctionHook(IntPtr solver, IntPtr buffer, [MarshalAs(UnmanagedType.FunctionPtr)] LSBBNativeFunction userdata);

        /// <summary>
        /// Two-pass read: the first call, with a null builder and size 0, returns the needed
        /// length, and one is added for the terminating null. The second call then fills a builder
        /// of that capacity, so a reported length of 5 gives capacity 6.
        /// </summary>
        internal static string CallString(GetStringDelegate2 stringDelegate, IntPtr ptr) {
            int size = stringDelegate(ptr, null, 0)+1;
            StringBuilder builder = new StringBuilder(size);
            stringDelegate(ptr, builder, size);
            return builder.ToString();
        }

        /// <summary>
        /// Same two-pass pattern, with index passed unchanged to both calls, so both passes size
        /// and fill the same item.
        /// </summary>
        internal static string CallString(GetStringDelegate3 stringDelegate, IntPtr ptr, int index) {
            int size = stringDelegate(ptr, index, null, 0)+1;
            StringBuilder builder = new StringBuilder(size);
            stringDelegate(ptr, index, builder, size);
            return builder.ToString();
        }

        /// <summary>
        /// Same pattern; str1 and str2 go unchanged into both the sizing call and the filling call.
        /// </summary>
        internal static string CallString(GetStringDelegate4 stringDelegate, IntPtr ptr, string str1, string str2) {
            int size = stringDelegate(ptr, str1, str2, null, 0)+1;
            StringBuilder builder = new StringBuilder(size);
            stringDelegate(ptr, str1, str2, builder, size);
            return builder.ToString();
        }

        /// <summary>
        /// Same pattern for functions that take no handle, such as bb_version.
        /// </summary>
        internal static string CallString(GetStringDelegate stringDelegate) {
            int size = stringDelegate(null, 0)+1;
            StringBuilder builder = new StringBuilder(size);
            stringDelegate(builder, size);
            return builder.ToString();
        }
    }
}
