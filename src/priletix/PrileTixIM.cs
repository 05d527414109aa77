/*
 * Declares the managed entry points into the native library, plus helpers that read
 * variable-length text from it. Each extern method binds one exported CSharp_ symbol. Most of them
 * take a native pointer as the first argument and pass model objects as plain int indexes, so this
 * class keeps no state of its own. Text getters use a query-then-fill pattern that CallString
 * wraps into a single call. Callbacks go the other way through the Cdecl delegate types, which
 * native code calls back into managed code.
 */
namespace priletix {
    using System;
    using System.Text;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Platform Invoke declarations for the native library "priletixnativenet". Objects of the
    /// native side are passed as handles: an IntPtr for a solver or buffer and an int index for
    /// expressions, constraints, objectives and phases. The CallString helpers turn the native
    /// two-call string protocol into managed strings.
    /// </summary>
    class PrileTixIM {
        /// <summary>
        /// Each delegate matches the parameter list of one family of text getters, so any extern
        /// below with that shape can be passed to the matching CallString overload. For example,
        /// info and version fit this one, and solver_to_string fits the IntPtr-only variant.
        /// </summary>
        internal delegate int GetStringDelegate(System.Text.StringBuilder builder, int size);
        internal delegate int GetStringDelegate2(System.IntPtr ptr, System.Text.StringBuilder builder, int size);
        /// <summary>
        /// Fits getters that also take an int index, such as expr_get_name, expr_info,
        /// expr_to_string and phase_to_string.
        /// </summary>
        internal delegate int GetStringDelegate3(System.IntPtr ptr, int index, System.Text.StringBuilder builder, int size);
        /// <summary>
        /// Fits get_advanced_str_param, whose two string arguments are passed through unchanged on
        /// both calls.
        /// </summary>
        internal delegate int GetStringDelegate4(System.IntPtr ptr, string str1, string str2, System.Text.StringBuilder builder, int size);
        /// <summary>
        /// Fits a getter taking two native pointers; none of the externs shown here has that exact
        /// shape.
        /// </summary>
        internal delegate int GetStringDelegate5(System.IntPtr ptr, System.IntPtr ptr2, System.Text.StringBuilder builder, int size);
        
        /// <summary>
        /// Reads a native string in two passes. The first call passes a null builder and size 0,
        /// and its return value is taken as the text length. The second call passes a builder of
        /// that length plus one, for the terminating character, and the builder contents are
        /// returned. For example, if the native side reports 12, the builder is created with
        /// capacity 13 and 13 is passed as the size.
        /// </summary>
        internal static string CallString(GetStringDelegate stringDelegate) {
            // The +1 reserves room for the terminator that the native side writes after the text.
            // Without it, the second call would get one character too little space.
            int size = stringDelegate(null, 0) + 1;
            // The capacity is set up front so the marshaler gives the native side a buffer of
            // exactly the size passed in the next call.
            System.Text.StringBuilder builder = new System.Text.StringBuilder(size);
            // The return value of the fill call is ignored. Only the builder contents matter here.
            stringDelegate(builder, size);
            return builder.ToString();
        }

        /// <summary>
        /// Same two-pass read as the parameterless overload, with the pointer forwarded unchanged
        /// to both calls. The pointer must stay valid across both calls, because the length from
        /// the first call is only correct if the object is unchanged when the second call fills the
        /// buffer.
        /// </summary>
        internal static string CallString(GetStringDelegate2 stringDelegate, System.IntPtr ptr) {
            int size = stringDelegate(ptr, null, 0) + 1;
            System.Text.StringBuilder builder = new System.Text.StringBuilder(size);
            stringDelegate(ptr, builder, size);
            return builder.ToString();
        }
        
        /// <summary>
        /// Two-pass read for per-item text. The same pointer and index go to both calls, so the
        /// length query and the fill refer to the same item.
        /// </summary>
        internal static string CallString(GetStringDelegate3 stringDelegate, System.IntPtr ptr, int index) {
            int size = stringDelegate(ptr, index, null, 0) + 1;
            System.Text.StringBuilder builder = new System.Text.StringBuilder(size);
            stringDelegate(ptr, index, builder, size);
            return builder.ToString();
        }

