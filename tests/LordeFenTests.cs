/*
 * Exercises LordeFen, a solver that optimizes an objective computed by a managed callback. The
 * Problem helper wires the callback into a Call expression with x, y and a Bool as arguments,
 * makes that call the single objective and closes the model. Inside the callback, an
 * LSBBNativeContext exposes those arguments at indices 0, 1 and 2. The tests count or record the
 * callback's invocations to check evaluation limits, stopping, objective bounds, seeds, directions
 * and evaluation points.
 */
using System.Collections.Generic;
using lordefen;
using Xunit;

namespace tests
{
    public class LordeFenTests
    {
        // Minimizes or maximizes f(x, y, b) over x in Int(0, 10), y in Float(-1, 1) and b in Bool.
        private static (LordeFen, LSBBExpression, LSBBExpression, LSBBExpression) Problem(
            LSBBNativeFunction f, LSBBObjectiveDirection direction = LSBBObjectiveDirection.Minimize)
        {
            // The caller owns the returned LordeFen and must dispose it. The function is the first
            // operand of the call, so context index 0 is x.
            var ls = new LordeFen();
            LSBBModel m = ls.GetModel();
            LSBBExpression x = m.Int(0, 10), y = m.Float(-1, 1), call = m.Call();
            call.AddOperand(m.CreateNativeFunction(f));
            call.AddOperand(x);
            call.AddOperand(y);
            call.AddOperand(m.Bool());
            m.AddObjective(call, direction);
            m.Close();
            return (ls, x, y, call);
        }

        /// <summary>
        /// Square is (x − 3)² + y², which is 0 only at x = 3, y = 0; for x = 5, y = 1 it gives 4 +
        /// 1 = 5.
        /// </summary>
        private static double Square(LSBBNativeContext c)
        {
            double dx = c.GetIntValue(0) - 3, y = c.GetDoubleValue(1);
            return dx * dx + y * y;
        }

        [Fact]
        public void L1_ModelOfDecisionsAndCall()
        {
            using var ls = new LordeFen();
            LSBBModel m = ls.GetModel();
            LSBBExpression b = m.Bool(), x = m.Int(0, 5), y = m.Float(0, 1), call = m.Call();
            call.AddOperand(m.CreateNativeFunction(c => 0));
            call.AddOperand(b);
            call.AddOperand(x);
            call.AddOperand(y);
            m.AddObjective(call, LSBBObjectiveDirection.Minimize);
            Assert.False(m.IsClosed());
            m.Close();
            Assert.True(m.IsClosed());
            // A Bool reports as both bool and int and never as double; the call's result is a
            // double.
            Assert.True(b.IsBool() && b.IsInt() && !b.IsDouble());
            Assert.True(!x.IsBool() && x.IsInt() && !x.IsDouble());
            Assert.True(!y.IsInt() && y.IsDouble() && call.IsDouble());
        }

        [Fact]
        public void L2_ParametersAreKeptAndTheEvaluationLimitHolds()
        {
            int calls = 0;
            var (ls, _, _, _) = Problem(c => ++calls);
            using (ls)
            {
                LSBBParam p = ls.GetParam();
                p.SetSeed(7);
                p.SetTimeLimit(60);
                p.SetEvaluationLimit(7);
                // The callback returns 1, 2, 3 and so on, so a bound of −1 is never reached while
                // minimizing, and only the evaluation limit ends the solve.
                p.SetObjectiveBound(-1);
                Assert.Equal((7, 60, 7), (p.GetSeed(), p.GetTimeLimit(), p.GetEvaluationLimit()));
                ls.Solve();
                // Exactly seven evaluations run, matching the limit.
                Assert.Equal(7, calls);
            }
        }

        [Fact]
        public void L3_SolveCallsTheFunctionWithItsArgumentsAndKeepsTheBest()
        {
            var seen = new List<string>();
            var (ls, x, y, call) = Problem(c =>
            {
                // Each call records its argument count, argument types and the solver state as
                // seen from inside the callback. Argument 2 is the Bool, which also reads as an
                // int.
                seen.Add($"{c.Count()} {c.IsInt(0)} {c.IsDouble(1)} {c.IsBool(2) && c.IsInt(2)} {c.GetLordeFen().GetState()}");
                return Square(c);
            });
            using (ls)
            {
                ls.Solve();
                Assert.Equal(LSBBState.Stopped, ls.GetState());
                // The set collapses repeats, so a single entry means every call saw three
                // arguments of the same types while the solver was Running.
                Assert.Equal("3 True True True Running", Assert.Single(new HashSet<string>(seen)));
                LSBBSolution s = ls.GetSolution();
                // At x = 3 the first term of Square is 0, so the stored call value is just y².
                Assert.Equal(3, s.GetIntValue(x));
                double v = s.GetDoubleValue(y);
                Assert.Equal(v * v, s.GetDoubleValue(call));
            }
        }

