/*
 * Gives managed code access to a native solver and modeler library in two layers. The nested
 * Unsafe class declares the Cdecl P/Invoke entry points, and a same-named wrapper for each one
 * calls it inside try/finally and then runs CheckPendingException. Native errors arrive through
 * DefaultExceptionHandler, which the static constructor registers. The handler stores an exception
 * in a per-thread slot, and the wrapper throws it once the native call has returned. Text crosses
 * the boundary only as UTF-8 byte arrays: EncodeString and its variants build zero-terminated
 * buffers, and the RetrieveString overloads read output text with a size query followed by a fill
 * call. Any delegate handed to the native side must stay reachable for as long as native code may
 * call it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using priletix;
using priletix.modeler;

namespace priletix
{
    internal static partial class EntryPoint
    {
        #region Private classes


        // Unsafe methods
        private class Unsafe
        {
            // Such prototypes are necessary to specify how messages are marshaled.
            // Using string for messages is not possible here because null strings are
            // marshaled as empty string instead of null accessor.
            // User must use UTF8 to manage strings.

            // Solver
            #region Solver

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_solver", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsCreateSolver();

            /// <summary>
            /// Takes the raw nint that LsCreateSolver returns. Nothing at this level records
            /// whether that pointer is still live, so keeping track of it is up to the caller.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_delete_solver", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsDeleteSolver(nint solver);

            /// <summary>
            /// The state comes back as a bare int, with no enum conversion or range check at this
            /// level.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_state", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsState(nint solver);

            /// <summary>
            /// Declared void, so a failure inside the native call can reach managed code only
            /// through the registered exception callback, which the same-named wrapper checks after
            /// the call returns.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solve", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSolve(nint solver);

            /// <summary>
            /// Like LsSolve it returns nothing, so the wrapper's pending-exception check is the
            /// only way an error from this call becomes visible.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_stop", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsStop(nint solver);

            /// <summary>
            /// The filename is an [In] byte array, so the marshaler passes it to native code and
            /// never copies it back. A buffer from EncodeString fits here because it leaves a zero
            /// byte after the encoded text.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_save_environment", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSaveEnvironment(nint solver, [In] byte[] filename);

            /// <summary>
            /// Same parameter shape as LsSaveEnvironment: a solver pointer and a one-way UTF-8
            /// filename buffer.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_load_environment", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsLoadEnvironment(nint solver, [In] byte[] filename);

            /// <summary>
            /// Returns a raw native pointer. No release function for it is declared in this class.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_stats", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsStats(nint solver);

            /// <summary>
            /// Like LsStats, returns a bare pointer that has no managed owner.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_params", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsParams(nint solver);

            /// <summary>
            /// Returns a raw pointer. Every LsSolution* declaration below takes its solution
            /// argument as the same nint type, and none of them frees it.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_best_solution", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsBestSolution(nint solver);

            /// <summary>
            /// Output buffer plus size, returning an int. This shape matches
            /// GetStringDelegate1&lt;int, nint&gt;, so it can be read through RetrieveString, which
            /// first calls with a null buffer and size 0 to learn the byte count and then calls
            /// again with an array of exactly that length.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsToString(nint solver, [Out] byte[] str, int strSize);

            // Inconsistency analysis

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_compute_iis", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsComputeIis(nint solver);

            /// <summary>
            /// The index and the result are both plain ints. No range check against LsIisNbCauses
            /// happens on the managed side before the call.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_iis_cause", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsIisCause(nint solver, int causeIndex);

            /// <summary>
            /// Returns a plain int count. Nothing is cached here, so each call goes to native code.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_iis_nb_causes", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsIisNbCauses(nint solver);

            /// <summary>
            /// Read with the same size-query-then-fill protocol as LsToString.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_iis_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsIisToString(nint solver, [Out] byte[] str, int strSize);

            // Notifications

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_add_callback", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAddCallback(nint solver, int type, CallbackHook callback, nint userData);

            /// <summary>
            /// The callback is matched by function pointer, and the marshaler makes one function
            /// pointer per delegate instance. Pass the exact delegate instance that was registered,
            /// because a new delegate over the same method gets a different pointer. The bool
            /// result is marshaled as one byte.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_remove_callback", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsRemoveCallback(nint solver, int type, CallbackHook callback);

            /// <summary>
            /// Same managed name as the three-argument form but bound to a different native symbol.
            /// C# picks this overload by its extra userData argument.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_remove_callback_2", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsRemoveCallback(nint solver, int type, CallbackHook callback, nint userData);
        
            // Log
            
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_set_log_writer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSetLogWriter(nint solver, LogWriterHook writer, nint userData, int mode);
            
            #endregion

            // Phase

            #region Phase

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_add_phase", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsAddPhase(nint solver);

            /// <summary>
            /// Looks a phase up by an int id. The returned pointer is a raw address with no managed
            /// owner.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_phase", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsPhase(nint solver, int phaseId);

            /// <summary>
            /// Returns a plain int count of phases, queried from native code on each call.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_nb_phases", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsNbPhases(nint solver);

            /// <summary>
            /// Unlike the solver-level calls above, it takes a phase pointer rather than a solver
            /// pointer.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_phase_params", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsPhaseParams(nint phase);

            /// <summary>
            /// Phase text follows the size-query-then-fill protocol of LsToString.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_phase_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsPhaseToString(nint phase, [Out] byte[] str, int strSize);

            #endregion

            // Attributes set/get

            #region Attributes set/get

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_is_defined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsAttrsIsDefined(nint attrs, [In] byte[] attrName);

            /// <summary>
            /// Attribute names are passed as [In] UTF-8 byte arrays, the form EncodeString produces
            /// with a trailing zero byte. The type comes back as a bare int.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsAttrsType(nint attrs, [In] byte[] attrName);

            /// <summary>
            /// The native result is a single byte, hence MarshalAs(I1). Without it, the marshaler
            /// would read the return as a four-byte Win32 BOOL.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_get_bool", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsAttrsGetBool(nint attrs, [In] byte[] attrName);

            /// <summary>
            /// The MarshalAs(I1) on the value parameter sends the bool as a single byte, mirroring
            /// the getter.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_set_bool", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAttrsSetBool(nint attrs, [In] byte[] attrName, [MarshalAs(UnmanagedType.I1)] bool value);

            /// <summary>
            /// The int return is 32 bits wide. The 64-bit variant is LsAttrsGetLong.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_get_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsAttrsGetInt(nint attrs, [In] byte[] attrName);

            /// <summary>
            /// Writes a 32-bit int. 64-bit values go through LsAttrsSetLong.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_set_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAttrsSetInt(nint attrs, [In] byte[] attrName, int value);

            /// <summary>
            /// Bound to the native llong getter. C# long is 64 bits on every platform, the same
            /// width as a C long long.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_get_llong", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long LsAttrsGetLong(nint attrs, [In] byte[] attrName);

            /// <summary>
            /// 64-bit setter matching LsAttrsGetLong.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_set_llong", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAttrsSetLong(nint attrs, [In] byte[] attrName, long value);

            /// <summary>
            /// Doubles cross as 64-bit floating point by value, with no conversion.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_get_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double LsAttrsGetDouble(nint attrs, [In] byte[] attrName);

            /// <summary>
            /// Double setter, with the same shape as the int and long setters.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_set_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAttrsSetDouble(nint attrs, [In] byte[] attrName, double value);

            /// <summary>
            /// The attribute name goes in and the value comes out through the [Out] buffer. With
            /// two leading arguments this matches GetStringDelegate2&lt;int, nint, byte[]&gt;, so
            /// RetrieveString can read it with a size query and then a fill call.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_get_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsAttrsGetString(nint attrs, [In] byte[] attrName, [Out] byte[] str,
                                                               int strSize);

            /// <summary>
            /// Name and value are both one-way UTF-8 buffers. EncodeString turns a null string into
            /// a null array, which the marshaler passes as a null pointer rather than an empty
            /// string.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_set_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAttrsSetString(nint attrs, [In] byte[] attrName, [In] byte[] value);

            /// <summary>
            /// Text of a whole attribute set, read with the same size protocol as LsToString.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_attrs_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsAttrsToString(nint attrs, [Out] byte[] str, int strSize);

            #endregion

            // Expression operations
            #region Expression operations

            // Expressions

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_close", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsClose(nint solver);

            /// <summary>
            /// Takes only the solver pointer and returns nothing, like LsClose.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_open", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsOpen(nint solver);

            /// <summary>
            /// The bool result is one byte, hence the MarshalAs(I1).
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_is_closed", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsIsClosed(nint solver);

            // Numeric expressions

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_int_constant", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateIntConstant(nint solver, long value);

            /// <summary>
            /// Returns an int, the type the LsCreateExpression overloads take for their operands.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_double_constant", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateDoubleConstant(nint solver, double value);

            /// <summary>
            /// The delegate becomes a native function pointer that stays valid only while the
            /// delegate object is reachable. Whoever registers it must keep a reference for as long
            /// as native code may call it, as this class does for exceptionHook.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_int_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateIntExternalFunction(nint solver, IntNativeFunctionHook func,
                                                                          nint userData);

            /// <summary>
            /// Same lifetime rule as LsCreateIntExternalFunction. The hook returns a double instead
            /// of a long.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_double_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateDoubleExternalFunction(nint solver, DoubleNativeFunctionHook func,
                                                                             nint userData);

            /// <summary>
            /// Takes an ArrayNativeFunctionHook, whose extra result pointer carries the output in
            /// place of a return value.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_int_array_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateIntArrayExternalFunction(nint solver, ArrayNativeFunctionHook func,
                                                                               nint userData);

            /// <summary>
            /// Shares the ArrayNativeFunctionHook type with the int-array form. Only the native
            /// symbol differs.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_double_array_external_function", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateDoubleArrayExternalFunction(nint solver,
                                                                                  ArrayNativeFunctionHook func,
                                                                                  nint userData);

            // Operator expressions
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_expression", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateExpression(nint solver, int op);

            /// <summary>
            /// One-operand form. C# chooses among the LsCreateExpression overloads by argument
            /// count, and each overload binds to a different native symbol.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_expression_1", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateExpression(nint solver, int op, int op1);

            /// <summary>
            /// Two-operand form of the same overload set.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_expression_2", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateExpression(nint solver, int op, int op1, int op2);

            /// <summary>
            /// Three-operand form. Larger operand counts go through the array overload below.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_expression_3", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateExpression(nint solver, int op, int op1, int op2, int op3);

            /// <summary>
            /// The int array is passed as a pointer to its first element, and nbOperands tells
            /// native code how many ints to read. nbOperands must therefore not exceed
            /// operands.Length.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_expression_n", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsCreateExpression(nint solver, int op, int[] operands, int nbOperands);

            // Expressions management

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_nb_expressions", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsNbExpressions(nint solver);

            /// <summary>
            /// Counts are plain ints fetched from native state on each call. Nothing is cached
            /// here.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_nb_constraints", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsNbConstraints(nint solver);

            /// <summary>
            /// Plain int count, fetched on each call.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_nb_objectives", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsNbObjectives(nint solver);

            /// <summary>
            /// Plain int count, fetched on each call.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_nb_decisions", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsNbDecisions(nint solver);

            /// <summary>
            /// Takes only the solver pointer, unlike LsExprNbOperands, which counts for a single
            /// expression.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_nb_operands", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsNbOperands(nint solver);

            /// <summary>
            /// Takes a position in the constraint list and returns an int expression id. Positions
            /// and expression ids are both ints, so swapping one for the other still compiles.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_constraint", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsConstraint(nint solver, int constraintPos);

            /// <summary>
            /// Adds by expression id, whereas LsRemoveConstraint removes by position.
            /// LsRemoveConstraintWithExpr is the removal that takes an id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_add_constraint", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAddConstraint(nint solver, int exprId);

            /// <summary>
            /// Removal by position, not by expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_remove_constraint", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsRemoveConstraint(nint solver, int constraintPos);

            /// <summary>
            /// Removal by expression id, the counterpart of LsRemoveConstraint.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_remove_constraint_with_expr", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsRemoveConstraintWithExpr(nint solver, int exprId);

            /// <summary>
            /// Lookup by position that returns an expression id, like LsConstraint.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_objective", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsObjective(nint solver, int objectivePos);

            /// <summary>
            /// The direction comes back as a bare int, the same type LsAddObjective takes.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_objective_direction", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsObjectiveDirection(nint solver, int objectivePos);

            /// <summary>
            /// The direction is passed as a bare int, with no enum check at this level.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_add_objective", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsAddObjective(nint solver, int exprId, int direction);

            /// <summary>
            /// Removal by objective position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_remove_objective", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsRemoveObjective(nint solver, int objectivePos);

            /// <summary>
            /// Lookup by decision position that returns an int expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_decision", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsDecision(nint solver, int decisionPos);

            /// <summary>
            /// Looks up an expression by a UTF-8 name buffer and returns its int id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expression_with_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExpressionWithName(nint solver, [In] byte[] name);

            // Expression accessors
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_is_objective", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsExprIsObjective(nint solver, int exprId);

            /// <summary>
            /// One-byte bool result, like LsExprIsObjective.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_is_decision", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsExprIsDecision(nint solver, int exprId);

            /// <summary>
            /// One-byte bool result, like the other classification queries.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_is_constraint", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsExprIsConstraint(nint solver, int exprId);

            /// <summary>
            /// Returns the operator code as a bare int. LsCheckOperator takes an expected code of
            /// the same int type.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_operator", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExprOperator(nint solver, int exprId);

            /// <summary>
            /// Type and subtype are separate ints. LsCheckExprType and LsCheckExprSubType each take
            /// an expectedTypes int.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExprType(nint solver, int exprId);

            /// <summary>
            /// Subtype as a bare int, queried separately from the type.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_subtype", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExprSubType(nint solver, int exprId);

            /// <summary>
            /// Returns a raw pointer for one expression. The LsAttrs* declarations take their attrs
            /// argument as the same nint type.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_attrs", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsExprAttrs(nint solver, int exprId);

            /// <summary>
            /// Operand count for a single expression, as a plain int.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_nb_operands", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExprNbOperands(nint solver, int exprId);

            /// <summary>
            /// Reads the expression id stored at an operand position. Both are ints.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_operand", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExprOperand(nint solver, int exprId, int operandPos);

            /// <summary>
            /// Replaces the operand at a position with another expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_set_operand", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsExprSetOperand(nint solver, int exprId, int operandPos, int operandId);

            /// <summary>
            /// Appends a single operand id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_add_operand", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsExprAddOperand(nint solver, int exprId, int operandId);

            /// <summary>
            /// Same array-plus-count contract as the n-ary LsCreateExpression: nbOperands must not
            /// exceed operands.Length.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_add_operands", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsExprAddOperands(nint solver, int exprId, int[] operands, int nbOperands);

            /// <summary>
            /// Has an extra exprId before the buffer, which matches GetStringDelegate2&lt;int,
            /// nint, int&gt; for RetrieveString.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExprName(nint solver, int exprId, [Out] byte[] str, int strSize);

            /// <summary>
            /// The name is a one-way UTF-8 buffer. EncodeStringNoNull is the encoder here that
            /// rejects embedded NUL characters.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_set_name", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsExprSetName(nint solver, int exprId, [In] byte[] name);

            /// <summary>
            /// Per-expression text, read with the size protocol of LsToString.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_expr_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsExprToString(nint solver, int exprId, [Out] byte[] str, int strSize);

            /// <summary>
            /// Whole-model text, read the same way.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_model_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsModelToString(nint solver, [Out] byte[] str, int strSize);

            // Objective threshold accessors
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_int_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long LsIntObjectiveThreshold(nint solver, int objectivePos);

            /// <summary>
            /// Double counterpart of LsIntObjectiveThreshold, which returns a 64-bit long.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_double_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double LsDoubleObjectiveThreshold(nint solver, int objectivePos);

            /// <summary>
            /// Threshold set by objective position, as a 64-bit long.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_set_int_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSetIntObjectiveThreshold(nint solver, int objectivePos, long threshold);

            /// <summary>
            /// Double form of the threshold setter.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_set_double_objective_threshold", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSetDoubleObjectiveThreshold(nint solver, int objectivePos, double threshold);
            
            // User functions accessors
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_create_evaluation_point", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsCreateEvaluationPoint(nint solverPtr, int funcId);

            /// <summary>
            /// The count is scoped to one funcId.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_nb_evaluation_points", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsNbEvaluationPoints(nint solverPtr, int funcId);

            /// <summary>
            /// Returns a raw pointer for one evaluation point, chosen by function id and position.
            /// No release function is declared here.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_evaluation_point", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsGetEvaluationPoint(nint solverPtr, int funcId, int evalPos);

            #endregion

            // Solution operations
            #region Solution operations

            // Solution accessors
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_status", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsSolutionStatus(nint solution);

            /// <summary>
            /// Takes the solution pointer rather than the solver, as do all the LsSolution* calls.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_clear", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSolutionClear(nint solution);

            /// <summary>
            /// One-byte bool result for one expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_is_violated", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsSolutionIsViolated(nint solution, int exprId);

            /// <summary>
            /// One-byte bool result, with the same shape as LsSolutionIsViolated.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_is_undefined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsSolutionIsUndefined(nint solution, int exprId);

            /// <summary>
            /// Objective bounds are addressed by objective position, not by expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_int_objective_bound", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long LsSolutionIntObjectiveBound(nint solution, int objectivePos);

            /// <summary>
            /// Double form of the bound query, also by objective position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_double_objective_bound", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double LsSolutionDoubleObjectiveBound(nint solution, int objectivePos);

            /// <summary>
            /// The gap comes back as a double, by objective position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_objective_gap", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double LsSolutionObjectiveGap(nint solution, int objectivePos);

            /// <summary>
            /// Values are read by expression id. The int form returns a 64-bit long.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_int_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long LsSolutionIntValue(nint solution, int exprId);

            /// <summary>
            /// Double value by expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_double_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double LsSolutionDoubleValue(nint solution, int exprId);

            /// <summary>
            /// Returns the LSInterval struct by value, so the managed struct layout must match the
            /// native one.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_interval_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern LSInterval LsSolutionIntervalValue(nint solution, int exprId);

            /// <summary>
            /// Returns a raw buffer pointer. The LsBuffer* functions take their buffer argument as
            /// the same nint type.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_buffer_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsSolutionBufferValue(nint solution, int exprId);

            /// <summary>
            /// Writes a 64-bit long for one expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_set_int_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSolutionSetIntValue(nint solution, int exprId, long value);

            /// <summary>
            /// Double setter by expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_set_double_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSolutionSetDoubleValue(nint solution, int exprId, double value);

            /// <summary>
            /// LSInterval is passed by value, under the same layout rule as
            /// LsSolutionIntervalValue.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_set_interval_value", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSolutionSetIntervalValue(nint solution, int exprId, LSInterval value);

            /// <summary>
            /// Clears the collection held by one expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_collection_clear", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSolutionCollectionClear(nint solution, int exprId);

            /// <summary>
            /// Adds one 64-bit value to the collection of an expression id.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_solution_collection_add", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsSolutionCollectionAdd(nint solution, int exprId, long val);

            /// <summary>
            /// Takes the interval by value, not by pointer, and writes text with the size protocol
            /// of LsToString. As a GetStringDelegate1&lt;int, LSInterval&gt; it fits
            /// RetrieveString.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_interval_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsIntervalToString(LSInterval interval, [Out] byte[] str, int strSize);

            // Buffer accessors

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_count", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsBufferCount(nint buffer);

            /// <summary>
            /// Element type at one position, as a bare int. LsCheckBufferType takes an
            /// expected-type int for the same position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_type", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsBufferType(nint buffer, int pos);

            /// <summary>
            /// One-byte bool result for one position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_is_undefined", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsBufferIsUndefined(nint buffer, int pos);

            /// <summary>
            /// 64-bit integer read at a position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_get_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern long LsBufferGetInt(nint buffer, int pos);

            /// <summary>
            /// Double read at a position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_get_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern double LsBufferGetDouble(nint buffer, int pos);

            /// <summary>
            /// Interval returned by value, under the same layout rule as elsewhere.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_get_interval", CallingConvention = CallingConvention.Cdecl)]
            internal static extern LSInterval LsBufferGetInterval(nint buffer, int pos);

            /// <summary>
            /// Returns a nested buffer pointer, which can itself be passed to every LsBuffer* call.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_get_buffer", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsBufferGetBuffer(nint buffer, int pos);

            /// <summary>
            /// Membership test with a one-byte bool result.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_contains_int", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsBufferContainsInt(nint buffer, long value);

            /// <summary>
            /// Double membership test, with the same one-byte result.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_contains_double", CallingConvention = CallingConvention.Cdecl)]
            [return: MarshalAs(UnmanagedType.I1)]
            internal static extern bool LsBufferContainsDouble(nint buffer, double value);

            /// <summary>
            /// The long[] is passed as a pointer to its first element and native code writes
            /// through it. size tells native code how many slots to fill, so it must not exceed
            /// output.Length. Arrays of blittable types are pinned, so the writes land in the
            /// managed array itself.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_copy_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferCopyInt(nint buffer, long[] output, int size);

            /// <summary>
            /// Same pinning and size rule as LsBufferCopyInt, for a double[].
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_copy_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferCopyDouble(nint buffer, double[] output, int size);

            /// <summary>
            /// Buffer text, read with the size protocol of LsToString.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_to_string", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsBufferToString(nint buffer, [Out] byte[] str, int strSize);

            /// <summary>
            /// Appends a 64-bit value.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_add_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferAddInt(nint buffer, long value);

            /// <summary>
            /// Appends a double.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_add_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferAddDouble(nint buffer, double value);

            /// <summary>
            /// Overwrites the value at a position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_set_int", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferSetInt(nint buffer, int pos, long value);

            /// <summary>
            /// Overwrites the double at a position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_set_double", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferSetDouble(nint buffer, int pos, double value);

            /// <summary>
            /// Writes an interval by value at a position.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_set_interval", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferSetInterval(nint buffer, int pos, LSInterval value);

            /// <summary>
            /// Takes only the buffer pointer and returns nothing.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_buffer_clear", CallingConvention = CallingConvention.Cdecl)]
            internal static extern void LsBufferClear(nint buffer);

            #endregion

            // Versions and globals

            #region Versions and globals

            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_version_code", CallingConvention = CallingConvention.Cdecl)]
            internal static extern int LsVersionCode();

            /// <summary>
            /// Takes no solver argument, so the returned pointer is not tied to any solver
            /// instance.
            /// </summary>
            [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_globals", CallingConvention = CallingConvention.Cdecl)]
            internal static extern nint LsGlobals();

            #endregion

            // Unsafe C# Check

            #region Unsafe C# Check


			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_paused_or_stopped", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckPausedOrStopped(nint solver);

			/// <summary>
			/// Check entry points answer with a one-byte bool. Any error they report through the
			/// exception callback is thrown by the wrapper instead of being returned.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_modeling_or_stopped", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckModelingOrStopped(nint solver);

			/// <summary>
			/// Solver-only check, with a one-byte bool result.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_not_running", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckNotRunning(nint solver);

			/// <summary>
			/// Solver-only check, with a one-byte bool result.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_modeling", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckModeling(nint solver);

			/// <summary>
			/// Solver-only check, with a one-byte bool result.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_stopped", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckStopped(nint solver);

			/// <summary>
			/// Checks one int expression id, with a one-byte bool result.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_expr_index", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckExprIndex(nint solver, int exprId);

			/// <summary>
			/// The expected type is passed as a single int value.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_expr_type", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckExprType(nint solver, int exprId, int expectedTypes);

			/// <summary>
			/// Subtype counterpart of LsCheckExprType, also with one int for the expected value.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_expr_subtype", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckExprSubType(nint solver, int exprId, int expectedTypes);

			/// <summary>
			/// Works on a buffer position rather than an expression id.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_buffer_type", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckBufferType(nint buffer, int pos, int expectedTypes);

			/// <summary>
			/// Compares the expression's operator with one expected int code.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_check_operator", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LsCheckOperator(nint solver, int exprId, int expectedOperator);


			#endregion

			// Modeler

			#region Modeler

			// Modeler

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_modeler", CallingConvention = CallingConvention.Cdecl)]
			internal static extern nint LspCreateModeler();

			/// <summary>
			/// Takes the pointer from LspCreateModeler. As with LsDeleteSolver, nothing here tracks
			/// whether that pointer is still live.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_delete_modeler", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspDeleteModeler(nint modeler);

			/// <summary>
			/// The writer and flusher delegates become native function pointers, and both must stay
			/// reachable while the modeler may use them. fd is passed through as a plain int.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_set_std_stream", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspSetStdStream(nint modeler, int fd, StreamWriterHook writer,
				StreamFlusherHook flusher, nint userData);

			// Module

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_module", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateModule(nint modeler, [In] byte[] moduleName);

			/// <summary>
			/// Module calls return LSPData by value, so its managed layout must match the native
			/// struct.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_get_module", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspGetModule(nint modeler, [In] byte[] moduleName);

			/// <summary>
			/// The path is a one-way UTF-8 buffer. The call returns LSPData like the other module
			/// calls.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_add_module_lookup_path", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspAddModuleLookupPath(nint modeler, [In] byte[] path);

			/// <summary>
			/// Takes only the modeler pointer.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_clear_module_lookup_paths", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspClearModuleLookupPaths(nint modeler);

			/// <summary>
			/// Takes two one-way UTF-8 buffers, the module name and the filename.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_load_module_from_file", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspLoadModule(nint modeler, [In] byte[] moduleName, [In] byte[] filename);

			/// <summary>
			/// Takes a module pointer rather than the modeler, plus a UTF-8 variable name.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_module_get", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspModuleGet(nint module, [In] byte[] varName);

			/// <summary>
			/// The LSPData value is passed by value alongside the UTF-8 name.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_module_set", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspModuleSet(nint module, [In] byte[] varName, LSPData data);

			/// <summary>
			/// args and strSize form one buffer and its byte count. That is the shape
			/// EncodeStringsNoNull returns: zero-separated UTF-8 strings plus the total number of
			/// bytes written.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_module_run", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspModuleRun(nint module, nint solverRef, [In] byte[] args, int strSize);

			/// <summary>
			/// Same argument-buffer shape as LspModuleRun, without the solver reference.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_module_run_main", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspModuleRunMain(nint module, [In] byte[] args, int strSize);

			// Map

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_map", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateMap(nint modeler);

			/// <summary>
			/// LSPData keys are passed by value, and the bool result is one byte.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_map_is_defined", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspMapIsDefined(nint map, LSPData key);

			/// <summary>
			/// Key in and value out, both as LSPData by value.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_map_get", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspMapGet(nint map, LSPData key);

			/// <summary>
			/// Key and value are both passed by value.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_map_set", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspMapSet(nint map, LSPData key, LSPData value);

			/// <summary>
			/// Takes one LSPData, without a key.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_map_add", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspMapAdd(nint map, LSPData data);

			/// <summary>
			/// Takes only the map pointer.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_map_clear", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspMapClear(nint map);

			/// <summary>
			/// The count comes back as a 64-bit long.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_map_count", CallingConvention = CallingConvention.Cdecl)]
			internal static extern long LspMapCount(nint map);

			// Solver

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_solver", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateSolver(nint modeler);

			/// <summary>
			/// Takes a handle reference and returns nothing.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_solver_reset", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspSolverReset(nint handleRef);

			/// <summary>
			/// Returns LSPData by value for a handle reference.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_solver_handle", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspSolverHandle(nint handleRef);

			// Expression

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_expr", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateExpr(nint handleRef, int exprId);

			/// <summary>
			/// Returns an int index, the same int type LspCreateExpr takes for its exprId.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_expr_index", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspExprIndex(nint exprRef);

			/// <summary>
			/// Returns LSPData by value for an expression reference.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_expr_handle", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspExprHandle(nint exprRef);

			// Handle

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_handle_solver", CallingConvention = CallingConvention.Cdecl)]
			internal static extern nint LspHandleSolver(nint handleRef);

			// String

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_string_2", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateString(nint modeler, [In] byte[] str, int strSize);

			/// <summary>
			/// Read side of modeler strings. destSize is the buffer length, and the shape matches
			/// GetStringDelegate1&lt;int, nint&gt; for RetrieveString.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_string", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspGetString(nint strRef, [Out] byte[] str, int destSize);

			// Function

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_function", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateFunction(nint modeler, [In] byte[] funcName, LSPFunctionHook function,
				nint userData);

			/// <summary>
			/// SizeParamIndex = 2 points at nbArgs, the third parameter counting from zero. Native
			/// code reads nbArgs elements, so nbArgs must not exceed args.Length.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_function_call", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspFunctionCall(nint function,
				[MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] LSPData[] args, int nbArgs);

			/// <summary>
			/// Function name, read with the size protocol used throughout.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_function_name", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspFunctionName(nint function, [Out] byte[] str, int destSize);

			// Iterator

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_create_iterator", CallingConvention = CallingConvention.Cdecl)]
			internal static extern LSPData LspCreateIterator(nint map);

			/// <summary>
			/// key and value are passed by reference, so native code writes the entry into the
			/// caller's LSPData variables. The bool result is one byte.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_iterator_next", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspIteratorNext(nint iterator, ref LSPData key, ref LSPData value);

			// Ref

			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_inc_ref", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspIncRef(nint refValue);

			/// <summary>
			/// Takes the same raw nint shape as LspIncRef.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_dec_ref", CallingConvention = CallingConvention.Cdecl)]
			internal static extern void LspDecRef(nint refValue);

			/// <summary>
			/// The type comes back as a bare int.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_type", CallingConvention = CallingConvention.Cdecl)]
			internal static extern int LspType(nint typeRef);

			/// <summary>
			/// One-byte bool result against one expected int type.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_check_type", CallingConvention = CallingConvention.Cdecl)]
			[return : MarshalAs(UnmanagedType.I1)]
			internal static extern bool LspCheckType(nint typeRef, int expectedType);

			/// <summary>
			/// Returns the modeler pointer for a given reference value.
			/// </summary>
			[DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "lsp_ref_modeler", CallingConvention = CallingConvention.Cdecl)]
			internal static extern nint LspRefModeler(nint refValue);
			#endregion

        }

        #endregion


        #region Callback declarations
        // Callbacks
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CallbackHook(nint solver, LSCallbackType type, nint userData);

        /// <summary>
        /// SizeParamIndex = 2 refers to length. When native code calls back, the marshaler builds a
        /// managed array of exactly length bytes, which DecodeString(message, length) turns into
        /// text.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void LogWriterHook(nint solver, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] message, int length, nint userData);

        /// <summary>
        /// Unlike the byte-array hooks, the text arguments here are LPStr strings converted by the
        /// marshaler. externalData and userData arrive as raw pointers, and DefaultExceptionHandler
        /// treats a nonzero externalData as a GCHandle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ExceptionHook(LSErrorCode errCode, [MarshalAs(UnmanagedType.LPStr)] string msg, [MarshalAs(UnmanagedType.LPStr)] string fileName, [MarshalAs(UnmanagedType.LPStr)] string funcName, int lineNo, nint externalData, nint userData);

        // Native
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate long IntNativeFunctionHook(nint solver, nint buffer, nint userData);

        /// <summary>
        /// Native code passes the solver and an argument buffer pointer, and the returned long is
        /// the function's value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate double DoubleNativeFunctionHook(nint solver, nint buffer, nint userData);

        /// <summary>
        /// Returns nothing, because the output goes through the result pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ArrayNativeFunctionHook(nint solver, nint buffer, nint result, nint userData);
        
        // Modeler
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StreamWriterHook(nint modeler, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] message, int length, nint userData);

        /// <summary>
        /// Has no message parameter, only the modeler and userData.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void StreamFlusherHook(nint modeler, nint userData);

        /// <summary>
        /// SizeParamIndex = 2 is nbArgs, so the marshaler copies nbArgs LSPData values into a new
        /// managed array for the callee. The returned LSPData goes back by value.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate LSPData LSPFunctionHook(nint modeler, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] LSPData[] args, int nbArgs, nint userData);

        // String retrieval
        internal delegate TR GetStringDelegate0<TR>(byte[] builder, int size);

        /// <summary>
        /// For entry points with one leading argument, such as LsToString(solver, ...). TR is the
        /// int byte count.
        /// </summary>
        internal delegate TR GetStringDelegate1<TR, T1>(T1 arg1, byte[] builder, int size);

        /// <summary>
        /// For two leading arguments, as in LsExprName(solver, exprId, ...) or
        /// LsAttrsGetString(attrs, name, ...).
        /// </summary>
        internal delegate TR GetStringDelegate2<TR, T1, T2>(T1 arg1, T2 arg2, byte[] builder, int size);

        #endregion
        #region Private attributes

        /// <summary>
        /// Dynamic library name.
        /// </summary>
        internal const string LIBRARY_NAME = "priletix130";

        /// <summary>
        /// Strict UTF-8 shared by every encode and decode here. It is assigned in the static
        /// constructor, so it is set before any method of this class runs.
        /// </summary>
        internal static readonly System.Text.Encoding UTF8;

        #endregion

        #region Static constructor

        /// <summary>
        /// Runs once, before the first use of any static member of EntryPoint, so the encoding and
        /// the exception callback are in place before any wrapper reaches native code.
        /// </summary>
        static EntryPoint()
        {
            // UTF8 that throws ArgumentException upon encoding error.
            UTF8 = new UTF8Encoding(false, true);
            // Set exception callback to get native exception
            exceptionHook = DefaultExceptionHandler;
            // exceptionHook was stored in its static field first, so the delegate stays reachable
            // for the life of the process. userData is zero, and DefaultExceptionHandler never
            // reads it.
            SetExceptionCallback(exceptionHook, IntPtr.Zero);
        }

        #endregion

        #region Strings encoding logic (internally in UTF-8)

        internal static byte[] EncodeStringNoNull(string str)
        {
            // A null string passes this check and becomes a null array below. An embedded '\0' is
            // rejected because it could not be told apart from the zero byte EncodeString leaves
            // after the text.
            if (str != null && str.IndexOf('\0') != -1)
            {
                throw new LSException(0, "EntryPoint", 0, "EncodeStringNoNull", "String contains an unauthorized NULL character");
            }
            // From here, EncodeString handles the null and non-null cases alike.
            return EncodeString(str);
        }

        /// <summary>
        /// Packs several strings into one buffer, each string's UTF-8 bytes followed by a single
        /// zero byte, and reports through nbBytes how many bytes were written. For example, ["ab",
        /// "c"] becomes a, b, 0, c, 0 with nbBytes 5, and the rest of the array stays zero. An
        /// empty sequence gives an empty array and nbBytes 0.
        /// </summary>
        internal static byte[] EncodeStringsNoNull(IEnumerable<string> strs, out int nbBytes)
        {
            // First pass: reject bad entries and add up a worst-case size, including one separator
            // byte per string.
            int maxNbBytes = 0;
            // strs is enumerated twice, so it must yield the same strings both times: the buffer
            // is sized from this first pass.
            foreach (string cc in strs)
            {
                // Unlike EncodeStringNoNull, a null entry is an error here, because a null cannot
                // be represented inside one packed buffer.
                if (cc == null || cc.IndexOf('\0') != -1)
                {
                	throw new LSException(0, "EntryPoint", 0, "EncodeStringsNoNull", "One of the strings is null or contains an unauthorized NULL character");
                }
                // GetMaxByteCount bounds the encoded length of cc.Length characters, and the + 1
                // reserves the zero separator.
                maxNbBytes += UTF8.GetMaxByteCount(cc.Length) + 1;
            }
            // A new array is zero-filled, so every byte GetBytes skips is already the zero
            // separator.
            byte[] bytes = new byte[maxNbBytes];
            // nbBytes serves as both the write offset and the running total.
            nbBytes = 0;
            // Second pass: each GetBytes writes at offset nbBytes and returns its count, and
            // adding 1 steps over a zero byte left as separator. An empty string contributes only
            // that zero byte.
            foreach (string cc in strs)
                nbBytes += UTF8.GetBytes(cc, 0, cc.Length, bytes, nbBytes) + 1;
            // The array is usually longer than nbBytes, and only its first nbBytes bytes are
            // meaningful.
            return bytes;
        }

        /// <summary>
        /// Convenience overload for callers that need only the buffer, not its encoded length.
        /// </summary>
        internal static byte[] EncodeString(string str) { int nbBytes; return EncodeString(str, out nbBytes); }
        /// <summary>
        /// Returns null for null input. Otherwise it returns an array with at least one zero byte
        /// after the encoded text, and nbBytes is the text length without that terminator. For
        /// example, "é" encodes to 2 bytes, so nbBytes is 2 and bytes[2] is zero.
        /// </summary>
        internal static byte[] EncodeString(string str, out int nbBytes)
        {
            if (str != null)
            {
                // Sizing by the worst case avoids a separate counting pass, but the array may be
                // much longer than the encoded text.
                int maxNbBytes = UTF8.GetMaxByteCount(str.Length);
                // Add extra room for terminating null character
                byte[] bytes = new byte[maxNbBytes + 1];
                // Throws an ArgumentException-derived exception on an unpaired surrogate, because
                // UTF8 was built to throw on invalid input.
                nbBytes = UTF8.GetBytes(str, 0, str.Length, bytes, 0);
                return bytes;
            }
            // A null input maps to a null array and length 0, which the marshaler passes as a null
            // pointer.
            nbBytes = 0;
            return null;
        }

        internal static string DecodeString(byte[] str, int nbBytes)
        {
            // Decodes exactly nbBytes from the start. Invalid UTF-8 throws rather than being
            // replaced, because UTF8 was built with throwOnInvalidBytes set.
            return UTF8.GetString(str, 0, nbBytes);
        }

        /// <summary>
        /// Reads native text in two calls. The first, with a null buffer and size 0, returns the
        /// byte count; the second fills an array of exactly that size, which is then decoded whole.
        /// For example, if the first call returns 5, a 5-byte array is filled and all 5 bytes
        /// become the string.
        /// </summary>
        internal static string RetrieveString(GetStringDelegate0<int> stringDelegate)
        {
            var size = stringDelegate(null, 0);
            // A zero count means empty text, and the second call is skipped.
            if (size == 0)
                return String.Empty;
            var str = new byte[size];
            // The count this second call returns is ignored, so the text must not change between
            // the two calls.
            stringDelegate(str, size);
            return UTF8.GetString(str, 0, size);
        }

        /// <summary>
        /// Same protocol with one leading argument passed unchanged to both calls, as in
        /// RetrieveString(LsToString, solver).
        /// </summary>
        internal static string RetrieveString<T1>(GetStringDelegate1<int, T1> stringDelegate, T1 arg1)
        {
            var size = stringDelegate(arg1, null, 0);
            // Zero again short-circuits to String.Empty without a fill call.
            if (size == 0)
                return String.Empty;
            var str = new byte[size];
            stringDelegate(arg1, str, size);
            return UTF8.GetString(str, 0, size);
        }


        /// <summary>
        /// Two leading arguments, both passed unchanged to the size query and to the fill call, as
        /// in RetrieveString(LsExprName, solver, exprId).
        /// </summary>
        internal static string RetrieveString<T1, T2>(GetStringDelegate2<int, T1, T2> stringDelegate, T1 arg1, T2 arg2)
        {
            var size = stringDelegate(arg1, arg2, null, 0);
            // Zero again short-circuits to String.Empty without a fill call.
            if (size == 0)
                return String.Empty;
            var str = new byte[size];
            stringDelegate(arg1, arg2, str, size);
            return UTF8.GetString(str, 0, size);
        }

        #endregion


        #region Exception handling with C#

        /// <summary>
        /// Called directly rather than through a wrapper, because it installs the handler that
        /// every wrapper's CheckPendingException depends on.
        /// </summary>
        [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_set_exception_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void SetExceptionCallback(ExceptionHook callback, nint userData);

        /// <summary>
        /// exdata must be zero or a GCHandle.ToIntPtr value whose target is an Exception.
        /// DefaultExceptionHandler casts that target to Exception and frees the handle, so each
        /// such handle can be passed only once.
        /// </summary>
        [DllImport(EntryPoint.LIBRARY_NAME, EntryPoint = "ls_interrupt", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void Interrupt([In] byte[] reason, nint exdata);

        // This delegate is statically allocated to prevent garbage collector from
        // recovering it before being actually called.
        private static readonly ExceptionHook exceptionHook; 

        // Thread static exception if exception not throwable from a C# callback
        [ThreadStatic] private static Exception PendingException;

        /// <summary>
        /// Called by the engine when it reports an error. The managed exception that a callback
        /// handed to Interrupt comes back through externalData; otherwise the report becomes an
        /// LSException. Either is thrown once the native call returns.
        /// </summary>
        private static void DefaultExceptionHandler(LSErrorCode errCode, string msg, string fileName, string funcName, int lineNo, nint externalData, nint userData)
        {
            // Everything is caught and stored, so no managed exception propagates back into the
            // native code that invoked this callback.
            try
            {
                // A nonzero externalData is taken to be a GCHandle pointer.
                if (externalData != IntPtr.Zero)
                {
                    var gcHandle = GCHandle.FromIntPtr(externalData);
                    // This overwrites any exception still pending on this thread, so only the
                    // latest report gets thrown.
                    PendingException = (Exception)gcHandle.Target;
                    // Freeing here makes each handle single-use.
                    gcHandle.Free();
                }
                else
                {
                    // The native code, file, line, function and message are copied into a new
                    // LSException.
                    PendingException = new LSException((int)errCode, fileName, lineNo, funcName, msg);
                }
            }
            catch (Exception exception)
            {
                // If unwrapping fails, that failure becomes the pending exception instead.
                PendingException = exception;
            }
        }

        // Shutcut methods

        private static void CheckPendingException()
        {
            // PendingException is thread-static, so this sees only an exception recorded on the
            // calling thread.
            if (PendingException != null)
            {
                var exc = PendingException;
                // The slot is cleared before throwing, so the next wrapper does not throw the same
                // exception again.
                PendingException = null;
                // ExceptionDispatchInfo rethrows the stored exception with its original stack
                // trace rather than resetting it.
                ExceptionDispatchInfo.Capture(exc).Throw();
            }
        }

        #endregion


        #region External function wrappers
        // External methods

        // Solver

        internal static nint LsCreateSolver()
        {
            // Every wrapper below has this shape: the native call runs inside try, and the finally
            // block throws any exception the callback stored during it. A pending exception
            // replaces the return value, and it also replaces any exception the call itself threw.
            try
            {
                // Reaching this method runs the static constructor first if it has not run yet, so
                // the exception callback is registered before the first native call.
                return Unsafe.LsCreateSolver();
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// An error reported while this runs surfaces through the same finally check as for any
        /// other wrapper.
        /// </summary>
        internal static void LsDeleteSolver(nint solver)
        {
            try
            {
                Unsafe.LsDeleteSolver(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The bare int state is returned unchanged unless an exception is pending.
        /// </summary>
        internal static int LsState(nint solver)
        {
            try
            {
                return Unsafe.LsState(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Whatever DefaultExceptionHandler stored while the native call ran is thrown here after
        /// it returns. Nothing is thrown from inside the native frames.
        /// </summary>
        internal static void LsSolve(nint solver)
        {
            try
            {
                Unsafe.LsSolve(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsStop(nint solver)
        {
            try
            {
                Unsafe.LsStop(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// filename is forwarded unchanged, so encoding and NUL checks must happen before this
        /// call, for example through EncodeStringNoNull.
        /// </summary>
        internal static void LsSaveEnvironment(nint solver, byte[] filename)
        {
            try
            {
                Unsafe.LsSaveEnvironment(solver, filename);
            }
            finally
            {
                CheckPendingException();
            }
        }
        internal static void LsLoadEnvironment(nint solver, byte[] filename)
        {
            try
            {
                Unsafe.LsLoadEnvironment(solver, filename);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The raw pointer is passed back without any managed wrapping.
        /// </summary>
        internal static nint LsStats(nint solver)
        {
            try
            {
                return Unsafe.LsStats(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static nint LsParams(nint solver)
        {
            try
            {
                return Unsafe.LsParams(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Like LsStats, the pointer is returned as is.
        /// </summary>
        internal static nint LsBestSolution(nint solver)
        {
            try
            {
                return Unsafe.LsBestSolution(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Fits GetStringDelegate1&lt;int, nint&gt;, so RetrieveString can use it, and each of the
        /// two calls it makes is checked for a pending exception separately.
        /// </summary>
        internal static int LsToString(nint solver, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsToString(solver, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsComputeIis(nint solver)
        {
            try
            {
                Unsafe.LsComputeIis(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// No bounds check on causeIndex happens before forwarding.
        /// </summary>
        internal static int LsIisCause(nint solver, int causeIndex)
        {
            try
            {
                return Unsafe.LsIisCause(solver, causeIndex);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsIisNbCauses(nint solver)
        {
            try
            {
                return Unsafe.LsIisNbCauses(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Also fits GetStringDelegate1&lt;int, nint&gt; for RetrieveString.
        /// </summary>
        internal static int LsIisToString(nint solver, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsIisToString(solver, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// callback is forwarded as is and no reference to it is kept here, so the caller must hold
        /// the delegate for as long as it stays registered.
        /// </summary>
        internal static void LsAddCallback(nint solver, int type, CallbackHook callback, nint userData)
        {
            try
            {
                Unsafe.LsAddCallback(solver, type, callback, userData);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The caller must supply the same delegate instance it passed to LsAddCallback.
        /// </summary>
        internal static bool LsRemoveCallback(nint solver, int type, CallbackHook callback)
        {
            try
            {
                return Unsafe.LsRemoveCallback(solver, type, callback);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The userData-matching overload also needs the registered delegate instance.
        /// </summary>
        internal static bool LsRemoveCallback(nint solver, int type, CallbackHook callback, nint userData)
        {
            try
            {
                return Unsafe.LsRemoveCallback(solver, type, callback, userData);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// writer is not stored here either, so it must stay reachable while native code may log
        /// through it.
        /// </summary>
        internal static void LsSetLogWriter(nint solver, LogWriterHook writer, nint userData, int mode)
        {
            try
            {
                Unsafe.LsSetLogWriter(solver, writer, userData, mode);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The new phase pointer is returned raw.
        /// </summary>
        internal static nint LsAddPhase(nint solver)
        {
            try
            {
                return Unsafe.LsAddPhase(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static nint LsPhase(nint solver, int phaseId)
        {
            try
            {
                return Unsafe.LsPhase(solver, phaseId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsNbPhases(nint solver)
        {
            try
            {
                return Unsafe.LsNbPhases(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static nint LsPhaseParams(nint phase)
        {
            try
            {
                return Unsafe.LsPhaseParams(phase);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Phase pointer first, so it fits GetStringDelegate1&lt;int, nint&gt; for RetrieveString.
        /// </summary>
        internal static int LsPhaseToString(nint phase, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsPhaseToString(phase, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// attrName is forwarded as an already encoded buffer.
        /// </summary>
        internal static bool LsAttrsIsDefined(nint attrs, byte[] attrName)
        {
            try
            {
                return Unsafe.LsAttrsIsDefined(attrs, attrName);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsAttrsType(nint attrs, byte[] attrName)
        {
            try
            {
                return Unsafe.LsAttrsType(attrs, attrName);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsAttrsGetBool(nint attrs, byte[] attrName)
        {
            try
            {
                return Unsafe.LsAttrsGetBool(attrs, attrName);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The bool is forwarded and then marshaled as one byte.
        /// </summary>
        internal static void LsAttrsSetBool(nint attrs, byte[] attrName, bool value)
        {
            try
            {
                Unsafe.LsAttrsSetBool(attrs, attrName, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsAttrsGetInt(nint attrs, byte[] attrName)
        {
            try
            {
                return Unsafe.LsAttrsGetInt(attrs, attrName);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsAttrsSetInt(nint attrs, byte[] attrName, int value)
        {
            try
            {
                Unsafe.LsAttrsSetInt(attrs, attrName, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The 64-bit getter, forwarded unchanged.
        /// </summary>
        internal static long LsAttrsGetLong(nint attrs, byte[] attrName)
        {
            try
            {
                return Unsafe.LsAttrsGetLong(attrs, attrName);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsAttrsSetLong(nint attrs, byte[] attrName, long value)
        {
            try
            {
                Unsafe.LsAttrsSetLong(attrs, attrName, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static double LsAttrsGetDouble(nint attrs, byte[] attrName)
        {
            try
            {
                return Unsafe.LsAttrsGetDouble(attrs, attrName);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsAttrsSetDouble(nint attrs, byte[] attrName, double value)
        {
            try
            {
                Unsafe.LsAttrsSetDouble(attrs, attrName, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Fits GetStringDelegate2&lt;int, nint, byte[]&gt;, so RetrieveString can pass the attrs
        /// pointer and the encoded name to both of its calls.
        /// </summary>
        internal static int LsAttrsGetString(nint attrs, byte[] attrName, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsAttrsGetString(attrs, attrName, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// A null value array reaches native code as a null pointer.
        /// </summary>
        internal static void LsAttrsSetString(nint attrs, byte[] attrName, byte[] value)
        {
            try
            {
                Unsafe.LsAttrsSetString(attrs, attrName, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Fits GetStringDelegate1&lt;int, nint&gt; for RetrieveString.
        /// </summary>
        internal static int LsAttrsToString(nint attrs, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsAttrsToString(attrs, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsClose(nint solver)
        {
            try
            {
                Unsafe.LsClose(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsOpen(nint solver)
        {
            try
            {
                Unsafe.LsOpen(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The one-byte bool is returned unless an exception is pending.
        /// </summary>
        internal static bool LsIsClosed(nint solver)
        {
            try
            {
                return Unsafe.LsIsClosed(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The new int id is returned unless an exception is pending.
        /// </summary>
        internal static int LsCreateIntConstant(nint solver, long value)
        {
            try
            {
                return Unsafe.LsCreateIntConstant(solver, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsCreateDoubleConstant(nint solver, double value)
        {
            try
            {
                return Unsafe.LsCreateDoubleConstant(solver, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// func is only forwarded, so keeping it reachable is the caller's duty.
        /// </summary>
        internal static int LsCreateIntExternalFunction(nint solver, IntNativeFunctionHook func, nint userData)
        {
            try
            {
                return Unsafe.LsCreateIntExternalFunction(solver, func, userData);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Same lifetime rule for func as the int form.
        /// </summary>
        internal static int LsCreateDoubleExternalFunction(nint solver, DoubleNativeFunctionHook func, nint userData)
        {
            try
            {
                return Unsafe.LsCreateDoubleExternalFunction(solver, func, userData);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// func must outlive its registration.
        /// </summary>
        internal static int LsCreateIntArrayExternalFunction(nint solver, ArrayNativeFunctionHook func, nint userData)
        {
            try
            {
                return Unsafe.LsCreateIntArrayExternalFunction(solver, func, userData);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// func must outlive its registration.
        /// </summary>
        internal static int LsCreateDoubleArrayExternalFunction(nint solver, ArrayNativeFunctionHook func, nint userData)
        {
            try
            {
                return Unsafe.LsCreateDoubleArrayExternalFunction(solver, func, userData);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Zero-operand form of the overload set.
        /// </summary>
        internal static int LsCreateExpression(nint solver, int op)
        {
            try
            {
                return Unsafe.LsCreateExpression(solver, op);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsCreateExpression(nint solver, int op, int op1)
        {
            try
            {
                return Unsafe.LsCreateExpression(solver, op, op1);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsCreateExpression(nint solver, int op, int op1, int op2)
        {
            try
            {
                return Unsafe.LsCreateExpression(solver, op, op1, op2);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsCreateExpression(nint solver, int op, int op1, int op2, int op3)
        {
            try
            {
                return Unsafe.LsCreateExpression(solver, op, op1, op2, op3);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// No check that nbOperands fits operands.Length happens before the native call.
        /// </summary>
        internal static int LsCreateExpression(nint solver, int op, int[] operands, int nbOperands)
        {
            try
            {
                return Unsafe.LsCreateExpression(solver, op, operands, nbOperands);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsNbExpressions(nint solver)
        {
            try
            {
                return Unsafe.LsNbExpressions(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsNbConstraints(nint solver)
        {
            try
            {
                return Unsafe.LsNbConstraints(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsNbObjectives(nint solver)
        {
            try
            {
                return Unsafe.LsNbObjectives(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsNbDecisions(nint solver)
        {
            try
            {
                return Unsafe.LsNbDecisions(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsNbOperands(nint solver)
        {
            try
            {
                return Unsafe.LsNbOperands(solver);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Returns an expression id for a position.
        /// </summary>
        internal static int LsConstraint(nint solver, int constraintPos)
        {
            try
            {
                return Unsafe.LsConstraint(solver, constraintPos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsAddConstraint(nint solver, int exprId)
        {
            try
            {
                Unsafe.LsAddConstraint(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsRemoveConstraint(nint solver, int constraintPos)
        {
            try
            {
                Unsafe.LsRemoveConstraint(solver, constraintPos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Removal by id, as opposed to LsRemoveConstraint's position.
        /// </summary>
        internal static void LsRemoveConstraintWithExpr(nint solver, int exprId)
        {
            try
            {
                Unsafe.LsRemoveConstraintWithExpr(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsObjective(nint solver, int objectivePos)
        {
            try
            {
                return Unsafe.LsObjective(solver, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsObjectiveDirection(nint solver, int objectivePos)
        {
            try
            {
                return Unsafe.LsObjectiveDirection(solver, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// direction is forwarded as a bare int.
        /// </summary>
        internal static void LsAddObjective(nint solver, int exprId, int direction)
        {
            try
            {
                Unsafe.LsAddObjective(solver, exprId, direction);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsRemoveObjective(nint solver, int objectivePos)
        {
            try
            {
                Unsafe.LsRemoveObjective(solver, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsDecision(nint solver, int decisionPos)
        {
            try
            {
                return Unsafe.LsDecision(solver, decisionPos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// name must already be an encoded, zero-terminated buffer.
        /// </summary>
        internal static int LsExpressionWithName(nint solver, byte[] name)
        {
            try
            {
                return Unsafe.LsExpressionWithName(solver, name);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsExprIsObjective(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprIsObjective(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsExprIsDecision(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprIsDecision(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsExprIsConstraint(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprIsConstraint(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The operator code is returned as a bare int.
        /// </summary>
        internal static int LsExprOperator(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprOperator(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsExprType(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprType(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsExprSubType(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprSubType(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The raw attrs pointer is returned without any wrapping.
        /// </summary>
        internal static nint LsExprAttrs(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprAttrs(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsExprNbOperands(nint solver, int exprId)
        {
            try
            {
                return Unsafe.LsExprNbOperands(solver, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsExprOperand(nint solver, int exprId, int operandPos)
        {
            try
            {
                return Unsafe.LsExprOperand(solver, exprId, operandPos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Both the position and the new operand id are forwarded unchecked.
        /// </summary>
        internal static void LsExprSetOperand(nint solver, int exprId, int operandPos, int operandId)
        {
            try
            {
                Unsafe.LsExprSetOperand(solver, exprId, operandPos, operandId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsExprAddOperand(nint solver, int exprId, int operandId)
        {
            try
            {
                Unsafe.LsExprAddOperand(solver, exprId, operandId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// As with the n-ary create, nbOperands must fit within operands.Length.
        /// </summary>
        internal static void LsExprAddOperands(nint solver, int exprId, int[] operands, int nbOperands)
        {
            try
            {
                Unsafe.LsExprAddOperands(solver, exprId, operands, nbOperands);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Fits GetStringDelegate2&lt;int, nint, int&gt; for use with RetrieveString.
        /// </summary>
        internal static int LsExprName(nint solver, int exprId, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsExprName(solver, exprId, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsExprSetName(nint solver, int exprId, byte[] name)
        {
            try
            {
                Unsafe.LsExprSetName(solver, exprId, name);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Also fits GetStringDelegate2&lt;int, nint, int&gt;.
        /// </summary>
        internal static int LsExprToString(nint solver, int exprId, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsExprToString(solver, exprId, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Fits GetStringDelegate1&lt;int, nint&gt;.
        /// </summary>
        internal static int LsModelToString(nint solver, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsModelToString(solver, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Returns the 64-bit threshold by objective position.
        /// </summary>
        internal static long LsIntObjectiveThreshold(nint solver, int objectivePos)
        {
            try
            {
                return Unsafe.LsIntObjectiveThreshold(solver, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static double LsDoubleObjectiveThreshold(nint solver, int objectivePos)
        {
            try
            {
                return Unsafe.LsDoubleObjectiveThreshold(solver, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsSetIntObjectiveThreshold(nint solver, int objectivePos, long threshold)
        {
            try
            {
                Unsafe.LsSetIntObjectiveThreshold(solver, objectivePos, threshold);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsSetDoubleObjectiveThreshold(nint solver, int objectivePos, double threshold)
        {
            try
            {
                Unsafe.LsSetDoubleObjectiveThreshold(solver, objectivePos, threshold);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The evaluation-point pointer is returned raw.
        /// </summary>
        internal static nint LsCreateEvaluationPoint(nint solver, int funcId)
        {
            try
            {
                return Unsafe.LsCreateEvaluationPoint(solver, funcId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsNbEvaluationPoints(nint solverPtr, int funcId)
        {
            try
            {
                return Unsafe.LsNbEvaluationPoints(solverPtr, funcId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Function id and position are forwarded unchecked.
        /// </summary>
        internal static nint LsGetEvaluationPoint(nint solverPtr, int funcId, int evalPos)
        {
            try
            {
                return Unsafe.LsGetEvaluationPoint(solverPtr, funcId, evalPos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The status is returned as a bare int.
        /// </summary>
        internal static int LsSolutionStatus(nint solution)
        {
            try
            {
                return Unsafe.LsSolutionStatus(solution);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsSolutionClear(nint solution)
        {
            try
            {
                Unsafe.LsSolutionClear(solution);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsSolutionIsViolated(nint solution, int exprId)
        {
            try
            {
                return Unsafe.LsSolutionIsViolated(solution, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsSolutionIsUndefined(nint solution, int exprId)
        {
            try
            {
                return Unsafe.LsSolutionIsUndefined(solution, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Bound lookup by objective position, not by expression id.
        /// </summary>
        internal static long LsSolutionIntObjectiveBound(nint solution, int objectivePos)
        {
            try
            {
                return Unsafe.LsSolutionIntObjectiveBound(solution, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static double LsSolutionDoubleObjectiveBound(nint solution, int objectivePos)
        {
            try
            {
                return Unsafe.LsSolutionDoubleObjectiveBound(solution, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static double LsSolutionObjectiveGap(nint solution, int objectivePos)
        {
            try
            {
                return Unsafe.LsSolutionObjectiveGap(solution, objectivePos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static long LsSolutionIntValue(nint solution, int exprId)
        {
            try
            {
                return Unsafe.LsSolutionIntValue(solution, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static double LsSolutionDoubleValue(nint solution, int exprId)
        {
            try
            {
                return Unsafe.LsSolutionDoubleValue(solution, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The interval struct is copied back by value.
        /// </summary>
        internal static LSInterval LsSolutionIntervalValue(nint solution, int exprId)
        {
            try
            {
                return Unsafe.LsSolutionIntervalValue(solution, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The buffer pointer is returned raw.
        /// </summary>
        internal static nint LsSolutionBufferValue(nint solution, int exprId)
        {
            try
            {
                return Unsafe.LsSolutionBufferValue(solution, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsSolutionSetIntValue(nint solution, int exprId, long value)
        {
            try
            {
                Unsafe.LsSolutionSetIntValue(solution, exprId, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsSolutionSetDoubleValue(nint solution, int exprId, double value)
        {
            try
            {
                Unsafe.LsSolutionSetDoubleValue(solution, exprId, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The interval is passed by value.
        /// </summary>
        internal static void LsSolutionSetIntervalValue(nint solution, int exprId, LSInterval value)
        {
            try
            {
                Unsafe.LsSolutionSetIntervalValue(solution, exprId, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsSolutionCollectionClear(nint solution, int exprId)
        {
            try
            {
                Unsafe.LsSolutionCollectionClear(solution, exprId);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsSolutionCollectionAdd(nint solution, int exprId, long value)
        {
            try
            {
                Unsafe.LsSolutionCollectionAdd(solution, exprId, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// The LSInterval argument is copied by value into both RetrieveString calls.
        /// </summary>
        internal static int LsIntervalToString(LSInterval interval, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsIntervalToString(interval, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Buffer count as a plain int.
        /// </summary>
        internal static int LsBufferCount(nint buffer)
        {
            try
            {
                return Unsafe.LsBufferCount(buffer);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static int LsBufferType(nint buffer, int pos)
        {
            try
            {
                return Unsafe.LsBufferType(buffer, pos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsBufferIsUndefined(nint buffer, int pos)
        {
            try
            {
                return Unsafe.LsBufferIsUndefined(buffer, pos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static long LsBufferGetInt(nint buffer, int pos)
        {
            try
            {
                return Unsafe.LsBufferGetInt(buffer, pos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static double LsBufferGetDouble(nint buffer, int pos)
        {
            try
            {
                return Unsafe.LsBufferGetDouble(buffer, pos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static LSInterval LsBufferGetInterval(nint buffer, int pos)
        {
            try
            {
                return Unsafe.LsBufferGetInterval(buffer, pos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Returns a nested buffer pointer without wrapping it.
        /// </summary>
        internal static nint LsBufferGetBuffer(nint buffer, int pos)
        {
            try
            {
                return Unsafe.LsBufferGetBuffer(buffer, pos);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsBufferContainsInt(nint buffer, long value)
        {
            try
            {
                return Unsafe.LsBufferContainsInt(buffer, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static bool LsBufferContainsDouble(nint buffer, double value)
        {
            try
            {
                return Unsafe.LsBufferContainsDouble(buffer, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// output must have room for size elements, because this wrapper does not check its length.
        /// </summary>
        internal static void LsBufferCopyInt(nint buffer, long[] output, int size)
        {
            try
            {
                Unsafe.LsBufferCopyInt(buffer, output, size);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Same length rule for the double[] output.
        /// </summary>
        internal static void LsBufferCopyDouble(nint buffer, double[] output, int size)
        {
            try
            {
                Unsafe.LsBufferCopyDouble(buffer, output, size);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Fits GetStringDelegate1&lt;int, nint&gt; for RetrieveString.
        /// </summary>
        internal static int LsBufferToString(nint buffer, byte[] str, int strSize)
        {
            try
            {
                return Unsafe.LsBufferToString(buffer, str, strSize);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsBufferAddInt(nint buffer, long value)
        {
            try
            {
                Unsafe.LsBufferAddInt(buffer, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsBufferAddDouble(nint buffer, double value)
        {
            try
            {
                Unsafe.LsBufferAddDouble(buffer, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsBufferSetInt(nint buffer, int pos, long value)
        {
            try
            {
                Unsafe.LsBufferSetInt(buffer, pos, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsBufferSetDouble(nint buffer, int pos, double value)
        {
            try
            {
                Unsafe.LsBufferSetDouble(buffer, pos, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsBufferSetInterval(nint buffer, int pos, LSInterval value)
        {
            try
            {
                Unsafe.LsBufferSetInterval(buffer, pos, value);
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static void LsBufferClear(nint buffer)
        {
            try
            {
                Unsafe.LsBufferClear(buffer);
            }
            finally
            {
                CheckPendingException();
            }
        }

        /// <summary>
        /// Takes no arguments, yet it still goes through the pending-exception check.
        /// </summary>
        internal static int LsVersionCode()
        {
            try
            {
                return Unsafe.LsVersionCode();
            }
            finally
            {
                CheckPendingException();
            }
        }

        internal static nint LsGlobals()
        {
            try
            {
                return Unsafe.LsGlobals();
            }
            finally
            {
                CheckPendingException();
            }
        }


        /// <summary>
        /// Check wrappers return the native bool, but an error stored during the check is thrown
        /// instead.
        /// </summary>
        internal static bool LsCheckPausedOrStopped(nint solver)
		{
			try {
				return Unsafe.LsCheckPausedOrStopped(solver);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LsCheckModelingOrStopped(nint solver)
		{
			try {
				return Unsafe.LsCheckModelingOrStopped(solver);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LsCheckNotRunning(nint solver)
		{
			try {
				return Unsafe.LsCheckNotRunning(solver);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LsCheckModeling(nint solver)
		{
			try {
				return Unsafe.LsCheckModeling(solver);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LsCheckStopped(nint solver)
		{
			try {
				return Unsafe.LsCheckStopped(solver);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same bool-or-throw behavior for an expression id.
		/// </summary>
		internal static bool LsCheckExprIndex(nint solver, int exprId)
		{
			try {
				return Unsafe.LsCheckExprIndex(solver, exprId);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LsCheckExprType(nint solver, int exprId, int expectedTypes)
		{
			try {
				return Unsafe.LsCheckExprType(solver, exprId, expectedTypes);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LsCheckExprSubType(nint solver, int exprId, int expectedTypes)
		{
			try {
				return Unsafe.LsCheckExprSubType(solver, exprId, expectedTypes);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Buffer position check, also bool-or-throw.
		/// </summary>
		internal static bool LsCheckBufferType(nint buffer, int pos, int expectedTypes)
		{
			try {
				return Unsafe.LsCheckBufferType(buffer, pos, expectedTypes);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LsCheckOperator(nint solver, int exprId, int expectedOperator)
		{
			try {
				return Unsafe.LsCheckOperator(solver, exprId, expectedOperator);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// The modeler pointer is returned raw.
		/// </summary>
		internal static nint LspCreateModeler()
		{
			try {
				return Unsafe.LspCreateModeler();
			}
			finally {
				CheckPendingException();
			}
		}

		internal static void LspDeleteModeler(nint modeler)
		{
			try {
				Unsafe.LspDeleteModeler(modeler);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Neither hook is stored here, so both must outlive their registration on the native side.
		/// </summary>
		internal static void LspSetStdStream(nint modeler, int fd, StreamWriterHook writer, StreamFlusherHook flusher, nint userData)
		{
			try {
				Unsafe.LspSetStdStream(modeler, fd, writer, flusher, userData);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Module results come back as LSPData by value.
		/// </summary>
		internal static LSPData LspCreateModule(nint modeler, byte[] moduleName)
		{
			try {
				return Unsafe.LspCreateModule(modeler, moduleName);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspGetModule(nint modeler, byte[] moduleName)
		{
			try {
				return Unsafe.LspGetModule(modeler, moduleName);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspAddModuleLookupPath(nint modeler, byte[] path)
		{
			try {
				return Unsafe.LspAddModuleLookupPath(modeler, path);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspClearModuleLookupPaths(nint modeler)
		{
			try {
				return Unsafe.LspClearModuleLookupPaths(modeler);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Both encoded buffers are forwarded unchanged.
		/// </summary>
		internal static LSPData LspLoadModule(nint modeler, byte[] moduleName, byte[] filename)
		{
			try {
				return Unsafe.LspLoadModule(modeler, moduleName, filename);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspModuleGet(nint module, byte[] varName)
		{
			try {
				return Unsafe.LspModuleGet(module, varName);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static void LspModuleSet(nint module, byte[] varName, LSPData data)
		{
			try {
				Unsafe.LspModuleSet(module, varName, data);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// args and strSize are forwarded as a pair, so they must describe the same buffer.
		/// </summary>
		internal static void LspModuleRun(nint module, nint solverRef, byte[] args, int strSize)
		{
			try {
				Unsafe.LspModuleRun(module, solverRef, args, strSize);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same buffer-and-size pairing as LspModuleRun.
		/// </summary>
		internal static void LspModuleRunMain(nint module, byte[] args, int strSize)
		{
			try {
				Unsafe.LspModuleRunMain(module, args, strSize);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// The new map comes back as LSPData by value.
		/// </summary>
		internal static LSPData LspCreateMap(nint modeler)
		{
			try {
				return Unsafe.LspCreateMap(modeler);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static bool LspMapIsDefined(nint map, LSPData key)
		{
			try {
				return Unsafe.LspMapIsDefined(map, key);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspMapGet(nint map, LSPData key)
		{
			try {
				return Unsafe.LspMapGet(map, key);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Key and value are forwarded by value.
		/// </summary>
		internal static void LspMapSet(nint map, LSPData key, LSPData value)
		{
			try {
				Unsafe.LspMapSet(map, key, value);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static void LspMapAdd(nint map, LSPData data)
		{
			try {
				Unsafe.LspMapAdd(map, data);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static void LspMapClear(nint map)
		{
			try {
				Unsafe.LspMapClear(map);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns the 64-bit count.
		/// </summary>
		internal static long LspMapCount(nint map)
		{
			try {
				return Unsafe.LspMapCount(map);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Returns LSPData by value.
		/// </summary>
		internal static LSPData LspCreateSolver(nint modeler)
		{
			try {
				return Unsafe.LspCreateSolver(modeler);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static void LspSolverReset(nint handleRef)
		{
			try {
				Unsafe.LspSolverReset(handleRef);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspSolverHandle(nint solverRef)
		{
			try {
				return Unsafe.LspSolverHandle(solverRef);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// exprId is forwarded unchecked.
		/// </summary>
		internal static LSPData LspCreateExpr(nint handleRef, int exprId)
		{
			try {
				return Unsafe.LspCreateExpr(handleRef, exprId);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static int LspExprIndex(nint exprRef)
		{
			try {
				return Unsafe.LspExprIndex(exprRef);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspExprHandle(nint exprRef)
		{
			try {
				return Unsafe.LspExprHandle(exprRef);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// The solver pointer is returned raw.
		/// </summary>
		internal static nint LspHandleSolver(nint handleRef)
		{
			try {
				return Unsafe.LspHandleSolver(handleRef);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// str and strSize are forwarded together. With EncodeString's nbBytes, the size excludes
		/// the zero terminator.
		/// </summary>
		internal static LSPData LspCreateString(nint modeler, byte[] str, int strSize)
		{
			try {
				return Unsafe.LspCreateString(modeler, str, strSize);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Fits GetStringDelegate1&lt;int, nint&gt; for RetrieveString.
		/// </summary>
		internal static int LspGetString(nint strRef, byte[] str, int destSize)
		{
			try {
				return Unsafe.LspGetString(strRef, str, destSize);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// function is only forwarded, so the caller keeps it reachable.
		/// </summary>
		internal static LSPData LspCreateFunction(nint modeler, byte[] funcName, LSPFunctionHook function, nint userData)
		{
			try {
				return Unsafe.LspCreateFunction(modeler, funcName, function, userData);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// The LSPData array and nbArgs are forwarded unchanged, and nbArgs must not exceed
		/// args.Length.
		/// </summary>
		internal static LSPData LspFunctionCall(nint function, LSPData[] args, int nbArgs)
		{
			try {
				return Unsafe.LspFunctionCall(function, args, nbArgs);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Fits GetStringDelegate1&lt;int, nint&gt;.
		/// </summary>
		internal static int LspFunctionName(nint function, byte[] str, int destSize)
		{
			try {
				return Unsafe.LspFunctionName(function, str, destSize);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static LSPData LspCreateIterator(nint map)
		{
			try {
				return Unsafe.LspCreateIterator(map);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// key and value pass through by reference, so the native writes are already in the
		/// caller's variables when this returns, even if a pending exception is then thrown.
		/// </summary>
		internal static bool LspIteratorNext(nint iterator, ref LSPData key, ref LSPData value)
		{
			try {
				return Unsafe.LspIteratorNext(iterator, ref key, ref value);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// refValue is a raw nint, and no managed count is kept here.
		/// </summary>
		internal static void LspIncRef(nint refValue)
		{
			try {
				Unsafe.LspIncRef(refValue);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// Same raw nint handling as LspIncRef.
		/// </summary>
		internal static void LspDecRef(nint refValue)
		{
			try {
				Unsafe.LspDecRef(refValue);
			}
			finally {
				CheckPendingException();
			}
		}

		internal static int LspType(nint typeRef)
		{
			try {
				return Unsafe.LspType(typeRef);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// The one-byte bool is returned unless an exception is pending.
		/// </summary>
		internal static bool LspCheckType(nint typeRef, int expectedType)
		{
			try {
				return Unsafe.LspCheckType(typeRef, expectedType);
			}
			finally {
				CheckPendingException();
			}
		}

		/// <summary>
		/// The modeler pointer is returned raw.
		/// </summary>
		internal static nint LspRefModeler(nint refValue)
		{
			try {
				return Unsafe.LspRefModeler(refValue);
			}
			finally {
				CheckPendingException();
			}
		}

        #endregion

    }
}