        /// <summary>
        /// Two-pass read with two string arguments. Both strings are marshaled again on the second
        /// call, so they must be the same values that produced the length.
        /// </summary>
        internal static string CallString(GetStringDelegate4 stringDelegate, System.IntPtr ptr, string str1, string str2) {
            int size = stringDelegate(ptr, str1, str2, null, 0) + 1;
            System.Text.StringBuilder builder = new System.Text.StringBuilder(size);
            stringDelegate(ptr, str1, str2, builder, size);
            return builder.ToString();
        }

        /// <summary>
        /// Two-pass read keyed by two native pointers, following the same null-then-sized pattern
        /// as the other overloads.
        /// </summary>
        internal static string CallString(GetStringDelegate5 stringDelegate, System.IntPtr ptr, System.IntPtr ptr2) {
            int size = stringDelegate(ptr, ptr2, null, 0) + 1;
            System.Text.StringBuilder builder = new System.Text.StringBuilder(size);
            stringDelegate(ptr, ptr2, builder, size);
            return builder.ToString();
        }
        
        /// <summary>
        /// The returned pointer is the handle that the solver-level calls below take as their first
        /// argument. Managed code never frees it; release goes through delete_solver.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_create_solver")]
        public static extern System.IntPtr create_solver();
        
        /// <summary>
        /// Takes the handle returned by create_solver. The handle must not be passed to any other
        /// call in this class afterwards.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_delete_solver")]
        public static extern void delete_solver(System.IntPtr jarg1);
        
        /// <summary>
        /// The state comes back as a raw int. Callers map it to their own enumeration.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_state")]
        public static extern int get_state(System.IntPtr jarg1);
        
