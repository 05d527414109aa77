/*
 * Checks inconsistency analysis and the save-and-load round trip of a whole PrileTix environment.
 * The tests build a model through GetModel and close it. They then either ask ComputeInconsistency
 * for the constraints that cannot hold together, or write the environment to a temporary file and
 * read it into a fresh PrileTix. The file-based tests wrap their work in try/finally, so the
 * temporary file or directory is deleted even when an assertion fails.
 */
using System;
using System.IO;
using priletix;
using Xunit;

namespace tests
{
    public class InconsistencyTests
    {
        [Fact]
        public void P10_InconsistencyGivesTheConflictingConstraints()
        {
            using var ls = new PrileTix();
            ls.GetParam().SetVerbosity(0);
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 9);
            LSExpression low = x >= 5, high = x <= 3;
            m.Constraint(low);
            m.Constraint(x >= 0);
            m.Constraint(high);
            // Asking for the conflict while the model is still open throws; the analysis only runs
            // after Close, which is why the call is made again below.
            Assert.Throws<LSException>(() => ls.ComputeInconsistency());
            m.Close();

            LSInconsistency iis = ls.ComputeInconsistency();
            // x in 0..9 cannot be both at least 5 and at most 3, so exactly those two constraints
            // are reported, as causes 0 and 1. x >= 0 holds for every value of x and is left out,
            // and index 2 lies past the end.
            Assert.Equal(2, iis.GetNbCauses());
            Assert.Equal((low, high), (iis.GetCause(0), iis.GetCause(1)));
            Assert.Throws<LSException>(() => iis.GetCause(2));
            Assert.Contains("2 causes", iis.ToString());
        }

        [Fact]
        public void FeasibleModelHasNoCause()
        {
            using var ls = new PrileTix();
            ls.GetParam().SetVerbosity(0);
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 9);
            m.Constraint(x >= 5);
            m.Constraint(x <= 3);
            m.Close();
            // The two bounds conflict, giving two causes.
            Assert.Equal(2, ls.ComputeInconsistency().GetNbCauses());

