using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace priletix
{
    /// <summary>
    /// A PrileTixModel gathers decision variables, constraints and
    /// an objective function which define the optimization problem.
    /// </summary>
    public partial class LSModel
    {
        /// <summary>
        /// Ls is readonly, so a model stays bound to one PrileTix for its whole life; equality and
        /// hashing rely on that.
        /// </summary>
        internal readonly PrileTix Ls;

        /// <summary>
        /// Internal constructor for internal use.
        /// </summary>
        /// <param name="ls">A PrileTix instance.</param>
        internal LSModel(PrileTix ls)
        {
            Ls = ls;
        }

        internal void CheckSameModel(LSExpression expr)
        {
            if (!Equals(expr.Model))
                throw new LSException((int)LSErrorCode.Api, "LSModel", 0, "CheckSameModel",
                    "The given expression does not belong to the same PrileTix instance");
        }

        /// <summary>
        /// Allows to retrieve the PrileTix instance associated to this model.
        /// </summary>
        /// <returns>The PrileTix instance.</returns>
        public PrileTix GetPrileTix()
        {
            return Ls;
        }

        /// <summary>
        /// Create an expression that represents a 64-bit integer constant.
        /// </summary>
        /// <param name="value">The value of the constant.</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateConstant(Int64 value)
        {
            // Every method that reaches Ls.SolverPtr calls Ls.CheckEnv first; new methods should
            // keep that order.
            Ls.CheckEnv();
            // Each call asks the native side for a new constant expression; no constant is cached
            // on this side.
            return new LSExpression(this, EntryPoint.LsCreateIntConstant(Ls.SolverPtr, value));
        }

        /// <summary>
        /// Create an expression that represents a double constant.
        /// </summary>
        /// <param name="value">The value of the constant.</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateConstant(double value)
        {
            Ls.CheckEnv();
            // Overload choice fixes the constant kind: CreateConstant(2) picks the Int64 overload
            // and CreateConstant(2.0) the double one.
            return new LSExpression(this, EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, value));
        }

        /// <summary>
        /// Create an expression of the given type.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op)
        {
            Ls.CheckEnv();
            // The expression starts without operands; operands can be attached later with
            // AddOperand, which is how Sum(), Array() and the lambda builders use it.
            return new LSExpression(this, EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op));
        }

        /// <summary>
        /// Create an expression of the given type, with one operand.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a)
        {
            Ls.CheckEnv();
            // Operands are checked against this model before the native call. An ExprId is an
            // index into one solver's expressions, since GetExpression(int) uses the index itself
            // as the id. An id from another model would therefore name an unrelated expression
            // here.
            CheckSameModel(a);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with two operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, LSExpression b)
        {
            Ls.CheckEnv();
            // Both operands are checked before anything is created natively.
            CheckSameModel(a);
            CheckSameModel(b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, b.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand</param>
        /// <param name="c">Third operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, LSExpression b, LSExpression c)
        {
            Ls.CheckEnv();
            // All three operands are checked before the native call.
            CheckSameModel(a);
            CheckSameModel(b);
            CheckSameModel(c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, b.ExprId, c.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with one operand.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (64-bit integer constant value)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, Int64 a)
        {
            Ls.CheckEnv();
            // The constant is created here and passed as an operand id, so this call creates two
            // expressions: the constant and the result.
            var opa = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, a);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with two operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (64-bit integer constant value)</param>
        /// <param name="b">Second operand (64-bit integer constant value)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, Int64 a, Int64 b)
        {
            Ls.CheckEnv();
            // Constants are created in operand order, a then b, before the expression that uses
            // them.
            var opa = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, a);
            var opb = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, opb);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with two operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (64-bit integer constant value)</param>
        /// <param name="b">Second operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, Int64 a, LSExpression b)
        {
            Ls.CheckEnv();
            // The model check runs before any constant is created, so if it throws, no constant
            // has been added.
            CheckSameModel(b);
            var opa = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, a);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, b.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with two operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand (64-bit integer constant value)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, Int64 b)
        {
            Ls.CheckEnv();
            // Checked before the constant for b is created, as in the other mixed overloads.
            CheckSameModel(a);
            var opb = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, opb);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (64-bit integer constant)</param>
        /// <param name="b">Second operand (64-bit integer constant)</param>
        /// <param name="c">Third operand (64-bit integer constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, Int64 a, Int64 b, Int64 c)
        {
            Ls.CheckEnv();
            // Three new constants are created, one per value, even when values repeat: (op, 1, 1,
            // 1) creates three constants.
            var opa = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, a);
            var opb = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, b);
            var opc = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, opb, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (64-bit integer constant)</param>
        /// <param name="b">Second operand (64-bit integer constant)</param>
        /// <param name="c">Third operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, Int64 a, Int64 b, LSExpression c)
        {
            Ls.CheckEnv();
            // The check on c comes before any constant is created.
            CheckSameModel(c);
            var opa = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, a);
            var opb = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, opb, c.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (64-bit integer constant)</param>
        /// <param name="b">Second operand</param>
        /// <param name="c">Third operand (64-bit integer constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, Int64 a, LSExpression b, Int64 c)
        {
            Ls.CheckEnv();
            // b is checked before the constants for a and c are created.
            CheckSameModel(b);
            var opa = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, a);
            var opc = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, b.ExprId, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (64-bit integer constant)</param>
        /// <param name="b">Second operand</param>
        /// <param name="c">Third operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, Int64 a, LSExpression b, LSExpression c)
        {
            Ls.CheckEnv();
            // Both expression operands are checked before the constant for a is created.
            CheckSameModel(b);
            CheckSameModel(c);
            var opa = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, a);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, b.ExprId, c.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand (64-bit integer constant)</param>
        /// <param name="c">Third operand (64-bit integer constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, Int64 b, Int64 c)
        {
            Ls.CheckEnv();
            // a is checked before the constants for b and c.
            CheckSameModel(a);
            var opb = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, b);
            var opc = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, opb, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand (64-bit integer constant)</param>
        /// <param name="c">Third operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, Int64 b, LSExpression c)
        {
            Ls.CheckEnv();
            // a and c are checked before the constant for b is created.
            CheckSameModel(a);
            CheckSameModel(c);
            var opb = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, opb, c.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand</param>
        /// <param name="c">Third operand (64-bit integer constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, LSExpression b, Int64 c)
        {
            Ls.CheckEnv();
            // a and b are checked before the constant for c is created.
            CheckSameModel(a);
            CheckSameModel(b);
            var opc = EntryPoint.LsCreateIntConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, b.ExprId, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with one operand.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, double a)
        {
            Ls.CheckEnv();
            // A double constant is created even for an integral value, so CreateExpression(op,
            // 3.0) and CreateExpression(op, 3L) give different constant kinds.
            var opa = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, a);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with two operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (double constant)</param>
        /// <param name="b">Second operand (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, double a, double b)
        {
            Ls.CheckEnv();
            // Constants are created in operand order, a then b.
            var opa = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, a);
            var opb = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, opb);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with two operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (double constant)</param>
        /// <param name="b">Second operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, double a, LSExpression b)
        {
            Ls.CheckEnv();
            // The model check runs before the constant for a exists.
            CheckSameModel(b);
            var opa = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, a);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, b.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with two operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, double b)
        {
            Ls.CheckEnv();
            // a is checked before the constant for b is created.
            CheckSameModel(a);
            var opb = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, opb);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (double constant)</param>
        /// <param name="b">Second operand (double constant)</param>
        /// <param name="c">Third operand (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, double a, double b, double c)
        {
            Ls.CheckEnv();
            // One double constant per value, in operand order.
            var opa = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, a);
            var opb = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, b);
            var opc = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, opb, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (double constant)</param>
        /// <param name="b">Second operand (double constant)</param>
        /// <param name="c">Third operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, double a, double b, LSExpression c)
        {
            Ls.CheckEnv();
            // c is checked before any constant is created.
            CheckSameModel(c);
            var opa = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, a);
            var opb = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, opb, c.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (double constant)</param>
        /// <param name="b">Second operand</param>
        /// <param name="c">Third operand (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, double a, LSExpression b, double c)
        {
            Ls.CheckEnv();
            // b is checked before the constants for a and c.
            CheckSameModel(b);
            var opa = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, a);
            var opc = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, b.ExprId, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand (double constant)</param>
        /// <param name="b">Second operand</param>
        /// <param name="c">Third operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, double a, LSExpression b, LSExpression c)
        {
            Ls.CheckEnv();
            // b and c are checked before the constant for a.
            CheckSameModel(b);
            CheckSameModel(c);
            var opa = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, a);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, opa, b.ExprId, c.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand (double constant)</param>
        /// <param name="c">Third operand (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, double b, double c)
        {
            Ls.CheckEnv();
            // a is checked before the constants for b and c.
            CheckSameModel(a);
            var opb = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, b);
            var opc = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, opb, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand (double constant)</param>
        /// <param name="c">Third operand</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, double b, LSExpression c)
        {
            Ls.CheckEnv();
            // a and c are checked before the constant for b.
            CheckSameModel(a);
            CheckSameModel(c);
            var opb = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, b);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, opb, c.ExprId);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with three operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="a">First operand</param>
        /// <param name="b">Second operand</param>
        /// <param name="c">Third operand (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, LSExpression a, LSExpression b, double c)
        {
            Ls.CheckEnv();
            // a and b are checked before the constant for c.
            CheckSameModel(a);
            CheckSameModel(b);
            var opc = EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, c);
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op, a.ExprId, b.ExprId, opc);
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with several operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="operands">The operands</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, IEnumerable<LSExpression> operands)
        {
            Ls.CheckEnv();
            // The expression is created before the operands are enumerated, so the sequence is
            // read once and may be lazy. If the model check throws part-way, the expression stays
            // in the model with the operands added so far.
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op);
            foreach (var operand in operands)
            {
                // Each operand is checked just before it is attached. An empty sequence gives an
                // expression with no operands.
                CheckSameModel(operand);
                EntryPoint.LsExprAddOperand(Ls.SolverPtr, expr, operand.ExprId);
            }
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with several operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="operands">The operands (64-bit integer constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, IEnumerable<Int64> operands)
        {
            Ls.CheckEnv();
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op);
            foreach (var operand in operands)
            {
                // Each value gets its own new constant, in enumeration order, so { 3, 3 } creates
                // two constants.
                EntryPoint.LsExprAddOperand(Ls.SolverPtr, expr, EntryPoint.LsCreateIntConstant(Ls.SolverPtr, operand));
            }
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with several operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="operands">The operands (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, IEnumerable<double> operands)
        {
            Ls.CheckEnv();
            var expr = EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)op);
            foreach (var operand in operands)
            {
                // Each double becomes its own constant, in enumeration order; an empty sequence
                // leaves the expression without operands.
                EntryPoint.LsExprAddOperand(Ls.SolverPtr, expr, EntryPoint.LsCreateDoubleConstant(Ls.SolverPtr, operand));
            }
            return new LSExpression(this, expr);
        }

        /// <summary>
        /// Create an expression of the given type, with several operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="operands">The operands</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, params LSExpression[] operands)
        {
            // The cast selects the IEnumerable overload. Without it, the call would bind to this
            // params overload again and recurse until the stack overflows.
            return CreateExpression(op, (IEnumerable<LSExpression>)operands);
        }

        /// <summary>
        /// Create an expression of the given type, with several operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="operands">The operands (64-bit integer constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, params Int64[] operands)
        {
            // Cast for the same reason as the LSExpression params overload: without it this method
            // would call itself.
            return CreateExpression(op, (IEnumerable<Int64>)operands);
        }

        /// <summary>
        /// Create an expression of the given type, with several operands.
        /// </summary>
        /// <param name="op">The type of the expression.</param>
        /// <param name="operands">The operands (double constant)</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateExpression(LSOperator op, params double[] operands)
        {
            // Cast so the call reaches the IEnumerable<double> overload instead of this one.
            return CreateExpression(op, (IEnumerable<double>)operands);
        }

        /// <summary>
        /// Create an external 64-bit integer function.
        /// </summary>
        /// <param name="function">A function that takes an LSExternalArgumentValues and returns a
        /// 64-bit integer value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateIntExternalFunction(LSIntExternalFunction function)
        {
            Ls.CheckEnv();
            // The native solver calls this delegate through a function pointer, once per
            // evaluation of the external function. It wraps the user function so that the user
            // function sees an LSExternalArgumentValues rather than the raw solver pointer and
            // buffer.
            EntryPoint.IntNativeFunctionHook hook = (solverPtr, buffer, userData) =>
            {
                // No managed exception may leave this delegate, because it is entered from native
                // frames and an exception unwinding across them is not supported. Every failure is
                // caught below and reported through EntryPoint.Interrupt instead.
                try
                {
                    // The argument object is held in a static on PrileTix and created only on
                    // first use. Later calls reuse it instead of allocating one per evaluation.
                    if (PrileTix.ThreadExternalArgs == null)
                        PrileTix.ThreadExternalArgs = new LSExternalArgumentValues();

                    // Ls and Buffer are overwritten on every call because the shared object may
                    // last have served another model or another evaluation. The user function must
                    // read what it needs during the call and must not keep the object, since the
                    // next call rewrites both fields.
                    PrileTix.ThreadExternalArgs.Ls = Ls;
                    PrileTix.ThreadExternalArgs.Buffer = buffer;
                    return function(PrileTix.ThreadExternalArgs);
                }
                catch (Exception ex)
                {
                    // The GCHandle keeps the exception object reachable while native code holds
                    // only its IntPtr. The original exception, not just its message, can then be
                    // recovered with GCHandle.FromIntPtr. This method never frees the handle;
                    // ownership passes with the pointer.
                    var gcHandle = GCHandle.Alloc(ex);
                    // The message travels as encoded text next to the handle, so the native side
                    // can report it without touching the managed object.
                    EntryPoint.Interrupt(EntryPoint.EncodeString(ex.Message), GCHandle.ToIntPtr(gcHandle));
                    // The delegate signature demands a value even after an interrupt has been
                    // requested; this path always returns 0.
                    return 0L;
                }
            };
            // The delegate is stored in Ls.Hooks before its pointer reaches native code. A
            // delegate marshaled as a function pointer stays alive only while managed code
            // references it. Without this entry the collector could reclaim it while the solver
            // still calls through the pointer.
            Ls.Hooks.Add(hook);
            // userData is IntPtr.Zero because the lambda already captures function and Ls, so the
            // native side has no extra context to hand back.
            return new LSExpression(this, EntryPoint.LsCreateIntExternalFunction(Ls.SolverPtr, hook, IntPtr.Zero));
        }

        /// <summary>
        /// Create an external double function.
        /// </summary>
        /// <param name="function">A function that takes an LSExternalArgumentValues and returns a double value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateDoubleExternalFunction(LSDoubleExternalFunction function)
        {
            Ls.CheckEnv();
            // Same wrapping as the integer hook; only the return type differs.
            EntryPoint.DoubleNativeFunctionHook hook = (solverPtr, buffer, userData) =>
            {
                try
                {
                    // Shares the same static argument object as the integer and array hooks, so
                    // every hook kind reassigns Ls and Buffer before use.
                    if (PrileTix.ThreadExternalArgs == null)
                        PrileTix.ThreadExternalArgs = new LSExternalArgumentValues();

                    PrileTix.ThreadExternalArgs.Ls = Ls;
                    PrileTix.ThreadExternalArgs.Buffer = buffer;
                    return function(PrileTix.ThreadExternalArgs);
                }
                catch (Exception ex)
                {
                    var gcHandle = GCHandle.Alloc(ex);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(ex.Message), GCHandle.ToIntPtr(gcHandle));
                    // As in the integer hook, a value is still required after the interrupt; this
                    // path always returns 0.0.
                    return 0d;
                }
            };
            // Kept in Ls.Hooks for the same lifetime reason as the integer hook.
            Ls.Hooks.Add(hook);
            return new LSExpression(this, EntryPoint.LsCreateDoubleExternalFunction(Ls.SolverPtr, hook, IntPtr.Zero));
        }


        /// <summary>
        /// Create an external 64-bit integer array function.
        /// </summary>
        /// <param name="function">A function that takes an LSExternalArgumentValues and
        /// returns a long[].</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateIntArrayExternalFunction(LSIntArrayExternalFunction function)
        {
            Ls.CheckEnv();
            EntryPoint.ArrayNativeFunctionHook hook = (solverPtr, buffer, result, userData) =>
            {
                // The result buffer is cleared before the user function runs, so values from a
                // previous evaluation never remain. If the user function throws, the buffer stays
                // empty. If enumerating its result throws part-way, the values already appended
                // stay in it.
                EntryPoint.LsBufferClear(result);
                try
                {
                    if (PrileTix.ThreadExternalArgs == null)
                        PrileTix.ThreadExternalArgs = new LSExternalArgumentValues();

                    PrileTix.ThreadExternalArgs.Ls = Ls;
                    PrileTix.ThreadExternalArgs.Buffer = buffer;
                    // A null result makes the foreach below throw a NullReferenceException, which
                    // is caught and reported like any other failure. An empty result leaves an
                    // empty buffer.
                    var ret = function(PrileTix.ThreadExternalArgs);
                    foreach (var val in ret)
                    {
                        // Values are appended in enumeration order; the result is enumerated once.
                        EntryPoint.LsBufferAddInt(result, val);
                    }
                }
                catch (Exception ex)
                {
                    // Reported the same way as in the scalar hooks. An array hook has no return
                    // value, so only the buffer contents, cleared at entry, are left behind.
                    var gcHandle = GCHandle.Alloc(ex);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(ex.Message), GCHandle.ToIntPtr(gcHandle));
                }
            };
            // Stored in Ls.Hooks so the delegate outlives every native call through its pointer.
            Ls.Hooks.Add(hook);
            return new LSExpression(this, EntryPoint.LsCreateIntArrayExternalFunction(Ls.SolverPtr, hook, IntPtr.Zero));
        }

        /// <summary>
        /// Create an external double array function.
        /// </summary>
        /// <param name="function">A function that takes an LSExternalArgumentValues and
        /// returns a double[].</param>
        /// <returns>The created expression.</returns>
        public LSExpression CreateDoubleArrayExternalFunction(LSDoubleArrayExternalFunction function)
        {
            Ls.CheckEnv();
            EntryPoint.ArrayNativeFunctionHook hook = (solverPtr, buffer, result, userData) =>
            {
                // Cleared first for the same reason as in the integer array hook. A throwing user
                // function leaves the buffer empty.
                EntryPoint.LsBufferClear(result);
                try
                {
                    if (PrileTix.ThreadExternalArgs == null)
                        PrileTix.ThreadExternalArgs = new LSExternalArgumentValues();

                    PrileTix.ThreadExternalArgs.Ls = Ls;
                    PrileTix.ThreadExternalArgs.Buffer = buffer;
                    // A null result throws inside the try and is reported through Interrupt.
                    var ret = function(PrileTix.ThreadExternalArgs);
                    foreach (var val in ret)
                    {
                        EntryPoint.LsBufferAddDouble(result, val);
                    }
                }
                catch (Exception ex)
                {
                    var gcHandle = GCHandle.Alloc(ex);
                    EntryPoint.Interrupt(EntryPoint.EncodeString(ex.Message), GCHandle.ToIntPtr(gcHandle));
                }
            };
            // Kept in Ls.Hooks for the same lifetime reason as the other hooks.
            Ls.Hooks.Add(hook);
            return new LSExpression(this, EntryPoint.LsCreateDoubleArrayExternalFunction(Ls.SolverPtr, hook, IntPtr.Zero));
        }

        /// <summary>
        /// Create a function taking no operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes no argument and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression CreateLambdaFunction(LSLambdaFunction0 functor)
        {
            Ls.CheckEnv();
            // The Lambda expression is created before its arguments and body, so the arguments are
            // attached as its first operands and the body last. This overload has no arguments, so
            // the body is its only operand.
            var lambda = new LSExpression(this, EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)LSOperator.Lambda));
            // functor runs after the Lambda expression exists. If it throws, that Lambda stays in
            // the model with no operands.
            lambda.AddOperand(functor());
            return lambda;
        }

        /// <summary>
        /// Create a function taking one operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes an argument and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression CreateLambdaFunction(LSLambdaFunction1 functor)
        {
            Ls.CheckEnv();
            var lambda = new LSExpression(this, EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)LSOperator.Lambda));
            // The Argument is attached before functor is called, so the body built by functor
            // refers to an argument already owned by this lambda.
            var arg = CreateExpression(LSOperator.Argument);
            lambda.AddOperand(arg);
            // The body is always the last operand, after every argument.
            lambda.AddOperand(functor(arg));
            return lambda;
        }

        /// <summary>
        /// Create a function taking two operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes two arguments and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression CreateLambdaFunction(LSLambdaFunction2 functor)
        {
            Ls.CheckEnv();
            var lambda = new LSExpression(this, EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)LSOperator.Lambda));
            // Arguments are created and attached in the same order, so arg1 is operand 0 and arg2
            // operand 1; the body follows as operand 2.
            var arg1 = CreateExpression(LSOperator.Argument);
            var arg2 = CreateExpression(LSOperator.Argument);
            lambda.AddOperand(arg1);
            lambda.AddOperand(arg2);
            lambda.AddOperand(functor(arg1, arg2));
            return lambda;
        }

        /// <summary>
        /// Create a function taking three operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes three arguments and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression CreateLambdaFunction(LSLambdaFunction3 functor)
        {
            Ls.CheckEnv();
            var lambda = new LSExpression(this, EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)LSOperator.Lambda));
            // Same layout with three arguments: operands 0 to 2 are arg1 to arg3, and operand 3 is
            // the body.
            var arg1 = CreateExpression(LSOperator.Argument);
            var arg2 = CreateExpression(LSOperator.Argument);
            var arg3 = CreateExpression(LSOperator.Argument);
            lambda.AddOperand(arg1);
            lambda.AddOperand(arg2);
            lambda.AddOperand(arg3);
            lambda.AddOperand(functor(arg1, arg2, arg3));
            return lambda;
        }

        /// <summary>
        /// Create a function defined by a lambda expression taking nbArgs operands.
        /// </summary>
        /// <param name="nbArgs">The number of operands taken by the function to define.</param>
        /// <param name="functor">A function that takes nbArgs arguments and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression CreateLambdaFunction(int nbArgs, LSLambdaFunction functor)
        {
            Ls.CheckEnv();
            var lambda = new LSExpression(this, EntryPoint.LsCreateExpression(Ls.SolverPtr, (int)LSOperator.Lambda));
            // A negative nbArgs makes this array creation throw an OverflowException after the
            // Lambda has been created. nbArgs of 0 gives a lambda whose only operand is the body,
            // as in the LSLambdaFunction0 overload.
            var args = new LSExpression[nbArgs];
            for (int k = 0; k < nbArgs; ++k)
            {
                // Each argument is attached right after creation, so args[k] is operand k. With
                // nbArgs = 3, the body ends up as operand 3.
                args[k] = CreateExpression(LSOperator.Argument);
                lambda.AddOperand(args[k]);
            }
            // functor receives the very array whose elements are already operands of the lambda.
            // If it throws, the lambda keeps its arguments but has no body.
            lambda.AddOperand(functor(args));
            return lambda;
        }

        /// <summary>
        /// Create a Boolean decision.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Bool()
        {
            // A Boolean decision takes no operands.
            return CreateExpression(LSOperator.Bool);
        }

        /// <summary>
        /// Create a <a href="http://en.wikipedia.org/wiki/Floating_point">floating point</a>
        /// (double) decision.<para/>
        /// lb &lt;= decision &lt;= ub.
        /// </summary>
        /// <param name="lb">Lower bound</param>
        /// <param name="ub">Upper bound</param>
        /// <returns>The created expression.</returns>
        public LSExpression Float(double lb, double ub)
        {
            // Only a double overload exists, so Float(0, 1) converts its int arguments and creates
            // double constants 0.0 and 1.0.
            return CreateExpression(LSOperator.Float, lb, ub);
        }

        /// <summary>
        /// Create a 64-bit integer decision.<para/>
        /// lb &lt;= decision &lt;= ub.
        /// </summary>
        /// <param name="lb">Lower bound</param>
        /// <param name="ub">Upper bound</param>
        /// <returns>The created expression.</returns>
        public LSExpression Int(Int64 lb, Int64 ub)
        {
            // Int(0, 10) creates integer constants 0 and 10 as operands 0 and 1. Int(0.5, 2.5)
            // does not compile, because double has no implicit conversion to Int64.
            return CreateExpression(LSOperator.Int, lb, ub);
        }

        /// <summary>
        /// Create an interval decision.
        /// </summary>
        /// <param name="minStart">Minimum possible start for the interval.</param>
        /// <param name="maxEnd">Maximum possible end for the interval.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Interval(Int64 minStart, Int64 maxEnd)
        {
            // minStart becomes operand 0 and maxEnd operand 1.
            return CreateExpression(LSOperator.Interval, minStart, maxEnd);
        }

        /// <summary>
        /// Create an expression that represents the start of an interval.
        /// </summary>
        /// <param name="a">The interval.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Start(LSExpression a)
        {
            return CreateExpression(LSOperator.Start, a);
        }

        /// <summary>
        /// Create an expression that represents the end of an interval.
        /// </summary>
        /// <param name="a">The interval.</param>
        /// <returns>The created expression.</returns>
        public LSExpression End(LSExpression a)
        {
            return CreateExpression(LSOperator.End, a);
        }

        /// <summary>
        /// Create an expression that represents the length of an interval.
        /// </summary>
        /// <param name="a">The interval.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Length(LSExpression a)
        {
            return CreateExpression(LSOperator.Length, a);
        }

        /// <summary>
        /// Create the sum of a list of expressions.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Sum()
        {
            // The sum starts without terms; terms are added later with AddOperand on the result.
            return CreateExpression(LSOperator.Sum);
        }

        /// <summary>
        /// Create the sum of a list of expressions.
        /// </summary>
        /// <param name="operands">The terms of the sum.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Sum, operands);
        }

        /// <summary>
        /// Create the sum of a list of expressions.
        /// </summary>
        /// <param name="operands">The terms of the sum.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(params LSExpression[] operands)
        {
            // A single LSExpression argument binds here and gives a one-term sum.
            return CreateExpression(LSOperator.Sum, operands);
        }

        /// <summary>
        /// Create a sum expression with a 64-bit integer constant as its first term.
        /// </summary>
        /// <param name="a">A 64-bit integer constant value</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(Int64 a)
        {
            // Sum(5) creates a sum whose first term is the integer constant 5; further terms can
            // be appended.
            return CreateExpression(LSOperator.Sum, a);
        }

        /// <summary>
        /// Create a sum expression with a double constant as its first term.
        /// </summary>
        /// <param name="a">A double constant value</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(double a)
        {
            return CreateExpression(LSOperator.Sum, a);
        }

        /// <summary>
        /// Create the sum of two expressions.
        /// </summary>
        /// <param name="a">First term of the sum.</param>
        /// <param name="b">Second term of the sum.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Sum, a, b);
        }

        /// <summary>
        /// Create the sum of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the sum (64-bit integer constant value).</param>
        /// <param name="b">Second term of the sum.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(Int64 a, LSExpression b)
        {
            // The constant stays in first position: Sum(10, x) has operands 10 and x.
            return CreateExpression(LSOperator.Sum, a, b);
        }

        /// <summary>
        /// Create the sum of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the sum.</param>
        /// <param name="b">Second term of the sum (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(LSExpression a, Int64 b)
        {
            return CreateExpression(LSOperator.Sum, a, b);
        }

        /// <summary>
        /// Create the sum of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the sum (double constant value).</param>
        /// <param name="b">Second term of the sum.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Sum, a, b);
        }

        /// <summary>
        /// Create the sum of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the sum.</param>
        /// <param name="b">Second term of the sum (double constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sum(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Sum, a, b);
        }

        /// <summary>
        /// Create the difference between two expressions.
        /// </summary>
        /// <param name="a">First term of the difference.</param>
        /// <param name="b">Second term of the difference.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sub(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Sub, a, b);
        }

        /// <summary>
        /// Create the difference between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the difference (64-bit integer constant).</param>
        /// <param name="b">Second term of the difference.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sub(Int64 a, LSExpression b)
        {
            // Operand order is kept: Sub(10, x) is 10 - x, and Sub(x, 10) is x - 10.
            return CreateExpression(LSOperator.Sub, a, b);
        }

        /// <summary>
        /// Create the difference between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the difference.</param>
        /// <param name="b">Second term of the difference (64-bit integer constant).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sub(LSExpression a, Int64 b)
        {
            return CreateExpression(LSOperator.Sub, a, b);
        }

        /// <summary>
        /// Create the difference between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the difference (double).</param>
        /// <param name="b">Second term of the difference.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sub(double a, LSExpression b)
        {
            // An argument such as 1.5 creates a double constant; Sub(1, x) would pick the Int64
            // overload instead.
            return CreateExpression(LSOperator.Sub, a, b);
        }

        /// <summary>
        /// Create the difference between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First term of the difference.</param>
        /// <param name="b">Second term of the difference (double).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sub(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Sub, a, b);
        }

        /// <summary>
        /// Create the product of a list of expressions.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Prod()
        {
            // The product starts without factors; factors are added later with AddOperand.
            return CreateExpression(LSOperator.Prod);
        }

        /// <summary>
        /// Create the product of a list of expressions.
        /// </summary>
        /// <param name="operands">The factors of the product.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Prod, operands);
        }

        /// <summary>
        /// Create the product of a list of expressions.
        /// </summary>
        /// <param name="operands">The factors of the product.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Prod, operands);
        }

        /// <summary>
        /// Create a product expression with a 64-bit integer constant as its first factor.
        /// </summary>
        /// <param name="a">A 64-bit integer constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(Int64 a)
        {
            // Prod(2) creates a product whose first factor is the integer constant 2.
            return CreateExpression(LSOperator.Prod, a);
        }

        /// <summary>
        /// Create a product expression with a double constant as its first factor.
        /// </summary>
        /// <param name="a">A double constant value</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(double a)
        {
            return CreateExpression(LSOperator.Prod, a);
        }

        /// <summary>
        /// Create the product of two expressions.
        /// </summary>
        /// <param name="a">First factor of the product.</param>
        /// <param name="b">Second factor of the product.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Prod, a, b);
        }

        /// <summary>
        /// Create the product of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First factor of the product.</param>
        /// <param name="b">Second factor of the product (64-bit integer constant).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(LSExpression a, Int64 b)
        {
            // The literal type picks the constant kind: Prod(x, 2) makes an integer constant,
            // Prod(x, 2.0) a double one.
            return CreateExpression(LSOperator.Prod, a, b);
        }

        /// <summary>
        /// Create the product of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First factor of the product (64-bit integer constant).</param>
        /// <param name="b">Second factor of the product.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Prod, a, b);
        }

        /// <summary>
        /// Create the product of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First factor of the product.</param>
        /// <param name="b">Second factor of the product (double).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Prod, a, b);
        }

        /// <summary>
        /// Create the product of two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First factor of the product (double).</param>
        /// <param name="b">Second factor of the product.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Prod(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Prod, a, b);
        }

        /// <summary>
        /// Create the maximum of a list of expressions.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Max()
        {
            // The maximum starts without operands; they are added later with AddOperand.
            return CreateExpression(LSOperator.Max);
        }

        /// <summary>
        /// Create the maximum of a list of expressions.
        /// </summary>
        /// <param name="operands">The operands of the maximum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Max, operands);
        }

        /// <summary>
        /// Create the maximum of a list of expressions.
        /// </summary>
        /// <param name="operands">The operands of the maximum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Max, operands);
        }

        /// <summary>
        /// Create a maximum expression with a 64-bit integer constant as its first operand.
        /// </summary>
        /// <param name="a">A 64-bit integer constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(Int64 a)
        {
            return CreateExpression(LSOperator.Max, a);
        }

        /// <summary>
        /// Create a maximum expression with a double constant as its first operand.
        /// </summary>
        /// <param name="a">A double constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(double a)
        {
            return CreateExpression(LSOperator.Max, a);
        }

        /// <summary>
        /// Create the maximum between two expressions.
        /// </summary>
        /// <param name="a">First operand of the maximum operator.</param>
        /// <param name="b">Second operand of the maximum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Max, a, b);
        }

        /// <summary>
        /// Create the maximum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the maximum operator.</param>
        /// <param name="b">Second operand of the maximum operator (64-bit integer constant).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(LSExpression a, Int64 b)
        {
            // Max(x, 0) makes an integer constant 0 and Max(x, 0.0) a double one.
            return CreateExpression(LSOperator.Max, a, b);
        }

        /// <summary>
        /// Create the maximum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the maximum operator (64-bit integer constant).</param>
        /// <param name="b">Second operand of the maximum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Max, a, b);
        }

        /// <summary>
        /// Create the maximum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the maximum operator.</param>
        /// <param name="b">Second operand of the maximum operator (double constant).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Max, a, b);
        }

        /// <summary>
        /// Create the maximum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the maximum operator (double constant).</param>
        /// <param name="b">Second operand of the maximum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Max(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Max, a, b);
        }

        /// <summary>
        /// Create the minimum of a list of expressions.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Min()
        {
            // The minimum starts without operands; they are added later with AddOperand.
            return CreateExpression(LSOperator.Min);
        }

        /// <summary>
        /// Create the minimum of a list of expressions.
        /// </summary>
        /// <param name="operands">The operands of the minimum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Min, operands);
        }

        /// <summary>
        /// Create the minimum of a list of expressions.
        /// </summary>
        /// <param name="operands">The operands of the minimum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Min, operands);
        }

        /// <summary>
        /// Create a minimum expression with a 64-bit integer constant as its first operand.
        /// </summary>
        /// <param name="a">A 64-bit integer constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(Int64 a)
        {
            return CreateExpression(LSOperator.Min, a);
        }

        /// <summary>
        /// Create a minimum expression with a double constant as its first operand.
        /// </summary>
        /// <param name="a">A double constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(double a)
        {
            return CreateExpression(LSOperator.Min, a);
        }

        /// <summary>
        /// Create the minimum between two expressions.
        /// </summary>
        /// <param name="a">First operand of the minimum operator.</param>
        /// <param name="b">Second operand of the minimum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Min, a, b);
        }

        /// <summary>
        /// Create the minimum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the minimum operator.</param>
        /// <param name="b">Second operand of the minimum operator (64-bit integer constant).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(LSExpression a, Int64 b)
        {
            // Min(x, 0) makes an integer constant 0 and Min(x, 0.0) a double one.
            return CreateExpression(LSOperator.Min, a, b);
        }

        /// <summary>
        /// Create the minimum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the minimum operator (64-bit integer constant).</param>
        /// <param name="b">Second operand of the minimum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Min, a, b);
        }

        /// <summary>
        /// Create the minimum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the minimum operator.</param>
        /// <param name="b">Second operand of the minimum operator (double constant).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Min, a, b);
        }

        /// <summary>
        /// Create the minimum between two expressions, one of which being a constant.
        /// </summary>
        /// <param name="a">First operand of the minimum operator (double constant).</param>
        /// <param name="b">Second operand of the minimum operator.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Min(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Min, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict equality of two expressions.
        /// </summary>
        /// <param name="a">First operand.</param>
        /// <param name="b">Second operand.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Eq(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Eq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict equality of an expression
        /// and a 64-bit integer constant.
        /// </summary>
        /// <param name="a">Expression.</param>
        /// <param name="b">64-bit integer constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Eq(LSExpression a, Int64 b)
        {
            // Eq(x, 1) picks this Int64 overload, while Eq(x, 1.0) picks the double one.
            return CreateExpression(LSOperator.Eq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict equality of a 64-bit integer
        /// constant and an expression.
        /// </summary>
        /// <param name="a">64-bit integer constant value.</param>
        /// <param name="b">Expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Eq(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Eq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict equality of an expression
        /// and a double constant.
        /// </summary>
        /// <param name="a">Expression.</param>
        /// <param name="b">Double constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Eq(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Eq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict equality of a double constant
        /// and an expression.
        /// </summary>
        /// <param name="a">Double constant value.</param>
        /// <param name="b">Expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Eq(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Eq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict difference of two expressions.
        /// </summary>
        /// <param name="a">First operand.</param>
        /// <param name="b">Second operand.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Neq(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Neq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict difference of an expression
        /// and a 64-bit integer constant.
        /// </summary>
        /// <param name="a">Expression.</param>
        /// <param name="b">64-bit integer constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Neq(LSExpression a, Int64 b)
        {
            // Neq(x, 1) picks this Int64 overload, while Neq(x, 1.0) picks the double one.
            return CreateExpression(LSOperator.Neq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict difference of a 64-bit integer
        /// constant and an expression.
        /// </summary>
        /// <param name="a">64-bit integer constant value.</param>
        /// <param name="b">Expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Neq(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Neq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict difference of an expression
        /// and a double constant.
        /// </summary>
        /// <param name="a">Expression.</param>
        /// <param name="b">Double constant value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Neq(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Neq, a, b);
        }

        /// <summary>
        /// Create an expression that represents the strict difference of a double constant
        /// and an expression.
        /// </summary>
        /// <param name="a">Double constant value.</param>
        /// <param name="b">Expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Neq(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Neq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt;= B where A and B are two expressions.
        /// </summary>
        /// <param name="a">Left part of the inequality</param>
        /// <param name="b">Right part of the inequality</param>
        /// <returns>The created expression.</returns>
        public LSExpression Geq(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Geq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt;= B where A is an expression and B a
        /// 64-bit integer constant.
        /// </summary>
        /// <param name="a">Left part of the inequality</param>
        /// <param name="b">Right part of the inequality (64-bit integer constant value)</param>
        /// <returns>The created expression.</returns>
        public LSExpression Geq(LSExpression a, Int64 b)
        {
            // Geq(x, 5) means x >= 5, while Geq(5, x) means 5 >= x; the constant keeps its side.
            return CreateExpression(LSOperator.Geq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt;= B where A is a 64-bit integer constant
        /// and B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (64-bit integer constant value)</param>
        /// <param name="b">Right part of the inequality</param>
        /// <returns>The created expression.</returns>
        public LSExpression Geq(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Geq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt;= B where A is an expression and B a
        /// double constant.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality (double constant value)</param>
        /// <returns>The created expression.</returns>
        public LSExpression Geq(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Geq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt;= B where A is a double constant and B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (double constant value).</param>
        /// <param name="b">Right part of the inequality</param>
        /// <returns>The created expression.</returns>
        public LSExpression Geq(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Geq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt;= B where A and B are two expressions.
        /// </summary>
        /// <param name="a">Left part of the inequality</param>
        /// <param name="b">Right part of the inequality</param>
        /// <returns>The created expression.</returns>
        public LSExpression Leq(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Leq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt;= B where A is an expression and B a
        /// 64-bit integer constant.
        /// </summary>
        /// <param name="a">Left part of the inequality</param>
        /// <param name="b">Right part of the inequality (64-bit integer constant value)</param>
        /// <returns>The created expression.</returns>
        public LSExpression Leq(LSExpression a, Int64 b)
        {
            // Leq(x, 5) means x <= 5, while Leq(5, x) means 5 <= x.
            return CreateExpression(LSOperator.Leq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt;= B where A is a 64-bit integer constant
        /// and B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (64-bit integer constant value)</param>
        /// <param name="b">Right part of the inequality</param>
        /// <returns>The created expression.</returns>
        public LSExpression Leq(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Leq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt;= B where A is an expression and B a
        /// double constant.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality (double constant value)</param>
        /// <returns>The created expression.</returns>
        public LSExpression Leq(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Leq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt;= B where A is a double constant and B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (double constant value).</param>
        /// <param name="b">Right part of the inequality</param>
        /// <returns>The created expression.</returns>
        public LSExpression Leq(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Leq, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt; B where A and B are two expressions.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Gt(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Gt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt; B where A is an expression and B a
        /// 64-bit integer constant.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Gt(LSExpression a, Int64 b)
        {
            // Gt(x, 5) means x > 5, while Gt(5, x) means 5 > x.
            return CreateExpression(LSOperator.Gt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt; B where A is a 64-bit integer constant
        /// and B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (64-bit integer constant value).</param>
        /// <param name="b">Right part of the inequality.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Gt(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Gt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt; B where A is an expression and B a
        /// double constant.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality (double constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Gt(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Gt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &gt; B where A is a double constant and B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (double constant value).</param>
        /// <param name="b">Right part of the inequality.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Gt(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Gt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt; B where A and B are two expressions.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Lt(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Lt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt; B where A is an expression and B a
        /// 64-bit integer constant.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Lt(LSExpression a, Int64 b)
        {
            // Lt(x, 5) means x < 5, while Lt(5, x) means 5 < x.
            return CreateExpression(LSOperator.Lt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt; B where A is a 64-bit integer constant and
        /// B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (64-bit integer constant value).</param>
        /// <param name="b">Right part of the inequality.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Lt(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Lt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt; B where A is an expression and B a
        /// double constant.
        /// </summary>
        /// <param name="a">Left part of the inequality.</param>
        /// <param name="b">Right part of the inequality (double constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Lt(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Lt, a, b);
        }

        /// <summary>
        /// Create an expression that represents A &lt; B where A is a double constant and
        /// B an expression.
        /// </summary>
        /// <param name="a">Left part of the inequality (double constant value).</param>
        /// <param name="b">Right part of the inequality.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Lt(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Lt, a, b);
        }

        /// <summary>
        /// Create an expression that represents B if A is true, C otherwise.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B.</param>
        /// <param name="c">C.</param>
        /// <returns>The created expression.</returns>
        public LSExpression If(LSExpression a, LSExpression b, LSExpression c)
        {
            // Operands are condition, value if true and value if false, in that order.
            return CreateExpression(LSOperator.If, a, b, c);
        }

        /// <summary>
        /// Create an expression that represents B if A is true, C otherwise.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B.</param>
        /// <param name="c">C (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression If(LSExpression a, LSExpression b, Int64 c)
        {
            return CreateExpression(LSOperator.If, a, b, c);
        }

        /// <summary>
        /// Create an expression that represents B if A is true, C otherwise.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B (64-bit integer constant value).</param>
        /// <param name="c">C.</param>
        /// <returns>The created expression.</returns>
        public LSExpression If(LSExpression a, Int64 b, LSExpression c)
        {
            return CreateExpression(LSOperator.If, a, b, c);
        }

        /// <summary>
        /// Create an expression that represents B if A is true, C otherwise.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B (64-bit integer constant value).</param>
        /// <param name="c">C (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression If(LSExpression a, Int64 b, Int64 c)
        {
            // If(c, 1, 0) creates two integer constants. If(c, 1, 2.0) has no Int64 and double
            // mix, so it binds to the double overload and creates 1.0 and 2.0.
            return CreateExpression(LSOperator.If, a, b, c);
        }

        /// <summary>
        /// Create an expression that represents B if A is true, C otherwise.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B.</param>
        /// <param name="c">C (double constant value.)</param>
        /// <returns>The created expression.</returns>
        public LSExpression If(LSExpression a, LSExpression b, double c)
        {
            return CreateExpression(LSOperator.If, a, b, c);
        }

        /// <summary>
        /// Create an expression that represents B if A is true, C otherwise.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B (double constant value).</param>
        /// <param name="c">C.</param>
        /// <returns>The created expression.</returns>
        public LSExpression If(LSExpression a, double b, LSExpression c)
        {
            return CreateExpression(LSOperator.If, a, b, c);
        }

        /// <summary>
        /// Create an expression that represents B if A is true, C otherwise.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="b">B (double constant value).</param>
        /// <param name="c">C (double constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression If(LSExpression a, double b, double c)
        {
            return CreateExpression(LSOperator.If, a, b, c);
        }

        /// <summary>
        /// Create an expression that represents not(A) where A is an expression.
        /// </summary>
        /// <param name="a">Expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Not(LSExpression a)
        {
            return CreateExpression(LSOperator.Not, a);
        }

        /// <summary>
        /// Create an expression that represents x_1 and x_2 and ... and x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression And()
        {
            // The conjunction starts without operands; they are added later with AddOperand.
            return CreateExpression(LSOperator.And);
        }

        /// <summary>
        /// Create an expression that represents x_1 and x_2 and ... and x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <param name="operands">Expressions.</param>
        /// <returns>The created expression.</returns>
        public LSExpression And(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.And, operands);
        }

        /// <summary>
        /// Create an expression that represents x_1 and x_2 and ... and x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <param name="operands">Expressions.</param>
        /// <returns>The created expression.</returns>
        public LSExpression And(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.And, operands);
        }

        /// <summary>
        /// Create an expression that represents A and B where A and B are expressions.
        /// </summary>
        /// <param name="a">First expression.</param>
        /// <param name="b">Second expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression And(LSExpression a, LSExpression b)
        {
            // Exactly two LSExpression arguments bind here rather than to the params overload.
            return CreateExpression(LSOperator.And, a, b);
        }

        /// <summary>
        /// Create an expression that represents x_1 or x_2 or ... or x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Or()
        {
            // The disjunction starts without operands; they are added later with AddOperand.
            return CreateExpression(LSOperator.Or);
        }

        /// <summary>
        /// Create an expression that represents x_1 or x_2 or ... or x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <param name="operands">Expressions.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Or(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Or, operands);
        }

        /// <summary>
        /// Create an expression that represents x_1 or x_2 or ... or x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <param name="operands">Expressions.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Or(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Or, operands);
        }

        /// <summary>
        /// Create an expression that represents A or B where A and B are expressions.
        /// </summary>
        /// <param name="a">First expression.</param>
        /// <param name="b">Second expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Or(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Or, a, b);
        }

        /// <summary>
        /// Create an expression that represents x_1 xor x_2 xor ... xor x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Xor()
        {
            // The exclusive or starts without operands; they are added later with AddOperand.
            return CreateExpression(LSOperator.Xor);
        }

        /// <summary>
        /// Create an expression that represents x_1 xor x_2 xor ... xor x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <param name="operands">Expressions.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Xor(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Xor, operands);
        }

        /// <summary>
        /// Create an expression that represents x_1 xor x_2 xor ... xor x_n where
        /// x_1,..,x_n are expressions.
        /// </summary>
        /// <param name="operands">Expressions.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Xor(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Xor, operands);
        }

        /// <summary>
        /// Create an expression that represents A xor B where A and B are expressions.
        /// </summary>
        /// <param name="a">First expression.</param>
        /// <param name="b">Second expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Xor(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Xor, a, b);
        }

        /// <summary>
        /// Create an expression that represents the absolute value of A where A is
        /// an expression.
        /// </summary>
        /// <param name="a">First expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Abs(LSExpression a)
        {
            return CreateExpression(LSOperator.Abs, a);
        }

        /// <summary>
        /// Create an expression that represents the absolute difference of A and B
        /// where A and B are expressions.
        /// </summary>
        /// <param name="a">First expression.</param>
        /// <param name="b">Second expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Dist(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Dist, a, b);
        }

        /// <summary>
        /// Create an expression that represents the absolute difference of an
        /// expression and a 64-bit integer constant.
        /// </summary>
        /// <param name="a">First expression.</param>
        /// <param name="b">Second expression (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Dist(LSExpression a, Int64 b)
        {
            // Dist(x, 3) is the absolute value of x - 3.
            return CreateExpression(LSOperator.Dist, a, b);
        }

        /// <summary>
        /// Create an expression that represents the absolute difference of a 64-bit
        /// integer constant and an expression.
        /// </summary>
        /// <param name="a">First expression (64-bit integer constant value).</param>
        /// <param name="b">Second expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Dist(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Dist, a, b);
        }

        /// <summary>
        /// Create an expression that represents the absolute difference of an
        /// expression and a double constant.
        /// </summary>
        /// <param name="a">First expression.</param>
        /// <param name="b">Second expression (double value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Dist(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Dist, a, b);
        }

        /// <summary>
        /// Create an expression that represents the absolute difference of a double
        /// constant and an expression.
        /// </summary>
        /// <param name="a">First expression (double constant value).</param>
        /// <param name="b">Second expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Dist(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Dist, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division of A by B where A
        /// and B are expressions.
        /// </summary>
        /// <param name="a">Dividend.</param>
        /// <param name="b">Divisor.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Div(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Div, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division of an expression by a
        /// 64-bit integer constant.
        /// </summary>
        /// <param name="a">Dividend (expression)</param>
        /// <param name="b">Divisor (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Div(LSExpression a, Int64 b)
        {
            // Div(x, 2) makes an integer constant divisor, and Div(x, 2.0) a double one.
            return CreateExpression(LSOperator.Div, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division of a 64-bit integer
        /// constant by and expression.
        /// </summary>
        /// <param name="a">Dividend (64-bit integer constant value)</param>
        /// <param name="b">Divisor (expression).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Div(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Div, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division of an expression by a
        /// double constant.
        /// </summary>
        /// <param name="a">Dividend (expression)</param>
        /// <param name="b">Divisor (double constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Div(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Div, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division of an double constant by an
        /// expression.
        /// </summary>
        /// <param name="a">Dividend (double constant value).</param>
        /// <param name="b">Divisor (expression).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Div(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Div, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division remainder of A by B where
        /// A and B are expressions.
        /// </summary>
        /// <param name="a">Dividend (expression)</param>
        /// <param name="b">Divisor (expression).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Mod(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Mod, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division remainder of an
        /// expression by a 64-bit integer constant.
        /// </summary>
        /// <param name="a">Dividend (expression)</param>
        /// <param name="b">Divisor (64-bit integer constant value).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Mod(LSExpression a, Int64 b)
        {
            // Only integer constants are accepted here: Mod(x, 2.5) does not compile, since no
            // double overload exists.
            return CreateExpression(LSOperator.Mod, a, b);
        }

        /// <summary>
        /// Create an expression that represents the division remainder of a 64-bit
        /// integer constant by an expression.
        /// </summary>
        /// <param name="a">Dividend (64-bit integer constant value).</param>
        /// <param name="b">Divisor (expression).</param>
        /// <returns>The created expression.</returns>
        public LSExpression Mod(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Mod, a, b);
        }

        /// <summary>
        /// Create an array expression.
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Array()
        {
            // The array starts empty; elements are added later with AddOperand.
            return CreateExpression(LSOperator.Array);
        }

        /// <summary>
        /// Keys are compared by reference only. Two different collections with equal contents map
        /// to separate array expressions, while the same collection object seen twice maps to one.
        /// value.GetHashCode() stays consistent with that, since one object always yields one hash;
        /// distinct objects whose hashes collide are still told apart by ReferenceEquals.
        /// </summary>
        private sealed class IdentityEqualityComparer<T> : IEqualityComparer<T> where T : class
        {
            public int GetHashCode(T value)
            {
                return value.GetHashCode();
            }

            public bool Equals(T left, T right)
            {
                return ReferenceEquals(left, right);
            }
        }

        /// <summary>
        /// Create an array expression from a multidimensional array or nested collections.
        /// The elements of the given object must be LSExpression, double, Int64, Int32, Single,
        /// IEnumerable, or multidimensional arrays of these types.
        /// </summary>
        /// <param name="operands">Multidimensional array</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(IEnumerable operands)
        {
            // The map lives only for this call, so sharing applies within one nested input and
            // never across calls. Example: with row = new long[] { 1, 2 }, Array(new[] { row, row
            // }) builds one array expression for row, holding constants 1 and 2. The outer array
            // then lists that same expression twice.
            Dictionary<object, LSExpression> duplicates = new Dictionary<object, LSExpression>(new IdentityEqualityComparer<object>());
            return CreateArrayRecursively(operands, duplicates);
        }

        /// <summary>
        /// Create an array expression representing a matrix or a multidimensional array.
        /// </summary>
        /// <param name="range">The dimension of the matrix or multidimensional array.</param>
        /// <param name="lambda">A lambda function defining the array or the matrix.</param>
        /// <param name="defaultValue">The default value of the pseudo (multidimensional) array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(LSExpression range, LSExpression lambda, int defaultValue)
        {
            // The int default is widened to Int64 so it becomes an integer constant, as in the
            // Int64 overload.
            return CreateExpression(LSOperator.Array, range, lambda, (Int64)defaultValue);
        }

        /// <summary>
        /// Create an array expression representing a matrix or a multidimensional array.
        /// </summary>
        /// <param name="range">The dimension of the matrix or multidimensional array.</param>
        /// <param name="lambda">A lambda function defining the array or the matrix.</param>
        /// <param name="defaultValue">The default value of the pseudo (multidimensional) array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(LSExpression range, LSExpression lambda, Int64 defaultValue)
        {
            return CreateExpression(LSOperator.Array, range, lambda, defaultValue);
        }

        /// <summary>
        /// Create an array expression representing a matrix or a multidimensional array.
        /// </summary>
        /// <param name="range">The dimension of the matrix or multidimensional array.</param>
        /// <param name="lambda">A lambda function defining the array or the matrix.</param>
        /// <param name="defaultValue">The default value of the pseudo (multidimensional) array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(LSExpression range, LSExpression lambda, double defaultValue)
        {
            return CreateExpression(LSOperator.Array, range, lambda, defaultValue);
        }

        /// <summary>
        /// Create an array expression representing a matrix or a multidimensional array.
        /// </summary>
        /// <param name="range">The dimension of the matrix or multidimensional array.</param>
        /// <param name="lambda">A lambda function defining the array or the matrix.</param>
        /// <param name="defaultValue">The default value of the pseudo (multidimensional) array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(LSExpression range, LSExpression lambda, float defaultValue)
        {
            // A float default becomes a double constant: 0.5f stays exact, while 0.1f turns into
            // 0.10000000149011612.
            return CreateExpression(LSOperator.Array, range, lambda, (double)defaultValue);
        }

        private LSExpression CreateArrayRecursively(IEnumerable operands, Dictionary<object, LSExpression> exprMap)
        {
            LSExpression array = null;
            // A collection already in the map returns the expression built for it. This gives
            // sharing for repeated references and also ends recursion when a collection contains
            // itself.
            if (exprMap.TryGetValue(operands, out array) == true)
                return array;

            // Only true multidimensional arrays, with Rank above 1, take the coordinate walk. A
            // jagged array such as long[][] has Rank 1 and goes through the element loop below,
            // each inner array becoming its own nested array expression.
            if (operands is Array operandsArray)
                if (operandsArray.Rank > 1)
                {
                    // Create multi-dimensional array
                    array = CreateMultiDimensionalArray(operandsArray, exprMap);
                    exprMap[operands] = array;
                    return array;
                }

            // The array is registered before its elements are visited. A collection that reaches
            // itself through its elements then finds this entry and is added as its own operand
            // instead of recursing without end.
            array = CreateExpression(LSOperator.Array);
            exprMap[operands] = array;
            // Recursively add operands
            foreach (object obj in operands)
            {
                // Elements are added in enumeration order and the collection is enumerated once.
                // An empty collection yields an Array expression with no operands.
                AddUntypedOperandToArray(array, obj, exprMap);
            }
            return array;
        }

        private LSExpression CreateMultiDimensionalArray(Array operands, Dictionary<object, LSExpression> exprMap)
        {
            LSExpression array = null;
            if (exprMap.TryGetValue(operands, out array) == true)
                return array;

            // coords is one shared index vector, rewritten in place as the walk descends;
            // coords[d] holds the current index in dimension d. Example: for long[2,3], leaves are
            // read at (0,0), (0,1), (0,2), (1,0), (1,1), (1,2).
            int[] coords = new int[operands.Rank];

            // The whole multidimensional array is registered under its own reference before the
            // walk. Its rows are not registered, so they are never shared.
            array = CreateExpression(LSOperator.Array);
            exprMap[operands] = array;
            AddMultiDimensionalOperands(array, operands, coords, 0, exprMap);

            return array;
        }

        private void AddMultiDimensionalOperands(LSExpression array, Array operands, int[] coords, int dim, Dictionary<object, LSExpression> exprMap)
        {
            // The outermost dimension becomes the outer array and each further dimension a nested
            // level, so element [i,j] ends up as operand j of sub-array i.
            int len = operands.GetLength(dim);
            // GetValue takes absolute indices while the loop counts from 0, so a dimension with
            // another lower bound would be read outside its range. It is rejected with a clear
            // error instead. The check runs per dimension as the walk reaches it, so a dimension
            // of length 0 ends the walk before deeper dimensions are checked.
            if (operands.GetLowerBound(dim) != 0)
                throw new LSException((int)LSErrorCode.Error, "PrileTix", (int)LSErrorCode.Error,
                    "Array", "Arrays with non-zero lowerbounds are not supported.");

            for (int i = 0; i < len; i++)
            {
                // Entries of coords past dim may still hold indices from an earlier row here. They
                // are always overwritten before use, because GetValue is called only at the last
                // dimension.
                coords[dim] = i;
                // Only the last dimension holds elements; every other dimension produces a nested
                // array.
                if ((operands.Rank == dim + 1))
                {
                    // Add presumably LSExpression object at this position
                    object obj = operands.GetValue(coords);
                    // Leaf values go through the same conversion as elements of any other
                    // collection, so a leaf that is itself a collection becomes a nested array and
                    // takes part in sharing.
                    AddUntypedOperandToArray(array, obj, exprMap);
                }
                else
                {
                    // Create sub-array
                    LSExpression subarr = CreateExpression(LSOperator.Array);
                    // A new sub-array is made for every row and is not entered in exprMap, so
                    // equal rows are never merged. Example: new long[2, 0] gives an outer array
                    // holding two empty sub-arrays, and new long[0, 3] gives one empty array.
                    AddMultiDimensionalOperands(subarr, operands, coords, dim + 1, exprMap);
                    // A row is attached to its parent only after all of its elements have been
                    // added.
                    array.AddOperand(subarr);
                }
            }
        }

        private void AddUntypedOperandToArray(LSExpression array, object operand, Dictionary<object, LSExpression> exprMap)
        {
            // The IEnumerable test comes first, so any collection element becomes a nested array.
            // A string is IEnumerable too: it is walked as chars, and the first char fails every
            // test below and throws.
            if (operand is IEnumerable operandsObj)
            {
                var operand2 = CreateArrayRecursively(operandsObj, exprMap);
                array.AddOperand(operand2);
            }
            else if (operand is LSExpression operandExpr)
            {
                array.AddOperand(operandExpr);
            }
            else if (operand is double dval)
            {
                // double and Int64 keep their own constant kind, so 2L and 2.0 produce different
                // constants.
                array.AddOperand(dval);
            }
            else if (operand is Int64 lval)
            {
                array.AddOperand(lval);
            }
            else if (operand is Int32 jval)
            {
                // Int32 is widened to Int64, so an int element becomes a 64-bit integer constant
                // with the same value.
                array.AddOperand((Int64)jval);
            }
            else if (operand is Single fval)
            {
                // Single is widened to double, keeping the float's exact binary value: 0.5f stays
                // 0.5, while 0.1f arrives as 0.10000000149011612, not 0.1.
                array.AddOperand((double)fval);
            }
            else
            {
                // Anything else ends here. That includes null elements, which match no type test
                // above, and numeric types that are not converted, such as decimal, short or byte.
                // When this throws, the array expressions created so far remain in the model.
                throw new LSException((int)LSErrorCode.Error, "PrileTix", (int)LSErrorCode.Error,
                    "Array", "The given object is not IEnumerable or is not convertible to a PrileTix Array. Only collections of type LSExpression, double, long, int and float are supported.");
            }
        }

        /// <summary>
        /// Create an array expression.
        /// </summary>
        /// <param name="operands">Operands to reference in the array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(IEnumerable<LSExpression> operands)
        {
            // A List<LSExpression> binds here rather than to Array(IEnumerable), so its elements
            // are added flat, without nested conversion or identity sharing.
            return CreateExpression(LSOperator.Array, operands);
        }

        /// <summary>
        /// Create an array expression.
        /// </summary>
        /// <param name="operands">64-bit integer constants to reference in the array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(IEnumerable<Int64> operands)
        {
            // A List<long> binds here. A List<int> does not, because IEnumerable<int> does not
            // convert to IEnumerable<long>; it goes through Array(IEnumerable), where each element
            // is widened.
            return CreateExpression(LSOperator.Array, operands);
        }

        /// <summary>
        /// Create an array expression.
        /// </summary>
        /// <param name="operands">Double constants to reference in the array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(IEnumerable<double> operands)
        {
            // A List<float> does not bind here and goes through Array(IEnumerable), where each
            // element is widened to double.
            return CreateExpression(LSOperator.Array, operands);
        }

        /// <summary>
        /// Create an array expression.
        /// </summary>
        /// <param name="operands">Operands to reference in the array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Array, operands);
        }

        /// <summary>
        /// Create an array expression.
        /// </summary>
        /// <param name="operands">64-bit integer constants to reference in the array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(params Int64[] operands)
        {
            // Array(1, 2) binds here with both literals widened to Int64. An int[] does not, since
            // int[] does not convert to Int64[]; it goes to Array(IEnumerable).
            return CreateExpression(LSOperator.Array, operands);
        }

        /// <summary>
        /// Create an array expression.
        /// </summary>
        /// <param name="operands">Double constants to reference in the array.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Array(params double[] operands)
        {
            return CreateExpression(LSOperator.Array, operands);
        }

        /// <summary>
        /// Create an expression representing the sorted application of an array.
        /// </summary>
        /// <param name="array">Array to sort.</param>
        /// <returns>Created expression.</returns>
        public LSExpression Sort(LSExpression array)
        {
            // Without a comparator the array is the only operand.
            return CreateExpression(LSOperator.Sort, array);
        }

        /// <summary>
        /// Create an expression representing the sorted application of an array.
        /// </summary>
        /// <param name="array">Array to sort.</param>
        /// <param name="lambda">Lambda function comparator defining a total order.</param>
        /// <returns>Created expression.</returns>
        public LSExpression Sort(LSExpression array, LSExpression lambda)
        {
            // The comparator lambda is operand 1, after the array.
            return CreateExpression(LSOperator.Sort, array, lambda);
        }

        /// <summary>
        /// Create an expression referencing an element in an array at the given index.
        /// </summary>
        /// <param name="array">Expression referencing an array in which to select the value.</param>
        /// <param name="indices">Expressions representing the indices used for the selection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression At(LSExpression array, params LSExpression[] indices)
        {
            // The cast is needed; without it this params overload would call itself.
            return At(array, (IEnumerable<LSExpression>)indices);
        }

        /// <summary>
        /// Create an expression referencing an element in an array at the given index.
        /// </summary>
        /// <param name="array">Expression referencing an array in which to select the value.</param>
        /// <param name="indices">Expressions representing the indices used for the selection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression At(LSExpression array, IEnumerable<LSExpression> indices)
        {
            // The array is operand 0 and the indices follow in order, so At(m, i, j) has operands
            // m, i, j. The indices are enumerated after the At expression exists, and an empty
            // sequence leaves only the array.
            var expr = CreateExpression(LSOperator.At, array);
            foreach (var index in indices)
                expr.AddOperand(index);
            return expr;
        }

        /// <summary>
        /// Create an expression referencing an element in an array at the given index.
        /// </summary>
        /// <param name="array">Expression referencing an array in which to select the value.</param>
        /// <param name="indices">64-bit integer constants representing the indices used for the selection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression At(LSExpression array, params long[] indices)
        {
            // Cast for the same reason: an uncast long[] would bind back to this params overload.
            return At(array, (IEnumerable<long>)indices);
        }

        /// <summary>
        /// Create an expression referencing an element in an array at the given index.
        /// </summary>
        /// <param name="array">Expression referencing an array in which to select the value.</param>
        /// <param name="indices">64-bit integer constants representing the indices used for the selection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression At(LSExpression array, IEnumerable<long> indices)
        {
            // Each index is passed to AddOperand as a 64-bit integer, in order after the array.
            var expr = CreateExpression(LSOperator.At, array);
            foreach (var index in indices)
                expr.AddOperand(index);
            return expr;
        }

        /// <summary>
        /// Create an expression referencing an element in an array at the given index.<para/>
        /// </summary>
        /// <param name="array">Expression referencing an array in which to select the value.</param>
        /// <param name="index">64-bit integer constant representing the index used for the selection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression At(LSExpression array, long index)
        {
            // A single index binds here rather than to the params overload; both give the operands
            // array, index.
            return CreateExpression(LSOperator.At, array, index);
        }

        /// <summary>
        /// Create an expression defining a linear combination of an array of values or of
        /// this list of values with a coefficient per value. <a href="priletix_scalar.html">(Link)</a>
        /// </summary>
        /// <param name="a">Array of 64-bit integer constants or expression referencing an array of 64-bit integer
        /// constants.</param>
        /// <param name="b">Array of 64-bit integer constants or expression referencing an array of 64-bit integer
        /// constants.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Scalar(LSExpression a, LSExpression b)
        {
            // Operand order is a then b.
            return CreateExpression(LSOperator.Scalar, a, b);
        }

        /// <summary>
        /// Create an expression that represents A upward rounded to the nearest integer
        /// greater than or equal to A.
        /// </summary>
        /// <param name="a">The rounding expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Ceil(LSExpression a)
        {
            return CreateExpression(LSOperator.Ceil, a);
        }

        /// <summary>
        /// Create an expression that represents A downward rounded to the nearest integer
        /// less than or equal to A.
        /// </summary>
        /// <param name="a">The rounding expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Floor(LSExpression a)
        {
            return CreateExpression(LSOperator.Floor, a);
        }

        /// <summary>
        /// Create an expression that represents A rounded to the nearest integer to
        /// A.
        /// </summary>
        /// <param name="a">The rounding expression.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Round(LSExpression a)
        {
            return CreateExpression(LSOperator.Round, a);
        }

        /// <summary>
        /// Create an expression that represents the non-negative square root of A.
        /// </summary>
        /// <param name="a">The expression under root.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sqrt(LSExpression a)
        {
            return CreateExpression(LSOperator.Sqrt, a);
        }

        /// <summary>
        /// Create an expression that represents the natural logarithm of A.
        /// </summary>
        /// <param name="a">The expression to apply log on.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Log(LSExpression a)
        {
            return CreateExpression(LSOperator.Log, a);
        }

        /// <summary>
        /// Create an expression that represents the exponentiation of A by the base
        /// of natural logarithms.
        /// </summary>
        /// <param name="a">The expression to apply exponentiation on.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Exp(LSExpression a)
        {
            return CreateExpression(LSOperator.Exp, a);
        }

        /// <summary>
        /// Create an expression that represents the exponentiation of A by B.
        /// </summary>
        /// <param name="a">The expression of the base.</param>
        /// <param name="b">The expression of the exponent.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Pow(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Pow, a, b);
        }

        /// <summary>
        /// Create an expression that represents the exponentiation of A by B.
        /// </summary>
        /// <param name="a">The expression of the base.</param>
        /// <param name="b">The 64-bit integer constant of the exponent.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Pow(LSExpression a, Int64 b)
        {
            // Pow(x, 2) makes an integer constant exponent, and Pow(x, 2.0) a double one.
            return CreateExpression(LSOperator.Pow, a, b);
        }

        /// <summary>
        /// Create an expression that represents the exponentiation of A by B.
        /// </summary>
        /// <param name="a">The 64-bit integer constant of the base.</param>
        /// <param name="b">The expression of the exponent.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Pow(Int64 a, LSExpression b)
        {
            return CreateExpression(LSOperator.Pow, a, b);
        }

        /// <summary>
        /// Create an expression that represents the exponentiation of A by B.
        /// </summary>
        /// <param name="a">The expression of the base.</param>
        /// <param name="b">The double constant of the exponent.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Pow(LSExpression a, double b)
        {
            return CreateExpression(LSOperator.Pow, a, b);
        }

        /// <summary>
        /// Create an expression that represents the exponentiation of A by B.
        /// </summary>
        /// <param name="a">The double constant of the base.</param>
        /// <param name="b">The expression of the exponent.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Pow(double a, LSExpression b)
        {
            return CreateExpression(LSOperator.Pow, a, b);
        }

        /// <summary>
        /// Create an expression that represents the cosine of A where A is defined
        /// in radians.
        /// </summary>
        /// <param name="a">An angle in radians.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Cos(LSExpression a)
        {
            return CreateExpression(LSOperator.Cos, a);
        }

        /// <summary>
        /// Create an expression that represents the sine of A where A is defined in
        /// radians.
        /// </summary>
        /// <param name="a">An angle in radians.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Sin(LSExpression a)
        {
            return CreateExpression(LSOperator.Sin, a);
        }

        /// <summary>
        /// Create an expression that represents the tangent of A where A is defined
        /// in radians.
        /// </summary>
        /// <param name="a">An angle in radians.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Tan(LSExpression a)
        {
            return CreateExpression(LSOperator.Tan, a);
        }

        /// <summary>
        /// Create an expression defining a evaluation of a piecewise linear function at a trace x.
        /// <a href="priletix_piecewiselinear.html">(Link)</a>
        /// </summary>
        /// <param name="abscissae">Expression referencing an array of abscissae(have to be sorted).</param>
        /// <param name="ordinates">Expression referencing an array of ordinates.</param>
        /// <param name="x">Expression defining an evaluation point.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Piecewise(LSExpression abscissae, LSExpression ordinates, LSExpression x)
        {
            // Operands are abscissae, ordinates and x, in that order.
            return CreateExpression(LSOperator.Piecewise, abscissae, ordinates, x);
        }

        /// <summary>
        /// Create a collection of ordered values without repetition up to
        /// an upper bound given by a 64-bit integer constant. <a href="priletix_list.html">(Link)</a>
        /// </summary>
        /// <param name="a">Collection upper bound.</param>
        /// <returns>The created expression.</returns>
        public LSExpression List(long a)
        {
            // The bound becomes the single integer constant operand: List(10) has the operand 10.
            return CreateExpression(LSOperator.List, a);
        }

        /// <summary>
        /// Create an unordered collection of values without repetition up to an upper
        /// bound given by a 64-bit integer constant.
        /// </summary>
        /// <param name="a">Collection upper bound.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Set(long a)
        {
            // Same shape as List: one integer constant operand.
            return CreateExpression(LSOperator.Set, a);
        }

        /// <summary>
        /// Create an expression represent the number of values enclosed in a collection.
        /// </summary>
        /// <param name="a">A collection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Count(LSExpression a)
        {
            return CreateExpression(LSOperator.Count, a);
        }

        /// <summary>
        /// Create an expression that represent the position at which a given value is found
        /// in a collection.
        /// </summary>
        /// <param name="a">Expression referencing a collection to search.</param>
        /// <param name="val">Value to search in the collection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression IndexOf(LSExpression a, long val)
        {
            // The searched value becomes a new integer constant, operand 1.
            return CreateExpression(LSOperator.IndexOf, a, val);
        }


        /// <summary>
        /// Create an expression that represent the position at which a given expression
        /// is found in a collection.
        /// </summary>
        /// <param name="a">Expression referencing a collection to search.</param>
        /// <param name="b">Expression referencing a value to search in the collection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression IndexOf(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.IndexOf, a, b);
        }

        /// <summary>
        /// Create an expression that is true if a collection contains a given value, false
        /// otherwise.
        /// </summary>
        /// <param name="a">Expression referencing a collection to search.</param>
        /// <param name="b">Value to search in the collection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Contains(LSExpression a, long b)
        {
            // The searched value becomes a new integer constant, operand 1.
            return CreateExpression(LSOperator.Contains, a, b);
        }

        /// <summary>
        /// Create an expression that is true if a collection contains a given expression, false
        /// otherwise
        /// </summary>
        /// <param name="a">Expression referencing a collection to search.</param>
        /// <param name="b">Expression referencing a value to search in the collection.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Contains(LSExpression a, LSExpression b)
        {
            return CreateExpression(LSOperator.Contains, a, b);
        }

        /// <summary>
        /// Build a partition constraint over a list of LSExpression
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Partition()
        {
            // The partition starts without collections; they are added later with AddOperand.
            return CreateExpression(LSOperator.Partition);
        }

        /// <summary>
        /// Build a partition constraint over a list of LSExpression
        /// </summary>
        /// <param name="operands">Collections to partition</param>
        /// <returns>The created expression.</returns>
        public LSExpression Partition(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Partition, operands);
        }

        /// <summary>
        /// Build a partition constraint over a list of LSExpression
        /// </summary>
        /// <param name="operands">Collections to partition</param>
        /// <returns>The created expression.</returns>
        public LSExpression Partition(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Partition, operands);
        }

        /// <summary>
        /// Build a partition constraint over an array of LSExpression
        /// <a href="priletix_partition.html">(Link)</a>
        /// </summary>
        /// <param name="array">Array of collections to partition</param>
        /// <returns>The created expression.</returns>
        public LSExpression Partition(LSExpression array)
        {
            // A single argument binds here rather than to the params overload; both give one
            // operand.
            return CreateExpression(LSOperator.Partition, array);
        }

        /// <summary>
        /// Build a disjoint constraint over a list of LSExpression
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Disjoint()
        {
            return CreateExpression(LSOperator.Disjoint);
        }

        /// <summary>
        /// Build a disjoint constraint over a list of LSExpression
        /// </summary>
        /// <param name="operands">Collections to check disjointness</param>
        /// <returns>The created expression.</returns>
        public LSExpression Disjoint(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Disjoint, operands);
        }

        /// <summary>
        /// Build a disjoint constraint over a list of LSExpression
        /// </summary>
        /// <param name="operands">Collections to check disjointness</param>
        /// <returns>The created expression.</returns>
        public LSExpression Disjoint(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Disjoint, operands);
        }

        /// <summary>
        /// Build a disjoint constraint over an array of LSExpression
        /// <a href="priletix_disjoint.html">(Link)</a>
        /// </summary>
        /// <param name="array">Array of collections to check disjointness</param>
        /// <returns>The created expression.</returns>
        public LSExpression Disjoint(LSExpression array)
        {
            // A single argument binds here rather than to the params overload; both give one
            // operand.
            return CreateExpression(LSOperator.Disjoint, array);
        }

        /// <summary>
        /// Build a cover constraint over a list of LSExpression
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Cover()
        {
            return CreateExpression(LSOperator.Cover);
        }

        /// <summary>
        /// Build a cover constraint over a list of LSExpression
        /// </summary>
        /// <param name="operands">Collections to cover</param>
        /// <returns>The created expression.</returns>
        public LSExpression Cover(params LSExpression[] operands)
        {
            return CreateExpression(LSOperator.Cover, operands);
        }

        /// <summary>
        /// Build a cover constraint over a list of LSExpression
        /// </summary>
        /// <param name="operands">Collections to cover</param>
        /// <returns>The created expression.</returns>
        public LSExpression Cover(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Cover, operands);
        }

        /// <summary>
        /// Build a cover constraint over an array of LSExpression
        /// <a href="priletix_cover.html">(Link)</a>
        /// </summary>
        /// <param name="array">Array of collections to cover</param>
        /// <returns>The created expression.</returns>
        public LSExpression Cover(LSExpression array)
        {
            // A single argument binds here rather than to the params overload; both give one
            // operand.
            return CreateExpression(LSOperator.Cover, array);
        }

        /// <summary>
        /// Create an expression representing the Find operator
        /// </summary>
        /// <returns>The created expression.</returns>
        public LSExpression Find()
        {
            return CreateExpression(LSOperator.Find);
        }

        /// <summary>
        /// Create an expression representing the Find operator on an array with a 64-bit
        /// integer constant value.
        /// </summary>
        /// <param name="array">Expression referencing the array to search.</param>
        /// <param name="val">Value to search.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Find(LSExpression array, long val)
        {
            // The searched value becomes a new integer constant, operand 1.
            return CreateExpression(LSOperator.Find, array, val);
        }


        /// <summary>
        /// Create an expression representing the Find operator on an array with a given
        /// expression.
        /// </summary>
        /// <param name="array">Expression referencing the array to search.</param>
        /// <param name="val">Expression referencing the value to search.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Find(LSExpression array, LSExpression val)
        {
            return CreateExpression(LSOperator.Find, array, val);
        }

        /// <summary>
        /// Create an expression containing the array sorted in ascending order without duplicates.
        /// </summary>
        /// <param name="array">Array for which to delete duplicates.</param>
        /// <returns>The created expression</returns>
        public LSExpression Distinct(LSExpression array)
        {
            return CreateExpression(LSOperator.Distinct, array);
        }

        /// <summary>
        /// Create an expression containing the values of the collection equivalent for the lambda function
        /// </summary>
        /// <param name="collection">Collection from where extracting distinct values.</param>
        /// <param name="lambdaFunction">Lambda function to determine if two values are equivalent.</param>
        /// <returns>The created expression</returns>
        public LSExpression Distinct(LSExpression collection, LSExpression lambdaFunction)
        {
            // The lambda is operand 1, after the collection.
            return CreateExpression(LSOperator.Distinct, collection, lambdaFunction);
        }

        /// <summary>
        /// Create an expression containing the intersection of values between the two collection.
        /// </summary>
        /// <param name="aggregate1">The first collection.</param>
        /// <param name="aggregate2">The second collection.</param>
        /// <returns>The created expression</returns>
        public LSExpression Intersection(LSExpression aggregate1, LSExpression aggregate2)
        {
            return CreateExpression(LSOperator.Intersection, aggregate1, aggregate2);
        }

        // Aliases

        /// <summary>
        /// Create an external 64-bit integer function.
        /// </summary>
        /// <param name="func">A function that takes an LSExternalArgumentValues and returns a
        /// 64-bit integer value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression IntExternalFunction(LSIntExternalFunction func) { return CreateIntExternalFunction(func); }

        /// <summary>
        /// Create an external double function.
        /// </summary>
        /// <param name="func">A function that takes an LSExternalArgumentValues and returns a double value.</param>
        /// <returns>The created expression.</returns>
        public LSExpression DoubleExternalFunction(LSDoubleExternalFunction func) { return CreateDoubleExternalFunction(func); }

        /// <summary>
        /// Create an external 64-bit integer array function.
        /// </summary>
        /// <param name="func">A function that takes an LSExternalArgumentValues and
        /// returns a long[].</param>
        /// <returns>The created expression.</returns>
        public LSExpression IntArrayExternalFunction(LSIntArrayExternalFunction func) { return CreateIntArrayExternalFunction(func); }

        /// <summary>
        /// Create an external double array function.
        /// </summary>
        /// <param name="func">A function that takes an LSExternalArgumentValues and
        /// returns a double[].</param>
        /// <returns>The created expression.</returns>
        public LSExpression DoubleArrayExternalFunction(LSDoubleArrayExternalFunction func) { return CreateDoubleArrayExternalFunction(func); }

        /// <summary>
        /// Create a function taking no operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes no argument and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression LambdaFunction(LSLambdaFunction0 functor) { return CreateLambdaFunction(functor); }

        /// <summary>
        /// Create a function taking one operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes an argument and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression LambdaFunction(LSLambdaFunction1 functor) { return CreateLambdaFunction(functor); }

        /// <summary>
        /// Create a function taking two operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes two arguments and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression LambdaFunction(LSLambdaFunction2 functor) { return CreateLambdaFunction(functor); }

        /// <summary>
        /// Create a function taking three operand defined by a lambda expression.
        /// </summary>
        /// <param name="functor">A function that takes three arguments and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression LambdaFunction(LSLambdaFunction3 functor) { return CreateLambdaFunction(functor); }

        /// <summary>
        /// Create a function defined by a lambda expression taking nbArgs operands.
        /// </summary>
        /// <param name="nbArgs">The number of operands taken by the function to define.</param>
        /// <param name="functor">A function that takes nbArgs arguments and returns the body of the
        /// function as a LSExpression.</param>
        /// <returns>The created lambda expression.</returns>
        public LSExpression LambdaFunction(int nbArgs, LSLambdaFunction functor) { return CreateLambdaFunction(nbArgs, functor); }


        /// <summary>
        /// Create a lambda call with 0 arguments.
        /// </summary>
        /// <returns>The resulting expression.</returns>
        public LSExpression Call()
        {
            // The call starts without operands; the function and its arguments are added later,
            // function first.
            return CreateExpression(LSOperator.Call);
        }

        /// <summary>
        /// Create a lambda call.
        /// </summary>
        /// <returns>The resulting expression.</returns>
        public LSExpression Call(LSExpression func)
        {
            return CreateExpression(LSOperator.Call, func);
        }

        /// <summary>
        /// Create a lambda call with 1 argument.
        /// </summary>
        /// <returns>The resulting expression.</returns>
        public LSExpression Call(LSExpression func, LSExpression arg1)
        {
            // The function is operand 0 and arg1 operand 1.
            return CreateExpression(LSOperator.Call, func, arg1);
        }

        /// <summary>
        /// Create a lambda call with 2 argument.
        /// </summary>
        /// <returns>The resulting expression.</returns>
        public LSExpression Call(LSExpression func, LSExpression arg1, LSExpression arg2)
        {
            return CreateExpression(LSOperator.Call, func, arg1, arg2);
        }

        /// <summary>
        /// Create a lambda call
        /// </summary>
        /// <param name="func"> A lambda.</param>
        /// <param name="arguments">A list of arguments.</param>
        /// <returns>The resulting expression.</returns>
        public LSExpression Call(LSExpression func, params LSExpression[] arguments)
        {
            // Without the cast this params overload would call itself.
            return Call(func, (IEnumerable<LSExpression>)arguments);
        }

        /// <summary>
        /// Create a lambda call
        /// </summary>
        /// <param name="func"> A lambda.</param>
        /// <param name="arguments">A list of arguments.</param>
        /// <returns>The resulting expression.</returns>
        public LSExpression Call(LSExpression func, IEnumerable<LSExpression> arguments)
        {
            // The function is operand 0 and the arguments follow in enumeration order; an empty
            // sequence leaves a call with only the function.
            var expr = CreateExpression(LSOperator.Call, func);
            foreach (var argument in arguments)
                expr.AddOperand(argument);
            return expr;
        }

        /// <summary>
        /// Create a lambda call.
        /// </summary>
        /// <param name="operands">A list of operands</param>
        /// <returns>The resulting expression</returns>
        public LSExpression Call(params LSExpression[] operands)
        {
            // With the function passed first, this builds the same operand list as Call(func,
            // arguments).
            return CreateExpression(LSOperator.Call, (IEnumerable<LSExpression>)operands);
        }

        /// <summary>
        /// Create a lambda call.
        /// </summary>
        /// <param name="operands">A list of operands</param>
        /// <returns>The resulting expression</returns>
        public LSExpression Call(IEnumerable<LSExpression> operands)
        {
            return CreateExpression(LSOperator.Call, operands);
        }

        /// <summary>
        /// Create an expression representing an integer range from a to
        /// b.
        /// </summary>
        /// <param name="a">An expression defining the lower bound.</param>
        /// <param name="b">An expression defining the upper bound.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Range(LSExpression a, LSExpression b)
        {
            // a is operand 0 and b operand 1.
            return CreateExpression(LSOperator.Range, a, b);
        }

        /// <summary>
        /// Create an expression representing an integer range from a to
        /// b.
        /// </summary>
        /// <param name="a">An expression defining the lower bound.</param>
        /// <param name="b">The 64-bit integer constant defining the upper bound.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Range(LSExpression a, long b)
        {
            return CreateExpression(LSOperator.Range, a, b);
        }

        /// <summary>
        /// Create an expression representing an integer range from a to
        /// b.
        /// </summary>
        /// <param name="a">The 64-bit integer constant defining the lower bound.</param>
        /// <param name="b">An expression defining the upper bound.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Range(long a, LSExpression b)
        {
            return CreateExpression(LSOperator.Range, a, b);
        }

        /// <summary>
        /// Create an expression representing an integer range from a to
        /// b.
        /// </summary>
        /// <param name="a">The 64-bit integer constant defining the lower bound.</param>
        /// <param name="b">The 64-bit integer constant defining the upper bound.</param>
        /// <returns>The created expression.</returns>
        public LSExpression Range(long a, long b)
        {
            // Range(0, 5) creates the integer constants 0 and 5 as its two operands.
            return CreateExpression(LSOperator.Range, a, b);
        }

        /// <summary>
        /// Retrieve the number of expressions in the model.
        /// <br/>
        /// Note that a given expression is counted only once even if several
        /// objects refer to it.
        /// </summary>
        /// <returns>The number of expressions.</returns>
        public int GetNbExpressions()
        {
            Ls.CheckEnv();
            // The count includes the constants and empty expressions that the overloads above
            // create on this side.
            return EntryPoint.LsNbExpressions(Ls.SolverPtr);
        }

        /// <summary>
        /// Retrieve an expression of the model.
        /// </summary>
        /// <param name="exprIndex">An expression index. Should be between 0
        /// (inclusive) and GetNbExpressions() (exclusive).</param>
        /// <returns>The matching expression.</returns>
        public LSExpression GetExpression(int exprIndex)
        {
            Ls.CheckEnv();
            // The index is checked on the native side before wrapping, because the index itself
            // becomes the ExprId of the returned expression.
            EntryPoint.LsCheckExprIndex(Ls.SolverPtr, exprIndex);
            return new LSExpression(this, exprIndex);
        }

        /// <summary>
        /// Retrieve an expression given its name.
        /// </summary>
        /// <param name="name">An expression name.</param>
        /// <returns>The matching expression.</returns>
        public LSExpression GetExpression(string name)
        {
            Ls.CheckEnv();
            // The name is looked up natively, and whatever id comes back is wrapped as is.
            int exprId = EntryPoint.LsExpressionWithName(Ls.SolverPtr, EntryPoint.EncodeStringNoNull(name));
            return new LSExpression(this, exprId);
        }

        /// <summary>
        /// Retrieve the number of decisions in the model.
        /// </summary>
        /// <returns>The number of decisions.</returns>
        public int GetNbDecisions()
        {
            Ls.CheckEnv();
            return EntryPoint.LsNbDecisions(Ls.SolverPtr);
        }

        /// <summary>
        /// Retrieve a decision of the model.
        /// </summary>
        /// <param name="decisionIndex">A decision index. Should be between 0
        /// (inclusive) and GetNbDecisions() (exclusive).</param>
        /// <returns>The matching decision.</returns>
        public LSExpression GetDecision(int decisionIndex)
        {
            Ls.CheckEnv();
            // LsDecision maps the decision index to the expression id that is wrapped; unlike
            // GetExpression(int), the index is not used as the id.
            return new LSExpression(this, EntryPoint.LsDecision(Ls.SolverPtr, decisionIndex));
        }

        /// <summary>
        /// Add a constraint to the model.
        /// </summary>
        /// <param name="expr">Constraint expression.</param>
        public void AddConstraint(LSExpression expr)
        {
            Ls.CheckEnv();
            CheckSameModel(expr);
            // The constraint is the expression itself; the same expression is what
            // RemoveConstraint(LSExpression) takes later.
            EntryPoint.LsAddConstraint(Ls.SolverPtr, expr.ExprId);
        }

        /// <summary>
        /// Add a constraint to the model.<br/>
        /// This method is equivalent to AddConstraint(LSExpression expr).
        /// </summary>
        /// <param name="expr">Constraint expression.</param>
        public void Constraint(LSExpression expr)
        {
            AddConstraint(expr);
        }

        /// <summary>
        /// Remove a constraint from the model.
        /// </summary>
        /// <param name="expr">Constraint expression to remove.</param>
        public void RemoveConstraint(LSExpression expr)
        {
            Ls.CheckEnv();
            CheckSameModel(expr);
            // The constraint is identified by its expression here, not by its position in the
            // constraint list.
            EntryPoint.LsRemoveConstraintWithExpr(Ls.SolverPtr, expr.ExprId);
        }

        /// <summary>
        /// Remove a constraint from the model.
        /// </summary>
        /// <param name="constraintIndex">Constraint index to remove.</param>
        public void RemoveConstraint(int constraintIndex)
        {
            Ls.CheckEnv();
            // The constraint is identified by its position here, as counted by GetNbConstraints.
            EntryPoint.LsRemoveConstraint(Ls.SolverPtr, constraintIndex);
        }

        /// <summary>
        /// Retrieve the number of constraints in the model.
        /// </summary>
        /// <returns>The number of constraints.</returns>
        public int GetNbConstraints()
        {
            Ls.CheckEnv();
            return EntryPoint.LsNbConstraints(Ls.SolverPtr);
        }

        /// <summary>
        /// Retrieve a constraint of the model.
        /// </summary>
        /// <param name="constraintIndex">Constraint index. Should be between 0 (inclusive) and
        /// GetNbConstraints() (exclusive).</param>
        /// <returns>The matching constraint.</returns>
        public LSExpression GetConstraint(int constraintIndex)
        {
            Ls.CheckEnv();
            // LsConstraint maps the constraint index to an expression id, as GetDecision does for
            // decisions.
            return new LSExpression(this, EntryPoint.LsConstraint(Ls.SolverPtr, constraintIndex));
        }

        /// <summary>
        /// Add an objective to the model.
        /// </summary>
        /// <param name="expr">Expression of the objective.</param>
        /// <param name="direction">Type of objective.</param>
        public void AddObjective(LSExpression expr, LSObjectiveDirection direction)
        {
            Ls.CheckEnv();
            CheckSameModel(expr);
            // The direction is passed as its integer value.
            EntryPoint.LsAddObjective(Ls.SolverPtr, expr.ExprId, (int)direction);
        }

        /// <summary>
        /// Add an objective to minimize to the model.<br/>
        /// The method is equivalent to AddObjective(LSExpression expr, LSObjectiveDirection direction).
        /// </summary>
        /// <param name="expr">Expression of the objective.</param>
        public void Minimize(LSExpression expr)
        {
            AddObjective(expr, LSObjectiveDirection.Minimize);
        }

        /// <summary>
        /// Add an objective to maximize to the model.<br/>
        /// The method is equivalent to AddObjective(LSExpression expr, LSObjectiveDirection direction).
        /// </summary>
        /// <param name="expr">Expression of the objective.</param>
        public void Maximize(LSExpression expr)
        {
            AddObjective(expr, LSObjectiveDirection.Maximize);
        }

        /// <summary>
        /// Remove an objective from the model.
        /// </summary>
        /// <param name="objectiveIndex">Objective index to remove.</param>
        public void RemoveObjective(int objectiveIndex)
        {
            Ls.CheckEnv();
            EntryPoint.LsRemoveObjective(Ls.SolverPtr, objectiveIndex);
        }

        /// <summary>
        /// Retrieve the number of objectives in the model.
        /// </summary>
        /// <returns>The number of objectives.</returns>
        public int GetNbObjectives()
        {
            Ls.CheckEnv();
            return EntryPoint.LsNbObjectives(Ls.SolverPtr);
        }

        /// <summary>
        /// Retrieve an objective from the model.
        /// </summary>
        /// <param name="objectiveIndex">Objective index to retrieve. Should be between 0
        /// (inclusive) and GetNbObjectives() (exclusive).</param>
        /// <returns>The matching objective.</returns>
        public LSExpression GetObjective(int objectiveIndex)
        {
            Ls.CheckEnv();
            // LsObjective maps the objective index to an expression id.
            return new LSExpression(this, EntryPoint.LsObjective(Ls.SolverPtr, objectiveIndex));
        }

        /// <summary>
        /// Retrieve an objective direction from the model.
        /// </summary>
        /// <param name="objectiveIndex">Objective index for which to retrieve the direction.
        /// Should be between 0 (inclusive) and GetNbObjectives() (exclusive).</param>
        /// <returns>Minimize if the objective is to be minimized, Maximize if the objective is to be
        /// maximized.</returns>
        public LSObjectiveDirection GetObjectiveDirection(int objectiveIndex)
        {
            Ls.CheckEnv();
            var nb = EntryPoint.LsObjectiveDirection(Ls.SolverPtr, objectiveIndex);
            // The native integer is cast without validation; a value outside LSObjectiveDirection
            // becomes an unnamed enum value, not an exception.
            return (LSObjectiveDirection)nb;
        }

        /// <summary>
        /// Retrieve the number of operands in the model.
        /// </summary>
        /// <returns>The number of operands.</returns>
        public int GetNbOperands()
        {
            Ls.CheckEnv();
            // This is a total over the whole model, not the operand count of a single expression.
            return EntryPoint.LsNbOperands(Ls.SolverPtr);
        }

        /// <summary>
        /// Close the model so as to avoid further modifications to the model.
        /// This method must be called before calling back native methods
        /// for bound computation or native neighborhoods for instance.<para/>
        /// After calling this method, calling methods that add expressions,
        /// set decisions or add or remove constraints or objectives leads to
        /// unspecified behaviors. The model must then be opened again.<para/>
        /// This method should not be confused with the Close() method of the
        /// PrileTix class, which halts the execution of the software.
        /// </summary>
        public void Close()
        {
            Ls.CheckEnv();
            EntryPoint.LsClose(Ls.SolverPtr);
        }

        /// <summary>
        /// Open the model so as to allow further modifications to the model.<para/>
        /// Opening/closing a model can be made several times as long as
        /// opening/closing is done in pairs.
        /// </summary>
        public void Open()
        {
            Ls.CheckEnv();
            EntryPoint.LsOpen(Ls.SolverPtr);
        }

        /// <summary>
        /// Check if the model is closed or not.
        /// </summary>
        /// <returns>True if the model is closed.</returns>
        public bool IsClosed()
        {
            Ls.CheckEnv();
            return EntryPoint.LsIsClosed(Ls.SolverPtr);
        }

        /// <summary>
        /// Writes a text representation of the model to a string.<br/>
        /// The string representation contains all model decisions, expressions,
        /// constraints and objectives.
        /// </summary>
        /// <returns>A string representation of the model.</returns>
        public override string ToString()
        {
            Ls.CheckEnv();
            // RetrieveString is given both the native function and the solver pointer and returns
            // the managed text.
            return EntryPoint.RetrieveString(EntryPoint.LsModelToString, Ls.SolverPtr);
        }

        /// <summary>
        /// Two LSModel objects are equal when their PrileTix instances are equal by Equals;
        /// expressions and model state are not compared. other must not be null, which the public
        /// Equals(object) ensures.
        /// </summary>
        protected bool Equals(LSModel other)
        {
            return Equals(Ls, other.Ls);
        }

        public override int GetHashCode()
        {
            // Matches Equals: the same Ls gives the same hash. Ls is readonly, so the hash never
            // changes over the object's life; a null Ls hashes to 0.
            return Ls != null ? Ls.GetHashCode() : 0;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Comparing exact types keeps Equals symmetric: a derived instance never equals a
            // plain LSModel, even with the same Ls.
            if (obj.GetType() != GetType()) return false;
            return Equals((LSModel) obj);
        }
    }
}