        /// <summary>
        /// A blocking native call; it returns only when the native side returns.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_solve")]
        public static extern void solve(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_compute_inconsistency")]
        public static extern void compute_inconsistency(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stop")]
        public static extern void stop(System.IntPtr jarg1);
        
        /// <summary>
        /// Takes a string together with the handle. The string is marshaled for the duration of the
        /// call only.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_interrupt")]
        public static extern void interrupt(System.IntPtr jarg1, string jarg2);
        
        /// <summary>
        /// The returned int is the index of the new phase. The phase_ functions below take that
        /// index as their second argument.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_add_phase")]
        public static extern int add_phase(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_nb_phases")]
        public static extern int nb_phases(System.IntPtr jarg1);
        
        /// <summary>
        /// Fits GetStringDelegate2, so CallString(solver_to_string, handle) returns the full text
        /// without the caller managing buffer sizes.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_solver_to_string")]
        public static extern int solver_to_string(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_param_to_string")]
        public static extern int param_to_string(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_solver_info")]
        public static extern int solver_info(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        /// <summary>
        /// The bool return uses default marshaling, which reads a four-byte value from native code
        /// and treats any nonzero result as true.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_check_paused_or_stopped")]
        public static extern bool check_paused_or_stopped(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_check_not_running")]
        public static extern bool check_not_running(System.IntPtr jarg1);
        
        /// <summary>
        /// The file path crosses as a marshaled string. Load and save use the same argument shape.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_save_environment")]
        public static extern void save_environment(System.IntPtr jarg1, string jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_load_environment")]
        public static extern void load_environment(System.IntPtr jarg1, string jarg2);
        
        /// <summary>
        /// Native code calls back into managed code through this delegate. Cdecl is declared so
        /// that the caller cleans up the stack, matching the native callback convention. The solver
        /// pointer comes back as the first argument, followed by the callback type and the managed
        /// userdata object.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NetCallbackHook(System.IntPtr solver, LSCallbackType type, LSCallback userdata);
        
        /// <summary>
        /// The delegate instance passed here is turned into a native function pointer. The caller
        /// must keep that same instance referenced for as long as the callback stays registered; if
        /// the garbage collector reclaims it, the pointer becomes invalid.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_add_callback")]
        public static extern void add_callback(System.IntPtr jarg1, int jarg2, NetCallbackHook jarg3, System.IntPtr jarg4);
        
        /// <summary>
        /// Takes the callback type as an int and the delegate to remove. Removal is matched against
        /// the delegate that was registered, so callers should pass back the same instance they
        /// added.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_remove_callback")]
        public static extern bool remove_callback(System.IntPtr jarg1, int jarg2, NetCallbackHook jarg3);
        
        /// <summary>
        /// Variant that also passes the extra IntPtr given to add_callback. Use it when the same
        /// delegate was registered with different pointer values.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_remove_callback_2")]
        public static extern bool remove_callback_2(System.IntPtr jarg1, int jarg2, NetCallbackHook jarg3, System.IntPtr jarg4);
        
        /// <summary>
        /// Seed, thread count and the time limit are plain int settings, and each setter is paired
        /// with a getter of the same type.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_seed")]
        public static extern void set_seed(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_seed")]
        public static extern int get_seed(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_nb_threads")]
        public static extern void set_nb_threads(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_nb_threads")]
        public static extern int get_nb_threads(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_time_limit")]
        public static extern void set_time_limit(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_time_limit")]
        public static extern int get_time_limit(System.IntPtr jarg1);
        
        /// <summary>
        /// The iteration limit uses long, unlike the int time limit, so managed callers can pass
        /// values above int.MaxValue.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_iteration_limit")]
        public static extern void set_iteration_limit(System.IntPtr jarg1, long jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_iteration_limit")]
        public static extern long get_iteration_limit(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_annealing_level")]
        public static extern void set_annealing_level(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_annealing_level")]
        public static extern int get_annealing_level(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_verbosity")]
        public static extern void set_verbosity(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_verbosity")]
        public static extern int get_verbosity(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_time_between_displays")]
        public static extern void set_time_between_displays(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_time_between_displays")]
        public static extern int get_time_between_displays(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_time_between_ticks")]
        public static extern void set_time_between_ticks(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_time_between_ticks")]
        public static extern int get_time_between_ticks(System.IntPtr jarg1);
        
        /// <summary>
        /// The iteration tick interval is also long. This mirrors set_iteration_limit, while the
        /// time-based tick interval above stays int.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_iteration_between_ticks")]
        public static extern void set_iteration_between_ticks(System.IntPtr jarg1, long jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_iteration_between_ticks")]
        public static extern long get_iteration_between_ticks(System.IntPtr jarg1);
        
        /// <summary>
        /// Takes the path as a string. The matching getter returns it through the buffer protocol.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_log_file")]
        public static extern void set_log_file(System.IntPtr jarg1, string jarg2);
        
        /// <summary>
        /// Fits GetStringDelegate2 and is read with CallString in the same way as solver_to_string.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_log_file")]
        public static extern int get_log_file(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        /// <summary>
        /// Advanced parameters are addressed by a string name. The same name selects a value across
        /// the is_set, get and set calls.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_advanced_param_is_set")]
        public static extern bool advanced_param_is_set(System.IntPtr jarg1, string jarg2);
        
        /// <summary>
        /// Takes the name and an int and returns an int. Its shape differs from the string variant,
        /// which returns text through a builder.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_advanced_param")]
        public static extern int get_advanced_param(System.IntPtr jarg1, string jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_advanced_param")]
        public static extern void set_advanced_param(System.IntPtr jarg1, string jarg2, int jarg3);
        
        /// <summary>
        /// Fits GetStringDelegate4: the solver pointer, the name, a second string, then the builder
        /// and size. CallString therefore queries the length and fills the buffer with the same
        /// name and second string both times.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_advanced_str_param")]
        public static extern int get_advanced_str_param(System.IntPtr jarg1, string jarg2, string jarg3, System.Text.StringBuilder jarg4, int jarg5);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_advanced_str_param")]
        public static extern void set_advanced_str_param(System.IntPtr jarg1, string jarg2, string jarg3);
        
        /// <summary>
        /// The double variant follows the same shape as the int getter, with the name followed by a
        /// double.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_advanced_double_param")]
        public static extern double get_advanced_double_param(System.IntPtr jarg1, string jarg2, double jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_advanced_double_param")]
        public static extern void set_advanced_double_param(System.IntPtr jarg1, string jarg2, double jarg3);
        
        /// <summary>
        /// Thresholds come in int and double forms keyed by an objective index. Callers choose the
        /// form that matches the objective's value type.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_int_objective_threshold")]
        public static extern void set_int_objective_threshold(System.IntPtr jarg1, int jarg2, long jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_double_objective_threshold")]
        public static extern void set_double_objective_threshold(System.IntPtr jarg1, int jarg2, double jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_int_objective_threshold")]
        public static extern long get_int_objective_threshold(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_double_objective_threshold")]
        public static extern double get_double_objective_threshold(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Constants are created inside the native model and come back as int expression indexes,
        /// not as managed objects.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_create_int_constant")]
        public static extern int create_int_constant(System.IntPtr jarg1, long jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_create_double_constant")]
        public static extern int create_double_constant(System.IntPtr jarg1, double jarg2);
        
        /// <summary>
        /// The int argument selects the kind of expression to create; the result is the new
        /// expression's index. Operands are attached afterwards with expr_add_operand.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_create_expression")]
        public static extern int create_expression(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Called by native code to evaluate a managed function. It receives the solver pointer and
        /// a buffer pointer holding the arguments, and returns a double. Cdecl matches the other
        /// native-to-managed hooks.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate double NetNativeFunctionHook(System.IntPtr solver, System.IntPtr buffer, LSNativeFunction userdata);
        
        /// <summary>
        /// As with add_callback, the delegate instance must stay referenced for as long as native
        /// code can call the function. The returned int is an expression index.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_create_native_function")]
        public static extern int create_native_function(System.IntPtr jarg1, NetNativeFunctionHook jarg2, System.IntPtr jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_nb_expressions")]
        public static extern int nb_expressions(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_nb_decisions")]
        public static extern int nb_decisions(System.IntPtr jarg1);
        
        /// <summary>
        /// Decisions, constraints and objectives are read by position with get_decision,
        /// get_constraint and get_objective. Each returns an expression index, so the results feed
        /// directly into the expr_ calls.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_decision")]
        public static extern int get_decision(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Looks up an expression by its name and returns its index.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_expression_with_name")]
        public static extern int get_expression_with_name(System.IntPtr jarg1, string jarg2);
        
        /// <summary>
        /// Takes an expression index and marks it as a constraint. Removal exists in two forms: by
        /// constraint position (remove_constraint) and by expression index
        /// (remove_constraint_with_expr).
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_add_constraint")]
        public static extern void add_constraint(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_remove_constraint")]
        public static extern void remove_constraint(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_remove_constraint_with_expr")]
        public static extern void remove_constraint_with_expr(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_nb_constraints")]
        public static extern int nb_constraints(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_constraint")]
        public static extern int get_constraint(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Takes an expression index followed by an int direction. get_objective_direction returns
        /// the direction as an int, which callers map to their own enumeration.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_add_objective")]
        public static extern void add_objective(System.IntPtr jarg1, int jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_remove_objective")]
        public static extern void remove_objective(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_nb_objectives")]
        public static extern int nb_objectives(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_objective")]
        public static extern int get_objective(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_objective_direction")]
        public static extern int get_objective_direction(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Takes only the native pointer, unlike expr_nb_operands, which also takes an expression
        /// index.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_nb_operands")]
        public static extern int nb_operands(System.IntPtr jarg1);
        
        /// <summary>
        /// close and open switch the model state, and is_closed reports it. Callers use these to
        /// decide whether the model may still be edited.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_close")]
        public static extern void close(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_open")]
        public static extern void open(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_is_closed")]
        public static extern bool is_closed(System.IntPtr jarg1);
        
        /// <summary>
        /// Fits GetStringDelegate2 and is read with CallString.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_model_to_string")]
        public static extern int model_to_string(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        /// <summary>
        /// The expr_check_ functions return a bool, which gives callers a way to validate an index
        /// or kind before making a typed call on it.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_check_index")]
        public static extern bool expr_check_index(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_check_is_array")]
        public static extern bool expr_check_is_array(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_check_is_collection")]
        public static extern bool expr_check_is_collection(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Values are read with the getter that matches the expression type. The is_int, is_double
        /// and is_array queries let callers pick the right one.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_get_int_value")]
        public static extern long expr_get_int_value(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_get_double_value")]
        public static extern double expr_get_double_value(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Returns a native buffer pointer rather than a scalar. That pointer is then passed as the
        /// first argument of the buffer_ functions.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_get_buffer_value")]
        public static extern System.IntPtr expr_get_buffer_value(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_violated")]
        public static extern bool expr_is_violated(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_undefined")]
        public static extern bool expr_is_undefined(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Setters take the solver pointer, an expression index and the typed value.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_set_int_value")]
        public static extern void expr_set_int_value(System.IntPtr jarg1, int jarg2, long jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_set_double_value")]
        public static extern void expr_set_double_value(System.IntPtr jarg1, int jarg2, double jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_named")]
        public static extern bool expr_is_named(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Fits GetStringDelegate3, so CallString(expr_get_name, handle, index) returns the name
        /// without any manual sizing.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_get_name")]
        public static extern int expr_get_name(System.IntPtr jarg1, int jarg2, System.Text.StringBuilder jarg3, int jarg4);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_set_name")]
        public static extern void expr_set_name(System.IntPtr jarg1, int jarg2, string jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_info")]
        public static extern int expr_info(System.IntPtr jarg1, int jarg2, System.Text.StringBuilder jarg3, int jarg4);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_to_string")]
        public static extern int expr_to_string(System.IntPtr jarg1, int jarg2, System.Text.StringBuilder jarg3, int jarg4);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_nb_operands")]
        public static extern int expr_nb_operands(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Takes the expression index, an operand position and the index of the new operand
        /// expression. expr_add_operand instead takes only the operand index.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_set_operand")]
        public static extern void expr_set_operand(System.IntPtr jarg1, int jarg2, int jarg3, int jarg4);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_add_operand")]
        public static extern void expr_add_operand(System.IntPtr jarg1, int jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_get_operand")]
        public static extern int expr_get_operand(System.IntPtr jarg1, int jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_array")]
        public static extern bool expr_is_array(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_collection")]
        public static extern bool expr_is_collection(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_function")]
        public static extern bool expr_is_function(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_bool")]
        public static extern bool expr_is_bool(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_int")]
        public static extern bool expr_is_int(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_double")]
        public static extern bool expr_is_double(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_objective")]
        public static extern bool expr_is_objective(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_decision")]
        public static extern bool expr_is_decision(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_constraint")]
        public static extern bool expr_is_constraint(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_is_constant")]
        public static extern bool expr_is_constant(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Collections are edited by clearing them and adding long values one at a time. The
        /// expression is addressed by its index.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_collection_clear")]
        public static extern void expr_collection_clear(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_collection_add")]
        public static extern void expr_collection_add(System.IntPtr jarg1, int jarg2, long jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_expr_get_operator")]
        public static extern int expr_get_operator(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// The buffer_ functions operate on a buffer pointer obtained from expr_get_buffer_value or
        /// buffer_get_buffer_value, not on the solver handle.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_count")]
        public static extern int buffer_count(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_check_is_array")]
        public static extern bool buffer_check_is_array(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_check_is_collection")]
        public static extern bool buffer_check_is_collection(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_is_bool")]
        public static extern bool buffer_is_bool(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_is_int")]
        public static extern bool buffer_is_int(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_is_double")]
        public static extern bool buffer_is_double(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_is_array")]
        public static extern bool buffer_is_array(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_is_collection")]
        public static extern bool buffer_is_collection(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_get_int_value")]
        public static extern long buffer_get_int_value(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_get_double_value")]
        public static extern double buffer_get_double_value(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Returns a pointer to a nested buffer, which can be passed back into these same buffer_
        /// functions.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_get_buffer_value")]
        public static extern System.IntPtr buffer_get_buffer_value(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Membership tests take a long or a double value directly and return a bool.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_contains_int_value")]
        public static extern bool buffer_contains_int_value(System.IntPtr jarg1, long jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_contains_double_value")]
        public static extern bool buffer_contains_double_value(System.IntPtr jarg1, double jarg2);
        
        /// <summary>
        /// The managed long array is passed as a blittable array pinned for the duration of the
        /// call, so values written by the native side are visible in the array once the call
        /// returns. The int follows the array argument.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_copy_int_values")]
        public static extern void buffer_copy_int_values(System.IntPtr jarg1, long[] jarg2, int jarg3);
        
        /// <summary>
        /// Same pinned-array marshaling as the long version, with a double array.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_copy_double_values")]
        public static extern void buffer_copy_double_values(System.IntPtr jarg1, double[] jarg2, int jarg3);
        
        /// <summary>
        /// Fits GetStringDelegate2 and is read with CallString.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_buffer_to_string")]
        public static extern int buffer_to_string(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        /// <summary>
        /// The solution status is returned as a raw int. clear_solution takes the same kind of
        /// pointer.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_get_solution_status")]
        public static extern int get_solution_status(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_clear_solution")]
        public static extern void clear_solution(System.IntPtr jarg1);
        
        /// <summary>
        /// Bounds are read by an objective index and come in the same int and double split as the
        /// objective thresholds.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_solution_get_int_objective_bound")]
        public static extern long solution_get_int_objective_bound(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_solution_get_double_objective_bound")]
        public static extern double solution_get_double_objective_bound(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// Causes are read by position from 0 up to the count given by nb_causes. Each result is an
        /// int index.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_cause")]
        public static extern int cause(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_nb_causes")]
        public static extern int nb_causes(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_inconsistency_to_string")]
        public static extern int inconsistency_to_string(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        /// <summary>
        /// Phases are addressed by the index from add_phase. This check returns a bool that callers
        /// can test before using the setters below.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_check_index")]
        public static extern bool phase_check_index(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_set_optimized_objective")]
        public static extern void phase_set_optimized_objective(System.IntPtr jarg1, int jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_get_optimized_objective")]
        public static extern int phase_get_optimized_objective(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_set_iteration_limit")]
        public static extern void phase_set_iteration_limit(System.IntPtr jarg1, int jarg2, long jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_get_iteration_limit")]
        public static extern long phase_get_iteration_limit(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_set_time_limit")]
        public static extern void phase_set_time_limit(System.IntPtr jarg1, int jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_get_time_limit")]
        public static extern int phase_get_time_limit(System.IntPtr jarg1, int jarg2);
        
        /// <summary>
        /// The bool argument uses default marshaling and crosses as a four-byte value.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_set_enabled")]
        public static extern void phase_set_enabled(System.IntPtr jarg1, int jarg2, bool jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_is_enabled")]
        public static extern bool phase_is_enabled(System.IntPtr jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_phase_to_string")]
        public static extern int phase_to_string(System.IntPtr jarg1, int jarg2, System.Text.StringBuilder jarg3, int jarg4);
        
        /// <summary>
        /// Running time is an int. The iteration and move counters are long, and the percentages
        /// are double.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_running_time")]
        public static extern int stats_get_running_time(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_nb_iterations")]
        public static extern long stats_get_nb_iterations(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_nb_moves")]
        public static extern long stats_get_nb_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_nb_accepted_moves")]
        public static extern long stats_get_nb_accepted_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_nb_improving_moves")]
        public static extern long stats_get_nb_improving_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_nb_rejected_moves")]
        public static extern long stats_get_nb_rejected_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_nb_infeasible_moves")]
        public static extern long stats_get_nb_infeasible_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_percent_accepted_moves")]
        public static extern double stats_get_percent_accepted_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_percent_improving_moves")]
        public static extern double stats_get_percent_improving_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_percent_rejected_moves")]
        public static extern double stats_get_percent_rejected_moves(System.IntPtr jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_get_percent_infeasible_moves")]
        public static extern double stats_get_percent_infeasible_moves(System.IntPtr jarg1);
        
        /// <summary>
        /// stats_to_string and stats_info both fit GetStringDelegate2 and are read with CallString.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_to_string")]
        public static extern int stats_to_string(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_stats_info")]
        public static extern int stats_info(System.IntPtr jarg1, System.Text.StringBuilder jarg2, int jarg3);
        
        /// <summary>
        /// These take no native pointer and return plain ints.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_major_version")]
        public static extern int major_version();
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_minor_version")]
        public static extern int minor_version();
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_build_date")]
        public static extern int build_date();
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_version_code")]
        public static extern int version_code();
        
        /// <summary>
        /// The global text getters fit GetStringDelegate, the parameterless form, so
        /// CallString(version) and similar calls work without a solver.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_info")]
        public static extern int info(System.Text.StringBuilder jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_version")]
        public static extern int version(System.Text.StringBuilder jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_platform")]
        public static extern int platform(System.Text.StringBuilder jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_copyright")]
        public static extern int copyright(System.Text.StringBuilder jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_license_path")]
        public static extern int license_path(System.Text.StringBuilder jarg1, int jarg2);
        
        /// <summary>
        /// Takes the path as a string. The matching getter returns it through the parameterless
        /// buffer protocol.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_license_path")]
        public static extern void set_license_path(string jarg1);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_license_content")]
        public static extern int license_content(System.Text.StringBuilder jarg1, int jarg2);
        
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_license_content")]
        public static extern void set_license_content(string jarg1);
        
        /// <summary>
        /// Native code calls this hook with an error code, a message, a file name, a function name
        /// and a line number. The strings are marshaled into managed strings for the duration of
        /// the call. Cdecl matches the other hooks.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NetExceptionHook(LSErrorCode errCode, string msg, string filename, string funcname, int lineno);
        
        /// <summary>
        /// Takes no solver pointer, only the hook and an IntPtr. The delegate passed here must stay
        /// referenced for as long as the native side can call it.
        /// </summary>
        [DllImport("priletixnativenet", EntryPoint="CSharp_set_exception_callback")]
        public static extern void set_exception_callback(NetExceptionHook jarg1, System.IntPtr jarg2);
    }
}
