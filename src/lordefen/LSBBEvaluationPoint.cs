/*
 * Wraps one evaluation point held by the native solver. The object stores only its model and the
 * integer id the native side returned for it, and every method passes that id, along with the
 * model's solver handle, to a LordeFenIM call. Arguments are added, type-tested, read or
 * overwritten by position, and a returned value is stored and read back the same way.
 */
namespace lordefen
{
    public class LSBBEvaluationPoint
    {
        internal readonly LSBBModel model;
        internal readonly int pointId;

        /// <summary>
        /// Instances come only from LSBBModel.CreateEvaluationPoint, which first gets the id from
        /// bb_create_evaluation_point. Before the fields are set, the native side is asked to check
        /// that the solver is not running and that the id is a valid index.
        /// </summary>
        internal LSBBEvaluationPoint(LSBBModel model, int pointId) {
            LordeFenIM.bb_check_not_running(model.Ls.BBsolver);
            LordeFenIM.bb_expr_check_index(model.Ls.BBsolver, pointId);
            this.model = model;
            this.pointId = pointId;
        }

        public void AddArgumentInt(long value) {
            model.Ls.CheckEnv();
            LordeFenIM.bb_evaluation_point_add_argument_int(model.Ls.BBsolver, pointId, value);
        }

        public void AddArgumentDouble(double value) {
            model.Ls.CheckEnv();
            LordeFenIM.bb_evaluation_point_add_argument_double(model.Ls.BBsolver, pointId, value);
        }

        public void SetReturnedValue(double value) {
            LordeFenIM.bb_evaluation_point_set_returned_value(model.Ls.BBsolver, pointId, value);
        }

        /// <summary>
        /// Position-based queries take a zero-or-more argument position as pos and forward it
        /// unchanged, so any range rule for pos is applied by the native call rather than in
        /// managed code.
        /// </summary>
        public bool IsArgumentInt(int pos) {
            model.Ls.CheckEnv();
            return LordeFenIM.bb_evaluation_point_is_argument_int(model.Ls.BBsolver, pointId, pos);
        }

        public bool IsArgumentDouble(int pos) {
            model.Ls.CheckEnv();
            return LordeFenIM.bb_evaluation_point_is_argument_double(model.Ls.BBsolver, pointId, pos);
        }

        public long GetArgumentInt(int pos) {
            model.Ls.CheckEnv();
            return LordeFenIM.bb_evaluation_point_get_argument_int(model.Ls.BBsolver, pointId, pos);
        }

        public double GetArgumentDouble(int pos) {
            model.Ls.CheckEnv();
            return LordeFenIM.bb_evaluation_point_get_argument_double(model.Ls.BBsolver, pointId, pos);
        }

        public void SetArgumentInt(int pos, long value) {
            model.Ls.CheckEnv();
            LordeFenIM.bb_evaluation_point_set_argument_int(model.Ls.BBsolver, pointId, pos, value);
        }

        public void SetArgumentDouble(int pos, double value) {
            model.Ls.CheckEnv();
            LordeFenIM.bb_evaluation_point_set_argument_double(model.Ls.BBsolver, pointId, pos, value);
        }

        public double GetReturnedValue() {
            return LordeFenIM.bb_evaluation_point_get_returned_value(model.Ls.BBsolver, pointId, 0);
        }
    }
}
