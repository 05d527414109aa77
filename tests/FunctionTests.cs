/*
 * Tests external and lambda functions in the model. External functions are C# delegates invoked
 * through Call, with bounds, NaN tolerance and surrogate evaluation points set on each call's
 * external context; their exceptions and bad results surface from whichever Solve or value read
 * ran them. Lambda functions build expressions over argument placeholders and serve calls, sums,
 * arrays, sorts, distincts and conjunctions.
 */
using System;
using priletix;
using Xunit;

namespace tests
{
    public class FunctionTests
    {
        [Fact]
        public void P8_ExternalFunctionsAreCalledWithTheArgumentsOfTheirCall()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 9), b = m.Bool();
            string seen = null;
            LSExpression fi = m.CreateIntExternalFunction(v =>
            {
                // Called with x, b and 0.5, the function sees three arguments (an int, a bool and
                // a double), giving "3 True False True True".
                seen = $"{v.Count()} {v.IsInt(0)} {v.IsBool(0)} {v.IsBool(1)} {v.IsDouble(2)}";
                return 10 * v.GetIntValue(0) + v.GetIntValue(1);
            });
            LSExpression fd = m.CreateDoubleExternalFunction(v => v.GetDoubleValue(0) / 2);
            LSExpression fia = m.CreateIntArrayExternalFunction(v => new[] { v.GetIntValue(0), -v.GetIntValue(0) });
            LSExpression fda = m.DoubleArrayExternalFunction(v => { var d = new double[v.Count()]; v.CopyTo(d); return d; });
            // ci evaluates to 10 * x + b; under ci <= 47 the maximum is x = 4 and b = 1, giving
            // 41, since x = 5 already gives 50.
            LSExpression ci = m.Call(fi, x, b, m.CreateConstant(0.5));
            LSExpression cd = m.Call(fd, m.CreateConstant(3.0));
            LSExpression ca = m.Call(fia, x), cda = m.Call(fda, x, m.CreateConstant(1.5));
            LSExternalContext ctx = ci.GetExternalContext();
            ctx.SetLowerBound(0L);
            ctx.SetIntUpperBound(99);
            cd.GetExternalContext().SetDoubleUpperBound(2.5);
            cd.GetExternalContext().SetNanable(true);
            m.Constraint(ci <= 47);
            m.Maximize(ci);
            m.Close();
            Assert.Equal((0L, 99L), (ctx.GetIntLowerBound(), ctx.GetIntUpperBound()));
            Assert.Equal((double.NegativeInfinity, 2.5, true), (cd.GetExternalContext().GetDoubleLowerBound(),
                cd.GetExternalContext().GetDoubleUpperBound(), cd.GetExternalContext().IsNanable()));
            // Values can be read right after Close, before any Solve: 3.0 / 2 = 1.5.
            Assert.Equal(1.5, cd.GetDoubleValue());

