/*
 * Wraps one native expression by its integer id within a model's solver, forwarding operand links
 * and type queries to LordeFenIM with that id.
 */
namespace lordefen
{
    public class LSBBExpression
    {
        internal readonly LSBBModel model;
        internal readonly int exprId;

        /// <summary>
        /// Created only by LSBBModel's factory methods, which first obtain the id from the native
        /// side. Here the solver is asked to confirm it is not running and that the id is a valid
        /// index.
        /// </summary>
        internal LSBBExpression(LSBBModel model, int exprId) {
            LordeFenIM.bb_check_not_running(model.Ls.BBsolver);
            LordeFenIM.bb_expr_check_index(model.Ls.BBsolver, exprId);
            this.model = model;
            this.exprId = exprId;
        }

        public LSBBModel GetModel() {
            model.Ls.CheckEnv();
            return model;
        }

        public LordeFen GetLordeFen() {
            model.Ls.CheckEnv();
            return model.Ls;
        }

        public void AddOperand(LSBBExpression expr) {
            model.Ls.CheckEnv();
            // Rejects an operand whose model uses a different solver handle, since ids only mean
            // something within one solver. A null operand passes CheckCompat and then fails on
            // expr.exprId with a NullReferenceException.
            model.CheckCompat(expr);
            LordeFenIM.bb_expr_add_operand(model.Ls.BBsolver, exprId, expr.exprId);
        }

        public bool IsBool() {
            model.Ls.CheckEnv();
            return LordeFenIM.bb_expr_is_bool(model.Ls.BBsolver, exprId);
        }

        public bool IsInt() {
            model.Ls.CheckEnv();
            return LordeFenIM.bb_expr_is_int(model.Ls.BBsolver, exprId);
        }

        public bool IsDouble() {
            model.Ls.CheckEnv();
            return LordeFenIM.bb_expr_is_double(model.Ls.BBsolver, exprId);
        }
    }
}
