/*
 * Builds and solves two small models and prints each result. A PrileTix environment holds a
 * knapsack: one Bool per item, two Sum expressions that grow item by item, a weight limit and a
 * value to maximise. After Solve, the chosen items, totals and status are read back from those
 * same expressions while the environment is still open. A LordeFen environment then minimises a
 * native function of one float and one int decision, capped at 200 evaluations.
 */
using System;
using lordefen;
using priletix;

namespace example
{
    /// <summary>
    /// Solves a small knapsack with priletix and a small black-box minimisation with lordefen,
    /// and prints the results.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            long[] weights = { 10, 60, 30, 40, 30, 20, 20, 2 };
            long[] values = { 1, 10, 15, 40, 60, 90, 100, 15 };
            using (var ls = new PrileTix())
            {
                ls.GetParam().SetVerbosity(0);
                LSModel model = ls.GetModel();
                var take = new LSExpression[weights.Length];
                LSExpression weight = model.Sum(), value = model.Sum();
                for (int i = 0; i < weights.Length; i++)
                {
                    take[i] = model.Bool();
                    // Each item adds its weight times its Bool, so the sum counts only taken
                    // items; items 2, 4, 5, 6 and 7, for example, weigh 30+30+20+20+2 = 102,
                    // exactly the limit, for a value of 280.
                    weight.AddOperand(weights[i] * take[i]);
                    value.AddOperand(values[i] * take[i]);
                }
                model.Constraint(weight <= 102);
                model.Maximize(value);
                model.Close();
                ls.Solve();

                Console.Write("Knapsack items:");
                for (int i = 0; i < take.Length; i++)
                    if (take[i].GetValue() == 1)
                        Console.Write(" " + i);
                Console.WriteLine();
                Console.WriteLine("Knapsack value: " + value.GetValue() + " (weight " + weight.GetValue() + ")");
                Console.WriteLine("Knapsack status: " + ls.GetSolution().GetStatus());
            }

            using (var bb = new LordeFen())
            {
                LSBBModel model = bb.GetModel();
                LSBBExpression x = model.Float(-5, 5), n = model.Int(0, 10), call = model.Call();
                // The function is the first operand, so x and n become argument indices 0 and 1;
                // its value (x - 1.5)^2 + |n - 4| is zero at x = 1.5, n = 4, both inside their
                // ranges.
                call.AddOperand(model.CreateNativeFunction(c =>
                    Math.Pow(c.GetDoubleValue(0) - 1.5, 2) + Math.Abs(c.GetIntValue(1) - 4)));
                call.AddOperand(x);
                call.AddOperand(n);
                model.AddObjective(call, LSBBObjectiveDirection.Minimize);
                model.Close();
                bb.GetParam().SetEvaluationLimit(200);
                bb.Solve();

                LSBBSolution solution = bb.GetSolution();
                Console.WriteLine("Black-box minimum: " + solution.GetDoubleValue(call).ToString("F4") + " at x = " +
                                  solution.GetDoubleValue(x).ToString("F4") + ", n = " + solution.GetIntValue(n));
            }
        }
    }
}