            ls.GetParam().SetVerbosity(0);
            ls.Solve();
            Assert.Equal((4L, 1L, 41L), (x.GetIntValue(), b.GetIntValue(), ci.GetIntValue()));
            Assert.Equal("3 True False True True", seen);
            // The int array returns x and its negation, {4, -4}; the double array copies its
            // arguments, so x = 4 and 1.5 give {4, 1.5}.
            Assert.Equal("{4, -4}", ca.GetArrayValue().ToString());
            Assert.Equal("{4, 1.5}", cda.GetArrayValue().ToString());
        }

        [Fact]
        public void SurrogateFunctionTakesEvaluationPointsAndCountsCallsAgainstItsLimit()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 4);
            int calls = 0;
            LSExpression call = m.Call(m.CreateDoubleExternalFunction(v => { calls++; return -v.GetIntValue(0); }), x);
            LSSurrogateParameters sp = call.GetExternalContext().EnableSurrogateModeling();
            sp.SetEvaluationLimit(3);
            // The stored point gives x = 0 the value -10, lower than -x reaches anywhere in 0 to
            // 4.
            LSEvaluationPoint known = sp.CreateEvaluationPoint();
            known.AddArgument(0L);
            known.SetReturnValue(-10.0);
            m.Minimize(call);
            m.Close();
            ls.GetParam().SetVerbosity(0);
            ls.Solve();

            // With the stored point at index 0, the three counted calls fill indices 1 to 3,
            // making four points; the minimum stays at x = 0 with -10.
            Assert.Equal((0L, -10.0, 3, 4), (x.GetIntValue(), call.GetDoubleValue(), calls, sp.GetNbEvaluationPoints()));
            LSEvaluationPoint first = sp.GetEvaluationPoint(1);
            Assert.True(first.IsIntArgument(0) && first.IsDoubleReturnValue());
            Assert.Equal((1L, -1.0), (first.GetIntArgument(0), first.GetDoubleReturnValue()));
            // x = 4 lay past the limit, so nothing is proven.
            Assert.Equal(LSSolutionStatus.Feasible, ls.GetSolution().GetStatus());
        }

        [Fact]
        public void FailuresOfExternalFunctionsComeOutOfTheCallThatRanThem()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 3);
            var boom = new InvalidOperationException("boom");
            LSExpression thrower = m.Call(m.CreateIntExternalFunction(v => v.GetIntValue(0) == 2 ? throw boom : 0), x);
            // An array function that returns null fails only when At reads it, with a
            // NullReferenceException.
            LSExpression none = m.At(m.Call(m.CreateIntArrayExternalFunction(v => null), x), 0);
            LSExpression nan = m.Call(m.CreateDoubleExternalFunction(v => double.NaN), x);
            LSExpression nanable = m.Call(m.CreateDoubleExternalFunction(v => double.NaN), x);
            nanable.GetExternalContext().SetNanable(true);
            m.Minimize(thrower);
            m.Close();
            ls.GetParam().SetVerbosity(0);
            // The exception raised at x = 2 comes out of Solve as the same object and leaves the
            // environment Stopped.
            Assert.Same(boom, Assert.Throws<InvalidOperationException>(() => ls.Solve()));
            Assert.Equal(LSState.Stopped, ls.GetState());
            x.SetValue(2);
            for (int k = 0; k < 2; k++)
                Assert.Same(boom, Assert.Throws<InvalidOperationException>(() => thrower.GetIntValue()));
            Assert.Throws<NullReferenceException>(() => none.GetIntValue());
            // NaN is an error unless the context is marked nanable, in which case the value reads
            // as undefined.
            Assert.Throws<LSException>(() => nan.GetDoubleValue());
            Assert.True(nanable.IsUndefined());
        }

        [Fact]
        public void ExternalContextChecksTheSubtypeTheStateAndThePositions()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 3);
            LSExpression ci = m.Call(m.CreateIntExternalFunction(v => 1), x);
            LSExpression cd = m.Call(m.CreateDoubleExternalFunction(v => 1), x);
            // Int contexts reject double bounds and the NaN setting, double contexts reject int
            // bounds, and an expression that is not a call has no context.
            Assert.Throws<LSException>(() => ci.GetExternalContext().SetLowerBound(1.5));
            Assert.Throws<LSException>(() => ci.GetExternalContext().IsNanable());
            Assert.Throws<LSException>(() => cd.GetExternalContext().SetUpperBound(3L));
            Assert.Throws<LSException>(() => cd.GetExternalContext().GetIntLowerBound());
            Assert.Throws<LSException>(() => x.GetExternalContext());

            LSEvaluationPoint p = cd.GetExternalContext().EnableSurrogateModeling().CreateEvaluationPoint();
            p.AddArgument(1L);
            // One argument was added, so only index 0 is valid; -1 and 1 both throw.
            Assert.Throws<LSException>(() => p.SetArgument(-1, 2L));
            Assert.Throws<LSException>(() => p.GetIntArgument(-1));
            Assert.Throws<LSException>(() => p.GetIntArgument(1));
            // After Close, context settings and enabling surrogate modeling are rejected.
            m.Close();
            Assert.Throws<LSException>(() => cd.GetExternalContext().SetNanable(true));
            Assert.Throws<LSException>(() => ci.GetExternalContext().EnableSurrogateModeling());
        }

        [Fact]
        public void P9_LambdaFunctionsServeCallsAggregatesArraysSortsAndDistincts()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 5);
            LSExpression square = m.LambdaFunction(a => a * a);
            // Range(0, x) runs from 0 to x - 1, so x = 4 sums 0 + 1 + 4 + 9 = 14, while x = 5
            // would give 30 and break sum <= 20.
            LSExpression sum = m.Sum(m.Range(0, x), square);
            // With x = 4, the three-argument lambda gives 4 * 4 - 1 = 15.
            LSExpression call = m.Call(m.CreateLambdaFunction(3, a => a[0] * a[1] - a[2]), x, x, m.CreateConstant(1));
            // squares maps 0 to 3 onto 0, 1, 4 and 9, with -1 for indices outside that range, so
            // At(squares, 2) is 4 and At(squares, 7) is -1.
            LSExpression squares = m.Array(m.Range(0, 4), square, -1);
            LSExpression at = m.At(squares, 2), outside = m.At(squares, 7);
            // The boolean comparator a > b sorts in descending order; the distinct below keeps one
            // element per key a % 3, giving {0, 1, 2}.
            LSExpression sorted = m.Sort(m.Array(2L, 3L, 1L), m.LambdaFunction((a, b) => a > b));
            LSExpression distinct = m.Distinct(m.Range(0, 7), m.LambdaFunction(a => a % 3));
            LSExpression all = m.And(m.Range(0, 4), m.LambdaFunction(a => a < 4));
            m.Constraint(sum <= 20);
            m.Maximize(sum);
            m.Close();
            ls.GetParam().SetVerbosity(0);
            ls.Solve();

            Assert.Equal((4L, 14L, 15L), (x.GetIntValue(), sum.GetIntValue(), call.GetIntValue()));
            Assert.Equal((4L, -1L, true), (at.GetIntValue(), outside.GetIntValue(), all.GetValue() == 1));
            Assert.Equal("{3, 2, 1}", sorted.GetArrayValue().ToString());
            Assert.Equal("{0, 1, 2}", distinct.GetCollectionValue().ToString());
        }

        [Fact]
        public void LambdaFormsFollowTheirKindsAndBindOnlyInsideACall()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression body = null;
            // body captures the lambda's inner expression, whose argument is bound only during a
            // call, so it reads as undefined outside one.
            LSExpression inc = m.LambdaFunction(a => body = a + 1);
            LSExpression call = m.Call(inc, m.CreateConstant(2));
            LSExpression wrongArity = m.Call(inc, m.CreateConstant(2), m.CreateConstant(3));
            LSExpression byDifference = m.Sort(m.Array(2L, 3L, 1L), m.LambdaFunction((a, b) => b - a));
            // A two-argument lambda serves as an equality test for Distinct: parity splits 1 to 5
            // into two classes, listed as {1, 2}.
            LSExpression classes = m.Distinct(m.Range(1, 6), m.LambdaFunction((a, b) => a % 2 == b % 2));
            // Both ranges yield 1 and 2, so the sum is (1+1)(1+2) + (2+1)(2+2) = 6 + 12 = 18.
            LSExpression nested = m.Sum(m.Range(1, 3), m.LambdaFunction(a => m.Prod(m.Range(1, 3), m.LambdaFunction(c => a + c))));
            m.Close();
            Assert.True(body.IsUndefined() && wrongArity.IsUndefined());
            Assert.Equal(3, call.GetIntValue());
            Assert.Equal("{3, 2, 1}", byDifference.GetArrayValue().ToString());
            Assert.Equal("{1, 2}", classes.GetCollectionValue().ToString());
            Assert.Equal(2 * 3 + 3 * 4, nested.GetIntValue());
        }
    }
}
