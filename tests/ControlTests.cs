/*
 * Tests how a solve is steered and observed: lexicographic objectives split across phases,
 * callback order, statistics of the last run, exceptions and Stop raised from callbacks, callback
 * removal, disabled phases, and model edits between solves. Most tests build a quiet float model
 * through a shared helper that ticks every 100 iterations, so iteration limits translate directly
 * into tick counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using priletix;
using Xunit;

namespace tests
{
    public class ControlTests
    {
        // A quiet solver with one Float decision x, minimized, which the search cannot enumerate.
        private static PrileTix FloatModel(out LSExpression x)
        {
            var ls = new PrileTix();
            ls.GetParam().SetVerbosity(0);
            // With a tick every 100 iterations, a 1000-iteration limit yields 10 Ticked callbacks,
            // and a Stop in the first tick ends the run at 100 iterations.
            ls.GetParam().SetIterationBetweenTicks(100);
            LSModel m = ls.GetModel();
            x = m.Float(0, 10);
            // The constraint x >= 2 over the range 0 to 10 leaves room for infeasible moves, which
            // the statistics test expects to count.
            m.Constraint(x >= 2);
            m.Minimize(x);
            m.Close();
            return ls;
        }

        [Fact]
        public void P6_PhasesOptimizeLexicographicObjectivesUpToTheirOwn()
        {
            using var ls = new PrileTix();
            ls.GetParam().SetVerbosity(0);
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 9), y = m.Int(0, 9);
            m.Constraint(x + y <= 10);
            m.Maximize(x + y);
            m.Minimize(x);
            m.Close();
            // Phase 0 optimises only objective 0, so x + y reaches 10, but the status stays
            // Feasible because objective 1 is not yet optimised.
            LSPhase first = ls.CreatePhase();
            first.SetOptimizedObjective(0);
            ls.Solve();
            LSSolution solution = ls.GetSolution();
            Assert.Equal((10L, LSSolutionStatus.Feasible), (x.GetValue() + y.GetValue(), solution.GetStatus()));
            Assert.Equal(10, solution.GetIntObjectiveBound(0));

            // The second phase defaults to objective 1; minimising x with x + y = 10 and y <= 9
            // gives x = 1 and y = 9, and both objectives are then proven.
            ls.CreatePhase();
            ls.Solve();
            Assert.Equal((1L, 9L, LSSolutionStatus.Optimal), (x.GetValue(), y.GetValue(), solution.GetStatus()));
            Assert.Equal((2, 1), (ls.GetNbPhases(), ls.GetPhase(1).GetOptimizedObjective()));
            Assert.Equal(LSObjectiveDirection.Minimize, m.GetObjectiveDirection(1));
            Assert.Contains("optimized objective 0", first.ToString());
            Assert.Throws<LSException>(() => ls.GetPhase(2));
        }

        [Fact]
        public void P7_CallbacksRunPausedAroundPhasesTicksAndLogLines()
        {
            using var ls = FloatModel(out _);
            var log = new StringWriter();
            ls.GetParam().SetLogWriter(log);
            ls.GetParam().SetVerbosity(1);
            ls.GetParam().SetIterationLimit(1000);
            var calls = new List<LSCallbackType>();
            var states = new HashSet<LSState>();
            LSCallback record = (s, t) => { calls.Add(t); states.Add(s.GetState()); };
            // One delegate is registered for all four event types, so the recorded list shows how
            // they interleave.
            foreach (LSCallbackType type in Enum.GetValues<LSCallbackType>())
                ls.AddCallback(type, record);
            ls.Solve();

            Assert.Equal(new[] { LSState.Paused }, states);
            // Display events are checked against the log lines written through SetLogWriter, then
            // removed to leave PhaseStarted, ten Ticked and PhaseEnded.
            int displays = calls.RemoveAll(t => t == LSCallbackType.Display);
            Assert.Equal(log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Length, displays);
            Assert.True(displays > 0);
            var expected = new List<LSCallbackType> { LSCallbackType.PhaseStarted };
            expected.AddRange(System.Linq.Enumerable.Repeat(LSCallbackType.Ticked, 10));
            expected.Add(LSCallbackType.PhaseEnded);
            Assert.Equal(expected, calls);
        }

        [Fact]
        public void P4_StatisticsCountTheMovesOfTheLastSolve()
        {
            using var ls = FloatModel(out _);
            ls.GetParam().SetIterationLimit(500);
            ls.Solve();
            LSStatistics st = ls.GetStatistics();
            Assert.Equal((500L, 500L), (st.GetNbIterations(), st.GetNbMoves()));
            // Every move is either accepted or rejected, and the improving and infeasible
            // percentages are taken over the 500 moves, so 25 infeasible moves would read 5.
            Assert.Equal(st.GetNbMoves(), st.GetNbAcceptedMoves() + st.GetNbRejectedMoves());
            Assert.InRange(st.GetNbImprovingMoves(), 1, st.GetNbAcceptedMoves());
            Assert.True(st.GetNbInfeasibleMoves() > 0);
            Assert.Equal(100, st.GetPercentAcceptedMoves() + st.GetPercentRejectedMoves(), 6);
            Assert.Equal(100.0 * st.GetNbInfeasibleMoves() / 500, st.GetPercentInfeasibleMoves(), 6);
            Assert.Equal(100.0 * st.GetNbImprovingMoves() / 500, st.GetPercentImprovingMoves(), 6);
            Assert.Equal(0, st.GetRunningTime());
            Assert.Contains("500 iterations", st.GetInfo());
            Assert.Contains("nbIterations = 500", st.ToString());

            // Reusing st after a second solve checks that the counters restart rather than
            // accumulate: 200, not 700.
            ls.GetParam().SetIterationLimit(200);
            ls.Solve();
            Assert.Equal(200, st.GetNbIterations());
        }

        [Fact]
        public void ExceptionThrownInACallbackComesOutOfSolveAsItself()
        {
            using var ls = FloatModel(out _);
            ls.GetParam().SetIterationLimit(1000);
            var thrown = new InvalidOperationException("from a callback");
            int ticks = 0;
            LSCallback fail = (s, t) => { ticks++; throw thrown; };
            ls.AddCallback(LSCallbackType.Ticked, fail);
            // The first Ticked throws, so ticks stays 1, the same exception object comes out of
            // Solve, and the state is left Stopped.
            Assert.Same(thrown, Assert.Throws<InvalidOperationException>(() => ls.Solve()));
            Assert.Equal((1, LSState.Stopped), (ticks, ls.GetState()));

            Assert.True(ls.RemoveCallback(LSCallbackType.Ticked, fail));
            // After removal, the next solve is unaffected and runs its full 1000 iterations.
            ls.Solve();
            Assert.Equal(1000, ls.GetStatistics().GetNbIterations());
        }

        [Fact]
        public void StopInATickedCallbackEndsTheSolveAndSkipsLaterPhases()
        {
            using var ls = FloatModel(out _);
            ls.CreatePhase();
            ls.CreatePhase();
            int started = 0;
            ls.AddCallback(LSCallbackType.PhaseStarted, (s, t) => started++);
            ls.AddCallback(LSCallbackType.Ticked, (s, t) => s.Stop());
            // Stop at the first tick ends the run at 100 iterations, and the second phase never
            // starts, so PhaseStarted fires once.
            ls.Solve();
            Assert.Equal((100L, 1, LSState.Stopped), (ls.GetStatistics().GetNbIterations(), started, ls.GetState()));
        }

        [Fact]
        public void RemovedCallbackIsNotCalled()
        {
            using var ls = FloatModel(out _);
            ls.GetParam().SetIterationLimit(1000);
            int ticks = 0, ends = 0;
            LSCallback count = (s, t) => { if (t == LSCallbackType.Ticked) ticks++; else ends++; };
            ls.AddCallback(LSCallbackType.Ticked, count);
            ls.AddCallback(LSCallbackType.PhaseEnded, count);
            // count is registered for two types; removing it returns true once for each type it
            // was added for, and false for a type it never had.
            Assert.True(ls.RemoveCallback(LSCallbackType.Ticked, count));
            Assert.False(ls.RemoveCallback(LSCallbackType.Ticked, count));
            Assert.False(ls.RemoveCallback(LSCallbackType.Display, count));
            ls.Solve();
            Assert.Equal((0, 1), (ticks, ends));
        }

        [Fact]
        public void DisabledPhaseIsSkipped()
        {
            using var ls = FloatModel(out _);
            LSPhase skipped = ls.CreatePhase(), run = ls.CreatePhase();
            skipped.SetIterationLimit(300);
            skipped.SetEnabled(false);
            run.SetIterationLimit(200);
            int started = 0;
            ls.AddCallback(LSCallbackType.PhaseStarted, (s, t) => started++);
            ls.Solve();
            // Only the enabled phase runs: 200 iterations rather than 500, and one PhaseStarted.
            Assert.Equal((200L, 1), (ls.GetStatistics().GetNbIterations(), started));
            Assert.Contains("disabled", skipped.ToString());
        }

        [Fact]
        public void RemovingAnObjectiveOrAConstraintChangesTheResult()
        {
            using var ls = new PrileTix();
            ls.GetParam().SetVerbosity(0);
            LSModel m = ls.GetModel();
            LSExpression x = m.Int(0, 9);
            m.Constraint(x <= 5);
            m.Minimize(x);
            m.Maximize(x);
            m.Close();
            ls.Solve();
            // Objectives are lexicographic and minimising x comes first, so x = 0 wins before the
            // maximisation is considered.
            Assert.Equal(0, x.GetValue());

            m.Open();
            // Edits happen between Open and Close; removing objective 0 shifts the maximisation to
            // index 0, so x rises to the bound of 5.
            m.RemoveObjective(0);
            m.Close();
            ls.Solve();
            Assert.Equal((5L, LSObjectiveDirection.Maximize), (x.GetValue(), m.GetObjectiveDirection(0)));

            m.Open();
            // Without x <= 5, the maximisation reaches the top of the domain, 9.
            m.RemoveConstraint(0);
            m.Close();
            ls.Solve();
            Assert.Equal(9, x.GetValue());
        }
    }
}