            // The model must be reopened before a constraint can be removed. Index 1 is x <= 3,
            // which leaves only x >= 5; the values 5 to 9 satisfy it, so nothing conflicts.
            m.Open();
            m.RemoveConstraint(1);
            m.Close();
            LSInconsistency iis = ls.ComputeInconsistency();
            Assert.Equal(0, iis.GetNbCauses());
            Assert.Contains("0 causes", iis.ToString());
        }

        [Fact]
        public void P11_SavedEnvironmentLoadsModelNamesAndParameters()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (var ls = new PrileTix())
                {
                    LSParam p = ls.GetParam();
                    p.SetVerbosity(0);
                    p.SetSeed(7);
                    p.SetIterationLimit(300);
                    // Negative infinity checks that a non-finite advanced value survives the file
                    // round trip.
                    p.SetAdvancedParam("ratio", double.NegativeInfinity);
                    LSModel m = ls.GetModel();
                    LSExpression x = m.Int(0, 9), f = m.Float(0.1, 2.5);
                    // The newline inside the name checks that names are written so the loader
                    // reads them back whole.
                    x.SetName("x\nline");
                    m.Constraint(x + f <= 6);
                    m.Maximize(x * f);
                    // The threshold is addressed by objective index, so it is set only after
                    // Maximize has created objective 0.
                    p.SetObjectiveThreshold(0, 12.5);
                    m.Close();
                    ls.SaveEnvironment(path);
                }

                using var loaded = new PrileTix();
                loaded.LoadEnvironment(path);
                LSModel lm = loaded.GetModel();
                LSParam lp = loaded.GetParam();
                // The loaded environment carries the saved seed, iteration limit and verbosity,
                // not fresh defaults.
                Assert.Equal((7, 300L, 0), (lp.GetSeed(), lp.GetIterationLimit(), lp.GetVerbosity()));
                Assert.Equal(double.NegativeInfinity, lp.GetAdvancedParam("ratio", 0.0));
                Assert.True(lm.IsClosed());
                // x and f give two decisions, and the model comes back already closed with its one
                // constraint and one objective.
                Assert.Equal((2, 1, 1), (lm.GetNbDecisions(), lm.GetNbConstraints(), lm.GetNbObjectives()));
                Assert.Equal((LSObjectiveDirection.Maximize, 12.5), (lm.GetObjectiveDirection(0), lp.GetDoubleObjectiveThreshold(0)));
                LSExpression lx = lm.GetExpression("x\nline");
                Assert.Equal(lm.GetDecision(0), lx);
                Assert.Equal(LSOperator.Float, lm.GetDecision(1).GetOperator());
                // Operand 0 of the Float decision holds its lower bound, 0.1.
                Assert.Equal(0.1, lm.GetDecision(1).GetOperand(0).GetDoubleValue());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoadedModelSolvesToTheSavedModelsResult()
        {
            string path = Path.GetTempFileName();
            try
            {
                using var saved = new PrileTix();
                saved.GetParam().SetVerbosity(0);
                saved.GetParam().SetIterationLimit(400);
                LSModel m = saved.GetModel();
                LSExpression l = m.List(5), f = m.Float(0, 3);
                m.Constraint(m.Count(l) >= 3);
                m.Maximize(m.At(m.Array(4, 1, 3, 0, 2), m.At(l, 0)) + f);
                m.Close();
                // Saving happens before Solve, so the file holds the model and its parameters,
                // including the 400-iteration limit, not any found values.
                saved.SaveEnvironment(path);
                saved.Solve();

                using var loaded = new PrileTix();
                loaded.LoadEnvironment(path);
                loaded.Solve();
                LSExpression objective = loaded.GetModel().GetObjective(0);
                // Both environments solve the same model under the same saved parameters, and the
                // objective and the list decision must match exactly. The test therefore relies on
                // the solve repeating for equal inputs.
                Assert.Equal(m.GetObjective(0).GetDoubleValue(), objective.GetDoubleValue());
                Assert.Equal(l.GetCollectionValue().ToString(), loaded.GetModel().GetDecision(0).GetCollectionValue().ToString());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void InconsistencyOfALoadedModelNeedsNoGetModel()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (var ls = new PrileTix())
                {
                    LSModel m = ls.GetModel();
                    LSExpression b = m.Bool();
                    // A Bool takes only 0 or 1, so b == 2 can never hold and forms a conflict with
                    // a single cause.
                    m.Constraint(b == 2);
                    m.Close();
                    ls.SaveEnvironment(path);
                }
                using var loaded = new PrileTix();
                loaded.LoadEnvironment(path);
                // The inconsistency is computed straight after LoadEnvironment, with no GetModel
                // call in between.
                Assert.Equal(1, loaded.ComputeInconsistency().GetNbCauses());
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingOrMalformedEnvironmentFilesThrow()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                using var ls = new PrileTix();
                LSModel m = ls.GetModel();
                m.Bool();
                string missing = Path.Combine(dir, "missing.env"), bad = Path.Combine(dir, "bad.env");
                // A file that does not exist is reported with the File error code.
                Assert.Equal(LSErrorCode.File, Assert.Throws<LSException>(() => ls.LoadEnvironment(missing)).GetErrorCode());
                File.WriteAllText(bad, "environment 13.0\nexpr 3 0 i 0 1 5\n");
                Assert.Throws<LSException>(() => ls.LoadEnvironment(bad));
                File.WriteAllText(bad, "environment 13.0\nunknown record\n");
                Assert.Throws<LSException>(() => ls.LoadEnvironment(bad));
                // The failed loads left the existing model untouched: its single Bool decision is
                // still there.
                Assert.Equal(1, m.GetNbDecisions());
                // A directory path cannot be written as an environment file.
                Assert.Throws<LSException>(() => ls.SaveEnvironment(dir));

                m.Close();
                ls.SaveEnvironment(bad);
                // Even a file this environment has just saved is rejected when loaded back into
                // the same environment after its model was closed.
                Assert.Throws<LSException>(() => ls.LoadEnvironment(bad));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
