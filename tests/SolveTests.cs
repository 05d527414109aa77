/*
 * Runs full solves on small PrileTix models and reads the results back through expression values
 * and LSSolution. Models are built, closed, optionally given start values and then solved. Quiet
 * sets verbosity 0 so those solves print nothing. The tests cover an optimal knapsack, operators
 * evaluated on hand-set values, infeasible and inconsistent models, solving from given values, and
 * logging.
 */
using System;
using System.IO;
using System.Linq;
using priletix;
using Xunit;

namespace tests
{
    public class SolveTests
    {
        /// <summary>
        /// The caller owns and disposes the returned environment.
        /// </summary>
        private static PrileTix Quiet()
        {
            var ls = new PrileTix();
            ls.GetParam().SetVerbosity(0);
            return ls;
        }

        [Fact]
        public void P4_SolveProvesASmallModelAndReadsItsValues()
        {
            using var ls = Quiet();
            LSModel m = ls.GetModel();
            long[] weights = { 3, 4, 5, 6 }, values = { 4, 5, 6, 8 };
            LSExpression[] take = weights.Select(w => m.Bool()).ToArray();
            LSExpression weight = m.Scalar(m.Array(take), m.Array(weights));
            // With a capacity of 10, the best pick is items 1 and 3: weight 4 + 6 = 10 and value 5
            // + 8 = 13. Any three items weigh at least 12, and every other pair that fits is worth
            // less.
            LSExpression value = m.Sum(Enumerable.Range(0, 4).Select(k => take[k] * values[k]));
            LSExpression fits = weight <= 10;
            m.Constraint(fits);
            m.Maximize(value);
            // These are created before Close, so they belong to the model and get values from the
            // solve.
            LSExpression ratio = value / weight, chosen = m.Array(take);
            m.Close();
            ls.Solve();

            LSSolution solution = ls.GetSolution();
            Assert.Equal(LSState.Stopped, ls.GetState());
            Assert.Equal(LSSolutionStatus.Optimal, solution.GetStatus());
            // The bound equals the value and the gap is 0, so optimality is proven, and ratio is
            // 13 / 10.
            Assert.Equal((13L, 13L, 0.0), (value.GetValue(), solution.GetIntObjectiveBound(0), solution.GetObjectiveGap(0)));
            Assert.Equal(13.0 / 10, ratio.GetDoubleValue(), 9);
            Assert.True(!fits.IsViolated() && !ratio.IsUndefined() && fits.GetIntValue() == 1);
            Assert.Equal(new long[] { 0, 1, 0, 1 }, Enumerable.Range(0, 4).Select(k => chosen.GetArrayValue().GetIntValue(k)));
            Assert.True(chosen.GetArrayValue().IsBool(0));

            using (var other = Quiet())
            {
                // Solving a second environment leaves this solution's status unchanged.
                other.GetModel().Close();
                other.Solve();
            }
            Assert.Equal(LSSolutionStatus.Optimal, solution.GetStatus());

            // After Clear, value and weight read 0. The empty pick still fits, so the status is
            // Feasible, and value / weight divides by zero, leaving ratio undefined.
            solution.Clear();
            Assert.Equal((0L, LSSolutionStatus.Feasible), (value.GetValue(), solution.GetStatus()));
            Assert.True(ratio.IsUndefined());
        }

        [Fact]
        public void OperatorsEvaluateOnGivenValues()
        {
            using var ls = Quiet();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(-10, 10), y = m.Float(-5, 5), l = m.List(5), s = m.Set(5), i = m.Interval(0, 20);
            LSExpression arr = m.Array(4L, 1L, 3L);
            // The checks are traced from x = 7, y = 0.5, l = {0, 1, 3}, s = {2, 4} and i = [4, 9).
            // Scalar(arr, arr) = 16 + 1 + 9 = 26, Round(0.5 × 5) = 3, and Piecewise through (0, 0)
            // and (10, 100) maps 7 to 70. l and s hold 0 to 4 once each, so they partition. l
            // shares 3 with Range(3, 5), so they are not disjoint. Find gives 1 because s contains
            // 4, and l ∩ [1, 4) = {1, 3} counts 2.
            var checks = new (LSExpression, double)[]
            {
                (x + y, 7.5), (x - 2, 5), (x * y, 3.5), (m.Max(m.Max(x, 2), 9), 9), (m.Min(arr), 1), (m.Sum(arr), 8),
                (m.Prod(arr), 12), (x == 7, 1), (x != 7, 0), (x >= 8, 0), (y < 1, 1), (m.If(x > 0, 5, 6), 5),
                (!(x > 0), 0), (m.And(x > 0, y > 0), 1), (m.Or(x < 0, y < 0), 0), (m.Xor(x > 0, y > 0), 0),
                (m.Abs(-3 - x), 10), (m.Dist(x, 10), 3), (x / 2, 3.5), (x % 4, 3), (m.At(arr, 2), 3),
                (m.Scalar(arr, arr), 26), (m.Ceil(y), 1), (m.Floor(y), 0), (m.Round(y * 5), 3), (m.Sqrt(x + 2), 3),
                (m.Log(m.Exp(y)), 0.5), (m.Pow(x, 2), 49), (m.Cos(y * 0), 1), (m.Sin(y * 0), 0), (m.Tan(y * 0), 0),
                (m.Piecewise(m.Array(0.0, 10.0), m.Array(0.0, 100.0), x), 70), (m.Count(l), 3), (m.IndexOf(l, 1), 1),
                (m.IndexOf(l, 2), -1), (m.Contains(s, 4), 1), (m.At(l, 2), 3), (m.Partition(l, s), 1),
                (m.Disjoint(l, m.Range(3, 5)), 0), (m.Cover(l, s), 1), (m.Find(m.Array(l, s), 4), 1),
                (m.Count(m.Range(2, 6)), 4), (m.At(m.Sort(arr), 0), 1), (m.Count(m.Distinct(m.Array(2L, 2L, 5L))), 2),
                (m.Count(m.Intersection(l, m.Range(1, 4))), 2), (m.Start(i), 4), (m.End(i), 9), (m.Length(i), 5),
            };
            // Each is undefined at x = 7: the first divides by x − 7 = 0, the second takes the log
            // of 0, and the third reads index 5 of a three-element array.
            LSExpression byZero = x / (x - 7), logOfZero = m.Log(x - 7), outside = m.At(arr, 5);
            m.Close();
            x.SetValue(7);
            y.SetValue(0.5);
            foreach (long v in new long[] { 0, 1, 3 })
                l.GetCollectionValue().Add(v);
            s.GetCollectionValue().Add(2);
            s.GetCollectionValue().Add(4);
            i.SetValue(new LSInterval(4, 9));

            foreach (var (expr, expected) in checks)
                Assert.True(Math.Abs(expected - (expr.IsDouble() ? expr.GetDoubleValue() : expr.GetIntValue())) < 1e-9, expr.ToString());
            Assert.True(byZero.IsUndefined() && logOfZero.IsUndefined() && outside.IsUndefined());
            Assert.Equal("{0, 1, 3}", l.GetCollectionValue().ToString());
        }

