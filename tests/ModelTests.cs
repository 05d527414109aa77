/*
 * Checks the PrileTix modeling layer without solving. It covers building decisions, expressions,
 * constraints and objectives and reading the model structure back. It also covers nested arrays,
 * parameters, error reporting, disposal, version data and the LSInterval value type. Misuse is
 * checked in two groups: errors reported natively, which carry an error code and a function name,
 * and errors caught by managed checks.
 */
using System;
using System.Collections.Generic;
using priletix;
using Xunit;

namespace tests
{
    public class ModelTests
    {
        [Fact]
        public void P1_ModelOfDecisionsExpressionsConstraintsAndObjectives()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            // The six decisions are created in this order, so b is decision 0 and x is decision 1.
            LSExpression b = m.Bool(), x = m.Int(0, 10), f = m.Float(0, 1.5), l = m.List(4), s = m.Set(3), i = m.Interval(0, 9);
            x.SetName("x");
            // 2 * b becomes an unnamed operand of the sum, and unnamed expressions print as #
            // followed by their index.
            LSExpression sum = x + 2 * b;
            LSExpression c = sum <= 8;
            m.Constraint(c);
            m.Maximize(sum + f);
            // Objectives keep their order: the maximize is objective 0 and this minimize is
            // objective 1.
            m.Minimize(m.Count(l) + m.Count(s) + m.Length(i));

            Assert.Equal((6, 1, 2), (m.GetNbDecisions(), m.GetNbConstraints(), m.GetNbObjectives()));
            Assert.Equal(LSObjectiveDirection.Maximize, m.GetObjectiveDirection(0));
            Assert.Equal(x, m.GetDecision(1));
            Assert.Equal(c, m.GetConstraint(0));
            Assert.Equal(LSOperator.Leq, c.GetOperator());
            Assert.True(c.IsConstraint() && m.GetObjective(1).IsObjective() && x.IsDecision() && !sum.IsDecision());
            Assert.Equal(x, m.GetExpression("x"));
            Assert.Equal(sum, m.GetExpression(sum.GetIndex()));
            Assert.Equal(x, sum.GetOperand(0));
            Assert.True(m.CreateConstant(2).IsConstant() && !x.IsConstant());
            Assert.True(b.IsBool() && b.IsInt() && x.IsInt() && !x.IsBool() && f.IsDouble() && (x + f).IsDouble());
            Assert.True(l.IsCollection() && s.IsCollection() && i.IsInterval() && m.Array(x, b).IsArray());
            // Division and Sqrt give doubles even on integer operands, while modulo and Round give
            // ints.
            Assert.True(m.LambdaFunction(a => a + 1).IsFunction() && m.Sqrt(x).IsDouble() && (x / 2).IsDouble());
            Assert.True((x % 3).IsInt() && m.Round(f).IsInt() && m.At(m.Array(1.5, 2.5), x).IsDouble());
            Assert.True(x.IsNamed() && !sum.IsNamed());
            Assert.Equal("x", x.GetName());
            Assert.Equal("Sum(x, #15)", sum.ToString());
            Assert.Contains("1 constraints, 2 objectives", m.ToString());
            Assert.Contains("maximize #", m.ToString());

            int nbOperands = m.GetNbOperands();
            // AddOperand grows this sum to three operands and raises the model-wide operand count
            // by one. SetOperand replaces the second operand, 2 * b, without changing either
            // count.
            sum.AddOperand(3);
            sum.SetOperand(1, b);
            Assert.Equal((3, b), (sum.GetNbOperands(), sum.GetOperand(1)));
            Assert.Equal(nbOperands + 1, m.GetNbOperands());

            m.Close();
            Assert.True(m.IsClosed());
            // Closing does not start a solve, so the environment stays in the Stopped state.
            Assert.Equal(LSState.Stopped, ls.GetState());
            m.Open();
            Assert.False(m.IsClosed());
            // The model must be reopened before removing. The constraint is removed by its
            // expression and the objective by its index, which leaves zero constraints and one
            // objective.
            m.RemoveConstraint(c);
            m.RemoveObjective(1);
            Assert.Equal((0, 1), (m.GetNbConstraints(), m.GetNbObjectives()));
        }

        [Fact]
        public void P2_ArraysFromCollectionsAreNestedAndShareReferences()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            var row = new long[] { 1, 2 };
            // The same row array passed twice yields one shared sub-array expression, so operands
            // 0 and 1 are equal. The List<double> becomes an array of doubles.
            LSExpression jagged = m.Array(new object[] { row, row, new List<double> { 0.5 } });
            Assert.Equal(3, jagged.GetNbOperands());
            Assert.Equal(jagged.GetOperand(0), jagged.GetOperand(1));
            Assert.True(jagged.GetOperand(2).GetOperand(0).IsDouble());