        [Fact]
        public void L4_EvaluationPointIsAKnownEvaluation()
        {
            int calls = 0;
            var (ls, x, y, call) = Problem(c => { calls++; return Square(c); });
            using (ls)
            {
                LSBBEvaluationPoint p = ls.GetModel().CreateEvaluationPoint(call);
                p.AddArgumentInt(4);
                p.AddArgumentDouble(0.5);
                p.AddArgumentInt(1);
                // The Set calls overwrite values added above, leaving the arguments 9, 0.25 and 1.
                // Argument 1 is a double, so IsArgumentInt(1) is false.
                p.SetArgumentInt(0, 9);
                p.SetArgumentDouble(1, 0.25);
                p.SetReturnedValue(-1);
                Assert.True(p.IsArgumentInt(0) && p.IsArgumentDouble(1) && !p.IsArgumentInt(1));
                Assert.Equal((9L, 0.25, -1.0), (p.GetArgumentInt(0), p.GetArgumentDouble(1), p.GetReturnedValue()));
                ls.GetParam().SetEvaluationLimit(10);
                ls.Solve();
                // The point with a returned value counts as one of the ten evaluations without
                // calling the function, which leaves nine calls. Square never goes below 0, so the
                // recorded −1 stays the best solution.
                Assert.Equal(9, calls);
                LSBBSolution s = ls.GetSolution();
                Assert.Equal((9L, 0.25, -1.0), (s.GetIntValue(x), s.GetDoubleValue(y), s.GetDoubleValue(call)));
            }
        }

        [Fact]
        public void L5_ForeignExpressionAndDisposedLordeFenThrow()
        {
            using var other = new LordeFen();
            LSBBExpression foreign = other.GetModel().Call();
            var ls = new LordeFen();
            LSBBModel m = ls.GetModel();
            LSBBExpression call = m.Call();
            // Expressions belong to the LordeFen that created them, and using one from another
            // instance throws.
            Assert.Throws<LSBBException>(() => m.AddObjective(foreign, LSBBObjectiveDirection.Minimize));
            Assert.Throws<LSBBException>(() => call.AddOperand(foreign));
            // After Dispose, every call on the instance, and on the expressions it created,
            // throws.
            ls.Dispose();
            Assert.Throws<LSBBException>(() => ls.GetModel());
            Assert.Throws<LSBBException>(() => call.IsDouble());
            Assert.Throws<LSBBException>(() => ls.Solve());
        }

        [Fact]
        public void WithoutLimitTheSolveRunsTheFixedBudget()
        {
            int calls = 0;
            var (ls, _, _, _) = Problem(c => ++calls);
            using (ls)
                ls.Solve();
            // With no evaluation limit set, the solve stops after 1000 evaluations.
            Assert.Equal(1000, calls);
        }

        [Fact]
        public void StopInsideTheFunctionEndsTheSolve()
        {
            int calls = 0;
            var (ls, _, _, _) = Problem(c =>
            {
                if (++calls == 3)
                    c.GetLordeFen().Stop();
                return calls;
            });
            using (ls)
            {
                ls.Solve();
                Assert.Equal(LSBBState.Stopped, ls.GetState());
            }
            Assert.Equal(3, calls);
        }

        [Fact]
        public void ObjectiveBoundEndsTheSolveOnceReached()
        {
            int calls = 0, firstReached = 0;
            var (ls, _, _, call) = Problem(c =>
            {
                calls++;
                double v = Square(c);
                // Records the first evaluation whose value reaches the bound of 0.5.
                if (v <= 0.5 && firstReached == 0)
                    firstReached = calls;
                return v;
            });
            using (ls)
            {
                ls.GetParam().SetObjectiveBound(0.5);
                ls.Solve();
                Assert.True(ls.GetSolution().GetDoubleValue(call) <= 0.5);
            }
            // The solve ends right at that evaluation, before the default budget of 1000.
            Assert.Equal(firstReached, calls);
            Assert.True(calls < 1000);
        }

        [Theory]
        [InlineData(LSBBObjectiveDirection.Minimize, 0)]
        [InlineData(LSBBObjectiveDirection.Maximize, 10)]
        public void TheDirectionChoosesTheBest(LSBBObjectiveDirection direction, long expected)
        {
            // The callback returns x itself, so the best point lies at a bound of Int(0, 10): 0
            // when minimizing and 10 when maximizing.
            var (ls, x, _, call) = Problem(c => c.GetIntValue(0), direction);
            using (ls)
            {
                ls.Solve();
                Assert.Equal(expected, ls.GetSolution().GetIntValue(x));
                Assert.Equal(expected, ls.GetSolution().GetDoubleValue(call));
            }
        }

        [Fact]
        public void TheSeedMakesTheRandomPointsReproducible()
        {
            // Builds a fresh problem for each run and records the y argument of each of its five
            // evaluations.
            List<double> Points(int seed)
            {
                var ys = new List<double>();
                var (ls, _, _, _) = Problem(c => { ys.Add(c.GetDoubleValue(1)); return 0; });
                using (ls)
                {
                    ls.GetParam().SetSeed(seed);
                    ls.GetParam().SetEvaluationLimit(5);
                    ls.Solve();
                }
                return ys;
            }
            Assert.Equal(Points(1), Points(1));
            Assert.NotEqual(Points(1), Points(2));
        }

        [Fact]
        public void PointWithoutReturnedValueIsEvaluatedFirst()
        {
            var xs = new List<long>();
            var (ls, _, _, call) = Problem(c => { xs.Add(c.GetIntValue(0)); return Square(c); });
            using (ls)
            {
                // This point has arguments but no returned value. The solver evaluates it first
                // and stores the result, Square(5, 1) = 4 + 1 = 5.
                LSBBEvaluationPoint p = ls.GetModel().CreateEvaluationPoint(call);
                p.AddArgumentInt(5);
                p.AddArgumentDouble(1);
                p.AddArgumentInt(0);
                ls.GetParam().SetEvaluationLimit(3);
                ls.Solve();
                Assert.Equal(5.0, p.GetReturnedValue());
            }
            Assert.Equal(5, xs[0]);
            // The point's own evaluation counts against the limit of three.
            Assert.Equal(3, xs.Count);
        }
    }
}
