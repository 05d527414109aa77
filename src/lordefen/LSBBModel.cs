/*
 * Builds a black-box model against one LordeFen instance's native solver. Factory methods ask the
 * native side for a new expression id and wrap it in an LSBBExpression. Float and Int also create
 * two constant operands for their bounds, and CreateNativeFunction registers a managed callback.
 * Expressions are then used by evaluation points and objectives, and Close ends the model. Methods
 * that accept an expression run CheckCompat first so that ids from another solver are not mixed
 * in.
 */
using System;

namespace lordefen
{
    public class LSBBModel
    {
        internal readonly LordeFen Ls;

        internal LSBBModel(LordeFen ls) {
            LordeFenIM.bb_check_not_running(ls.BBsolver);
            Ls = ls;
        }

        /// <summary>
        /// Compatibility is decided by the solver handle, not by the model object, so two LSBBModel
        /// wrappers over the same solver are compatible. A null expression is let through here.
        /// </summary>
        internal void CheckCompat(LSBBExpression expr) {
            if (expr != null && Ls.BBsolver != expr.model.Ls.BBsolver) {
                throw new LSBBException(0, "LordeFen", 0, "checkCompatLS", "The given element does not belong to the same LordeFen instance");
            }
        }

        public LordeFen GetLordeFen() {
            return Ls;
        }

        public LSBBExpression CreateNativeFunction(LSBBNativeFunction function) {
            Ls.CheckEnv();

            // Both delegates become native function pointers: the hook through the marshaler
            // inside bb_create_native_function, and the user function through
            // GetFunctionPointerForDelegate. Adding both to Ls.Hooks keeps them referenced, so the
            // garbage collector cannot reclaim them while native code still holds those pointers.
            LordeFenIM.NetNativeFunctionHook hookfunction = new LordeFenIM.NetNativeFunctionHook(Ls.NativeFunctionHook);
            IntPtr userdata = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(function);
            Ls.Hooks.Add(hookfunction);
            Ls.Hooks.Add(function);

            return new LSBBExpression(this, LordeFenIM.bb_create_native_function(Ls.BBsolver, hookfunction, userdata));
        }

        private LSBBExpression CreateExpression(LSBBOperator op) {
            Ls.CheckEnv();
            return new LSBBExpression(this, LordeFenIM.bb_create_expression(Ls.BBsolver, (int)op));
        }

        public LSBBEvaluationPoint CreateEvaluationPoint(LSBBExpression expr) {
            Ls.CheckEnv();
            CheckCompat(expr);
            return new LSBBEvaluationPoint(this, LordeFenIM.bb_create_evaluation_point(Ls.BBsolver, expr.exprId));
        }

        public LSBBExpression Call() {
            return CreateExpression(LSBBOperator.Call);
        }

        public LSBBExpression Bool() {
            return CreateExpression(LSBBOperator.Bool);
        }

        public LSBBExpression Float(double min, double max) {
            // Operand order is min then max, so Float(0.5, 2.0) yields a Float expression whose
            // operands are constant 0.5 and constant 2.0. No check that min is at most max is done
            // here.
            LSBBExpression decl = CreateExpression(LSBBOperator.Float);
            LSBBExpression op1 = new LSBBExpression(this, LordeFenIM.bb_create_double_constant(Ls.BBsolver, min));
            LSBBExpression op2 = new LSBBExpression(this, LordeFenIM.bb_create_double_constant(Ls.BBsolver, max));
            decl.AddOperand(op1);
            decl.AddOperand(op2);
            return decl;
        }

        public LSBBExpression Int(long min, long max) {
            LSBBExpression decl = CreateExpression(LSBBOperator.Int);
            LSBBExpression op1 = new LSBBExpression(this, LordeFenIM.bb_create_int_constant(Ls.BBsolver, min));
            LSBBExpression op2 = new LSBBExpression(this, LordeFenIM.bb_create_int_constant(Ls.BBsolver, max));
            decl.AddOperand(op1);
            decl.AddOperand(op2);
            return decl;
        }

        public void AddObjective(LSBBExpression expr, LSBBObjectiveDirection direction) {
            Ls.CheckEnv();
            CheckCompat(expr);
            LordeFenIM.bb_add_objective(Ls.BBsolver, expr.exprId, (int)direction);
        }

        public void Close() {
            Ls.CheckEnv();
            LordeFenIM.bb_close(Ls.BBsolver);
        }

        public bool IsClosed() {
            Ls.CheckEnv();
            return LordeFenIM.bb_is_closed(Ls.BBsolver);
        }

        public override int GetHashCode() {
            int hash = 7;
            // 13 * 7 = 91 plus the LordeFen hash. This matches Equals, which also compares only
            // Ls.
            hash = 13 * hash + (this.Ls != null ? this.Ls.GetHashCode() : 0);
            return hash;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (!(obj is LSBBModel)) {
                return false;
            }
            return ((LSBBModel)obj).Ls.Equals(Ls);
        }
    }
}