            // A rectangular array becomes an array of rows, here two operands of three each, and
            // matrix[1, 2] picks 6.
            LSExpression matrix = m.Array(new int[,] { { 1, 2, 3 }, { 4, 5, 6 } });
            Assert.Equal((2, 3), (matrix.GetNbOperands(), matrix.GetOperand(1).GetNbOperands()));
            LSExpression element = matrix[1, 2];
            // The cast sends the float array through the general collection overload; its element
            // reads back as the double 0.5.
            LSExpression floats = m.Array((System.Collections.IEnumerable)new float[] { 0.5f });

            m.Close();
            // Constant arrays can be read right after Close, with no Solve.
            Assert.Equal(6, element.GetIntValue());
            Assert.Equal(0.5, floats.GetArrayValue().GetDoubleValue(0));
            Assert.Equal(2, jagged.GetArrayValue().GetArrayValue(1).GetIntValue(1));
        }

        [Fact]
        public void P3_ParametersAreStoredAndPrinted()
        {
            using var ls = new PrileTix();
            LSParam p = ls.GetParam();
            p.SetSeed(3);
            p.SetNbThreads(2);
            p.SetTimeLimit(10);
            p.SetIterationLimit(5000);
            p.SetAnnealingLevel(4);
            p.SetVerbosity(0);
            p.SetTimeBetweenDisplays(2);
            p.SetTimeBetweenTicks(3);
            p.SetIterationBetweenTicks(50);
            p.SetLogFile("run.log");
            Assert.Equal((3, 2, 10, 5000L, 4, 0), (p.GetSeed(), p.GetNbThreads(), p.GetTimeLimit(), p.GetIterationLimit(),
                p.GetAnnealingLevel(), p.GetVerbosity()));
            Assert.Equal((2, 3, 50L, "run.log"), (p.GetTimeBetweenDisplays(), p.GetTimeBetweenTicks(),
                p.GetIterationBetweenTicks(), p.GetLogFile()));

            // Until it is set, an advanced parameter reports as unset, and reads return the given
            // default of the requested type.
            Assert.False(p.IsAdvancedParamSet("moves"));
            Assert.Equal((7, 0.5, "none"), (p.GetAdvancedParam("moves", 7), p.GetAdvancedParam("ratio", 0.5),
                p.GetAdvancedParam("mode", "none")));
            p.SetAdvancedParam("moves", 9);
            p.SetAdvancedParam("ratio", 0.25);
            p.SetAdvancedParam("mode", "fast");
            Assert.True(p.IsAdvancedParamSet("moves"));
            Assert.Equal((9, 0.25, "fast"), (p.GetAdvancedParam("moves", 7), p.GetAdvancedParam("ratio", 0.5),
                p.GetAdvancedParam("mode", "none")));

            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 9);
            m.Minimize(x);
            m.Maximize(x * 0.5);
            // Thresholds are indexed by objective. The integer minimize objective defaults to
            // long.MinValue, and the double maximize objective defaults to positive infinity.
            Assert.Equal((long.MinValue, double.PositiveInfinity), (p.GetIntObjectiveThreshold(0), p.GetDoubleObjectiveThreshold(1)));
            p.SetObjectiveThreshold(0, 4L);
            p.SetObjectiveThreshold(1, 2.5);
            Assert.Equal((4L, 2.5), (p.GetIntObjectiveThreshold(0), p.GetDoubleObjectiveThreshold(1)));
            Assert.Contains("seed = 3", p.ToString());
            Assert.Contains("mode = fast", p.ToString());
        }

        [Fact]
        public void P13_MisuseFoundNativelyThrowsWithItsErrorCode()
        {
            using var ls = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 3);
            // An out-of-range index is caught natively and reported with the Api error code.
            Assert.Equal(LSErrorCode.Api, Assert.Throws<LSException>(() => m.GetExpression(99)).GetErrorCode());
            Assert.Throws<LSException>(() => m.GetExpression("unknown"));
            Assert.Throws<LSException>(() => x.GetOperand(5));
            // x + 1 is an integer, not a boolean, so it cannot become a constraint. Values cannot
            // be read, and Solve cannot run, while the model is still open.
            Assert.Throws<LSException>(() => m.Constraint(x + 1));
            Assert.Throws<LSException>(() => x.GetIntValue());
            Assert.Throws<LSException>(() => ls.Solve());
            m.Close();
            // After Close a decision cannot take operands, and the error names the native function
            // that refused.
            LSException e = Assert.Throws<LSException>(() => x.AddOperand(x));
            Assert.Equal((LSErrorCode.Api, "ls_expr_add_operand"), (e.GetErrorCode(), e.GetFunctionName()));
            Assert.Throws<LSException>(() => x.GetDoubleValue());
            Assert.Throws<LSException>(() => x.GetCollectionValue());
            // x is an integer on 0..3, so neither a double nor a collection value can be read from
            // it, and 4 lies outside its domain.
            Assert.Throws<LSException>(() => x.SetValue(4));
        }

        [Fact]
        public void P13_ManagedChecksThrow()
        {
            using var ls = new PrileTix();
            using var other = new PrileTix();
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 3), y = other.GetModel().Int(0, 3);
            // Expressions from two different environments cannot be combined, constrained or added
            // as operands.
            Assert.Throws<LSException>(() => x + y);
            Assert.Throws<LSException>(() => m.Constraint(y <= 1));
            Assert.Throws<LSException>(() => m.Sum().AddOperand(y));
            // Names with an embedded NUL character are rejected.
            Assert.Throws<LSException>(() => x.SetName("a\0b"));
            // Arrays with a non-zero lower bound, with mixed element types, or with decimal
            // elements are rejected by the managed checks.
            Assert.Throws<LSException>(() => m.Array(System.Array.CreateInstance(typeof(long), new[] { 2, 2 }, new[] { 1, 0 })));
            Assert.Throws<LSException>(() => m.Array(new object[] { 1L, "text" }));
            Assert.Throws<LSException>(() => m.Array(new object[] { 2m }));
        }

        [Fact]
        public void P13_AnyCallAfterDisposeThrows()
        {
            var ls = new PrileTix();
            LSExpression x = ls.GetModel().Bool();
            ls.Dispose();
            // A second Dispose does not throw. Afterwards, every call on the environment and on
            // its expressions throws.
            ls.Dispose();
            Assert.Throws<LSException>(() => ls.GetModel());
            Assert.Throws<LSException>(() => x.GetName());
            Assert.Throws<LSException>(() => ls.GetState());
        }

        [Fact]
        public void P12_VersionAndLicenseAreReadBack()
        {
            // For version 13.0 the version code equals 13 × 10 + 0 = 130.
            Assert.Equal((13, 0, 130), (LSVersion.MajorVersionNumber, LSVersion.MinorVersionNumber, LSVersion.VersionCode));
            Assert.Equal("13.0", LSVersion.Version);
            Assert.True(LSVersion.BuildDate > 0);
            Assert.NotEmpty(LSVersion.Platform + LSVersion.Copyright + LSVersion.Info);
            LSVersion.LicensePath = "/tmp/license.dat";
            // The non-ASCII character checks that license content round-trips unchanged.
            LSVersion.LicenseContent = "key é";
            Assert.Equal(("/tmp/license.dat", "key é"), (LSVersion.LicensePath, LSVersion.LicenseContent));
        }

        [Fact]
        public void P14_IntervalsCountContainEnumerateAndCompare()
        {
            var i = new LSInterval(2, 5);
            // Intervals are half-open: [2, 5) holds 2, 3 and 4, so the count is 5 − 2 = 3 and 5
            // itself is outside.
            Assert.Equal((2L, 5L, 3L), (i.Start(), i.End(), i.Count()));
            Assert.True(i.Contains(2) && !i.Contains(5));
            Assert.Equal(new long[] { 2, 3, 4 }, new List<long>(i));
            Assert.Equal("[2, 5)", i.ToString());
            Assert.True(i == new LSInterval(2, 5) && i != new LSInterval(2, 6));
            // Degenerate means exactly one value, as in [2, 3), while [2, 2) is not degenerate.
            Assert.True(new LSInterval(2, 3).IsDegenerate() && !new LSInterval(2, 2).IsDegenerate());

            var v = new LSInterval(5, 3);
            // An end before the start gives the void interval, which equals LSInterval.Void with
            // the same hash. It counts zero, contains nothing, enumerates nothing, and throws when
            // asked for a start or an end.
            Assert.True(v.IsVoid() && v == LSInterval.Void && v.GetHashCode() == LSInterval.Void.GetHashCode());
            Assert.Equal((0L, false, "void"), (v.Count(), v.Contains(4), v.ToString()));
            Assert.Empty(v);
            Assert.Throws<LSException>(() => v.Start());
            Assert.Throws<LSException>(() => v.End());
        }
    }
}