        [Fact]
        public void ConstraintsThatCannotAllHoldLeaveAnInfeasibleSolutionOrAProof()
        {
            using var ls = Quiet();
            LSModel m = ls.GetModel();
            LSExpression y = m.Float(0, 10);
            // y cannot be both at most 2 and at least 5, so the solve ends infeasible, with
            // exactly one of those two violated while y <= 9 still holds.
            LSExpression low = y <= 2, high = y >= 5, loose = y <= 9;
            m.Constraint(low);
            m.Constraint(high);
            m.Constraint(loose);
            m.Close();
            ls.GetParam().SetIterationLimit(2000);
            ls.Solve();
            Assert.Equal(LSSolutionStatus.Infeasible, ls.GetSolution().GetStatus());
            Assert.True(low.IsViolated() != high.IsViolated() && !loose.IsViolated());

            using var small = Quiet();
            LSModel n = small.GetModel();
            LSExpression x = n.Int(0, 3);
            // x lies in 0..3, so x > 5 fails for every value, and the status is Inconsistent
            // rather than Infeasible.
            n.Constraint(x > 5);
            n.Minimize(x);
            n.Close();
            small.Solve();
            Assert.Equal(LSSolutionStatus.Inconsistent, small.GetSolution().GetStatus());
        }

        [Fact]
        public void P5_SolveStartsFromTheGivenValues()
        {
            using var ls = Quiet();
            LSModel m = ls.GetModel();
            LSExpression l = m.List(4), s = m.Set(4), y = m.Float(0, 10);
            m.Constraint(m.Partition(l, s));
            m.Minimize(y + m.Count(s));
            m.Close();
            LSCollection list = l.GetCollectionValue();
            list.Add(2);
            list.Add(0);
            s.GetCollectionValue().Add(1);
            s.GetCollectionValue().Add(3);
            y.SetValue(4.0);
            // 0 is already in the list and 11 lies outside Float(0, 10), so both changes are
            // refused.
            Assert.Throws<LSException>(() => list.Add(0));
            Assert.Throws<LSException>(() => y.SetValue(11.0));

            // With zero iterations the solve keeps the given start. The list stays {2, 0}, and
            // together with s = {1, 3} the two cover 0 to 3 once each, so the partition holds.
            ls.GetParam().SetIterationLimit(0);
            ls.Solve();
            Assert.Equal("{2, 0}", l.GetCollectionValue().ToString());
            Assert.Equal(LSSolutionStatus.Feasible, ls.GetSolution().GetStatus());

            ls.GetParam().SetIterationLimit(3000);
            ls.Solve();
            Assert.Equal(LSSolutionStatus.Feasible, ls.GetSolution().GetStatus());
            // y only adds to the minimized objective, so more iterations drive it down toward 0.
            Assert.True(y.GetDoubleValue() < 0.1);
            l.GetCollectionValue().Clear();
            // Emptying the list breaks the partition, and the solution status reflects this at
            // once.
            Assert.Equal(LSSolutionStatus.Infeasible, ls.GetSolution().GetStatus());
        }

        [Fact]
        public void TheLogWriterAndTheLogFileReceiveTheSolveLines()
        {
            using var ls = new PrileTix();
            var writer = new StringWriter();
            string path = Path.GetTempFileName();
            // Lines go to both the writer and the file, so after the first solve the two hold the
            // same text.
            ls.GetParam().SetLogWriter(writer);
            ls.GetParam().SetLogFile(path);
            LSModel m = ls.GetModel();
            m.Maximize(m.Bool());
            m.Close();
            ls.Solve();
            Assert.StartsWith("Model: 1 expressions, 1 decisions", writer.ToString());
            Assert.Contains("Stopped:", writer.ToString());
            Assert.Equal(writer.ToString(), File.ReadAllText(path));

            string before = writer.ToString();
            // At verbosity 0 the writer receives nothing new, yet the emptied log file still gets
            // the second solve's lines.
            ls.GetParam().SetVerbosity(0);
            File.WriteAllText(path, "");
            ls.Solve();
            Assert.Equal(before, writer.ToString());
            Assert.Contains("Stopped:", File.ReadAllText(path));
            File.Delete(path);
        }
    }
}
