/*
 * Reads variable values from the solver after a run. The constructor asks the native side to check
 * that the solver is paused or stopped, and each getter passes an expression's id to LordeFenIM.
 */
using System;

namespace lordefen
{
    public class LSBBSolution
    {
        private readonly LordeFen ls;

        internal LSBBSolution(LordeFen ls) {
            LordeFenIM.bb_check_paused_or_stopped(ls.BBsolver);
            this.ls = ls;
        }

        public LordeFen GetLordeFen() {
            ls.CheckEnv();
            return ls;
        }

        public double GetDoubleValue(LSBBExpression expr) {
            ls.CheckEnv();
            // The id is looked up in this instance's solver handle, so the expression should come
            // from a model of the same LordeFen.
            return LordeFenIM.bb_expr_get_double_value(ls.BBsolver, expr.exprId);
        }

        public long GetIntValue(LSBBExpression expr) {
            ls.CheckEnv();
            return LordeFenIM.bb_expr_get_int_value(ls.BBsolver, expr.exprId);
        }

        public override int GetHashCode() {
            int hash = 7;
            // 19 * 7 = 133 plus the LordeFen hash, consistent with Equals comparing only ls.
            hash = 19 * hash + (this.ls != null ? this.ls.GetHashCode() : 0);
            return hash;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (!(obj is LSBBSolution)) {
                return false;
            }
            return ((LSBBSolution)obj).ls.Equals(ls);
        }
    }
}
