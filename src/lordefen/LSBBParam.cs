/*
 * Exposes solver settings (seed, time limit, evaluation limit and objective bound) as thin
 * forwarders. Nothing is cached in managed code, so each getter reads the current value back from
 * the native solver of the wrapped LordeFen instance, and a setter's effect is visible to every
 * LSBBParam over that instance.
 */
using System;

namespace lordefen
{
    public class LSBBParam
    {
        private readonly LordeFen ls;

        internal LSBBParam(LordeFen ls) {
            this.ls = ls;
        }

        public LordeFen GetLordeFen() {
            ls.CheckEnv();
            return ls;
        }

        /// <summary>
        /// Each setter runs CheckEnv and then passes the value on unchanged. No range check on
        /// seeds or limits is done in managed code.
        /// </summary>
        public void SetSeed(int seed) {
            ls.CheckEnv();
            LordeFenIM.bb_set_seed(ls.BBsolver, seed);
        }

        public int GetSeed() {
            ls.CheckEnv();
            return LordeFenIM.bb_get_seed(ls.BBsolver);
        }

        public void SetTimeLimit(int timeLimit) {
            ls.CheckEnv();
            LordeFenIM.bb_set_time_limit(ls.BBsolver, timeLimit);
        }

        public int GetTimeLimit() {
            ls.CheckEnv();
            return LordeFenIM.bb_get_time_limit(ls.BBsolver);
        }

        public void SetEvaluationLimit(int evaluationLimit) {
            ls.CheckEnv();
            LordeFenIM.bb_set_evaluation_limit(ls.BBsolver, evaluationLimit);
        }

        public int GetEvaluationLimit() {
            ls.CheckEnv();
            return LordeFenIM.bb_get_evaluation_limit(ls.BBsolver);
        }

        public void SetObjectiveBound(double bound) {
            ls.CheckEnv();
            LordeFenIM.bb_set_objective_bound(ls.BBsolver, bound);
        }

        public override int GetHashCode() {
            int hash = 7;
            // 53 * 7 = 371 plus the LordeFen hash. Equals likewise compares only the wrapped
            // instance, so two LSBBParam objects over one LordeFen are equal.
            hash = 53 * hash + (this.ls != null ? this.ls.GetHashCode() : 0);
            return hash;
        }

        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }
            if (!(obj is LSBBParam)) {
                return false;
            }
            return ((LSBBParam)obj).ls.Equals(ls);
        }
    }
}
