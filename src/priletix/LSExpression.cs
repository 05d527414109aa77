using System.Collections.Generic;

namespace priletix
{
	/// <summary>
	/// Class for a PrileTix expression.
	/// </summary>
	public class LSExpression
	{
		/// <summary>
		/// Together with ExprId, this is the whole identity of the wrapper. It holds no native
		/// handle of its own, and every call goes through the solver of this model.
		/// </summary>
		internal readonly LSModel Model;
		/// <summary>
		/// Index of the expression inside its model, returned by GetIndex and passed to every
		/// native call. It means nothing outside this model.
		/// </summary>
		internal readonly int ExprId;

		/// <summary>
		/// Internal, so wrappers are made only inside the library. The id is not checked against
		/// the model here.
		/// </summary>
		internal LSExpression(LSModel model, int exprId)
		{
            Model = model;
			ExprId = exprId;
		}

        /// <summary>
        /// Gets the LSModel object containing this expression.
        /// </summary>
        /// <returns>The containing model.</returns>
        public LSModel GetModel()
        {
            // Every public member checks the environment before using the model or the native
            // solver, even where only a stored field is returned, as in GetIndex. Equals and
            // GetHashCode do not check it.
            Model.Ls.CheckEnv();
            return Model;
        }

        /// <summary>
        /// Gets the PrileTix object containing this expression.
        /// </summary>
        /// <returns>The containing PrileTix solver.</returns>
        public PrileTix GetPrileTix()
        {
            Model.Ls.CheckEnv();
            return Model.Ls;
        }

        /// <summary>
        /// Gets the operator of the expression.
        /// </summary>
        /// <returns>The expression operator.</returns>
        public LSOperator GetOperator()
        {
            Model.Ls.CheckEnv();
            // The native code is cast to LSOperator without a range check.
            var op = EntryPoint.LsExprOperator(Model.Ls.SolverPtr, ExprId);

            return (LSOperator)op;
        }

        /// <summary>
        /// Gets the index of the expression in the model.
        /// </summary>
        /// <returns>The expression index.</returns>
        public int GetIndex()
        {
            Model.Ls.CheckEnv();
            return ExprId;
        }

        /// <summary>
        /// Checks whether the expression is a constant.
        /// </summary>
        /// <returns>True if the expression is a constant, false otherwise.</returns>
        public bool IsConstant()
        {
            Model.Ls.CheckEnv();
            // This tests the operator, not the value type, so a constant expression of any type
            // qualifies.
            return EntryPoint.LsExprOperator(Model.Ls.SolverPtr, ExprId) == (int)LSOperator.Const;
        }

        /// <summary>
        /// Checks whether the expression is a decision.
        /// </summary>
        /// <returns>True if the expression is a decision, false otherwise.</returns>
        public bool IsDecision()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprIsDecision(Model.Ls.SolverPtr, ExprId);
        }

        /// <summary>
        /// Checks whether the expression is a constraint.
        /// </summary>
        /// <returns>True if the expression is a constraint, false otherwise.</returns>
        public bool IsConstraint()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprIsConstraint(Model.Ls.SolverPtr, ExprId);
        }

        /// <summary>
        /// Checks whether the expression is an objective.
        /// </summary>
        /// <returns>True if the expression is an objective, false otherwise.</returns>
        public bool IsObjective()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprIsObjective(Model.Ls.SolverPtr, ExprId);
        }

        /// <summary>
        /// Checks whether the expression is a floating point number.
        /// </summary>
        /// <returns>True if the expression is a floating point number, false otherwise.</returns>
        public bool IsDouble()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Float;
        }

        /// <summary>
        /// Checks whether the expression is an integer.
        /// </summary>
        /// <returns>True if the expression is an integer, false otherwise.</returns>
        public bool IsInt()
        {
            Model.Ls.CheckEnv();
            // Booleans count as integers here, so IsInt is true whenever IsBool is. Test IsBool
            // first when the two must be told apart. The type is fetched from the native side once
            // per comparison.
            return (EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Bool)
                || (EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Int);
        }

        /// <summary>
        /// Checks whether the expression is a boolean.
        /// </summary>
        /// <returns>True if the expression is a boolean, false otherwise.</returns>
        public bool IsBool()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Bool;
        }

        /// <summary>
        /// Checks whether the expression is an interval.
        /// </summary>
        /// <returns>True if the expression is an interval, false otherwise.</returns>
        public bool IsInterval()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Interval;
        }

        /// <summary>
        /// Checks whether the expression is an array.
        /// </summary>
        /// <returns>True if the expression is an array, false otherwise.</returns>
        public bool IsArray()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Array;
        }

        /// <summary>
        /// Checks whether the expression is an collection.
        /// </summary>
        /// <returns>True if the expression is a collection, false otherwise.</returns>
        public bool IsCollection()
        {
            Model.Ls.CheckEnv();
            // A collection is any expression whose type is Set.
            return EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Set;
        }

        /// <summary>
        /// Checks whether the expression is an function.
        /// </summary>
        /// <returns>True if the expression is a function, false otherwise.</returns>
        public bool IsFunction()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprType(Model.Ls.SolverPtr, ExprId) == (int)LSExprType.Function;
        }

        /// <summary>
        /// Adds an operand to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="expr">The operand to add.</param>
        public void AddOperand(LSExpression expr)
        {
            Model.Ls.CheckEnv();
            // Only the operand's ExprId crosses to the native side, and that id is an index within
            // its own model. The operand must therefore belong to this same model, and it is
            // checked before anything is added.
            Model.CheckSameModel(expr);
            
            EntryPoint.LsExprAddOperand(Model.Ls.SolverPtr, ExprId, expr.ExprId);
        }

        /// <summary>
        /// Adds an operand to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="constant">The constant operand to add.</param>
        public void AddOperand(long constant)
        {
            Model.Ls.CheckEnv();
            // Each call creates a new integer constant expression in this model and adds it as an
            // operand. The constant is made in this model, so no model check is needed.
            EntryPoint.LsExprAddOperand(Model.Ls.SolverPtr, ExprId, EntryPoint.LsCreateIntConstant(Model.Ls.SolverPtr, constant));
        }

        /// <summary>
        /// Adds an operand to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="constant">The constant operand to add.</param>
        public void AddOperand(double constant)
        {
            Model.Ls.CheckEnv();
            // Same as the long overload, but creates a floating point constant.
            EntryPoint.LsExprAddOperand(Model.Ls.SolverPtr, ExprId, EntryPoint.LsCreateDoubleConstant(Model.Ls.SolverPtr, constant));
        }

        /// <summary>
        /// Adds operands to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="operands">The operands to add.</param>
        public void AddOperands(IEnumerable<LSExpression> operands)
        {
            Model.Ls.CheckEnv();
            // Operands are checked and added one at a time as the sequence is enumerated, not
            // validated up front, so a rejection partway leaves the earlier operands added. A null
            // sequence throws at the foreach, and an empty one adds nothing.
            foreach (var o in operands)
            {
                Model.CheckSameModel(o);
                
                EntryPoint.LsExprAddOperand(Model.Ls.SolverPtr, ExprId, o.ExprId);
            }
        }

        /// <summary>
        /// Adds operands to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="operands">The constant operands to add.</param>
        public void AddOperands(IEnumerable<long> operands)
        {
            Model.Ls.CheckEnv();
            foreach (var o in operands)
            {
                // A new constant expression is created for every element, so repeated values give
                // repeated constant nodes.
                EntryPoint.LsExprAddOperand(Model.Ls.SolverPtr, ExprId, EntryPoint.LsCreateIntConstant(Model.Ls.SolverPtr, o));
            }
        }

        /// <summary>
        /// Adds operands to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="operands">The constant operands to add.</param>
        public void AddOperands(IEnumerable<double> operands)
        {
            Model.Ls.CheckEnv();
            foreach (var o in operands)
            {
                EntryPoint.LsExprAddOperand(Model.Ls.SolverPtr, ExprId, EntryPoint.LsCreateDoubleConstant(Model.Ls.SolverPtr, o));
            }
        }

        /// <summary>
        /// Adds operands to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="operands">The operands to add.</param>
        public void AddOperands(params LSExpression[] operands)
        {
            // The cast is required. Passing the array as it is would bind to this same params
            // overload in its normal form and recurse without end. The IEnumerable overload does
            // the per-operand work, and an empty array adds nothing.
            AddOperands((IEnumerable<LSExpression>)operands);
        }

        /// <summary>
        /// Adds operands to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="operands">The floating point operands to add.</param>
        public void AddOperands(params double[] operands)
        {
            // Cast to IEnumerable<double> so the call reaches the enumerable overload instead of
            // this params overload again.
            AddOperands((IEnumerable<double>)operands);
        }

        /// <summary>
        /// Adds operands to the expression.
        /// </summary>
        /// <remarks>
        /// Use this function with variadic operators like LSOperator.Sum.
        /// </remarks>
        /// <param name="operands">The constant operands to add.</param>
        public void AddOperands(params long[] operands)
        {
            // Cast to IEnumerable<long> for the same reason; without it the call would recurse
            // into itself.
            AddOperands((IEnumerable<long>)operands);
        }

        /// <summary>
        /// Gets an operand of the expression.
        /// </summary>
        /// <param name="operandIndex">The operand index.</param>
        /// <returns>The operand at the given index.</returns>
        public LSExpression GetOperand(int operandIndex)
        {
            Model.Ls.CheckEnv();
            // Each call wraps the native operand id in a new object. Compare results with Equals,
            // not by reference or with ==.
            return new LSExpression(Model, EntryPoint.LsExprOperand(Model.Ls.SolverPtr, ExprId, operandIndex));
        }

        /// <summary>
        /// Sets an operand of the expression.
        /// </summary>
        /// <param name="operandIndex">The operand index.</param>
        /// <param name="operand">The operand.</param>
        public void SetOperand(int operandIndex, LSExpression operand)
        {
            Model.Ls.CheckEnv();
            Model.CheckSameModel(operand);

            EntryPoint.LsExprSetOperand(Model.Ls.SolverPtr, ExprId, operandIndex, operand.ExprId);
        }

        /// <summary>
        /// Sets an operand of the expression.
        /// </summary>
        /// <param name="operandIndex">The operand index.</param>
        /// <param name="constant">The constant operand.</param>
        public void SetOperand(int operandIndex, long constant)
        {
            Model.Ls.CheckEnv();
            // The constant becomes a new expression in this model before it replaces the operand
            // at operandIndex.
            EntryPoint.LsExprSetOperand(Model.Ls.SolverPtr, ExprId, operandIndex, EntryPoint.LsCreateIntConstant(Model.Ls.SolverPtr, constant));
        }

        /// <summary>
        /// Sets an operand of the expression.
        /// </summary>
        /// <param name="operandIndex">The operand index.</param>
        /// <param name="constant">The floating point operand.</param>
        public void SetOperand(int operandIndex, double constant)
        {
            Model.Ls.CheckEnv();
            EntryPoint.LsExprSetOperand(Model.Ls.SolverPtr, ExprId, operandIndex, EntryPoint.LsCreateDoubleConstant(Model.Ls.SolverPtr, constant));
        }

        /// <summary>
        /// Gets the number of operands of the expression.
        /// </summary>
        /// <returns>The number of operands.</returns>
        public int GetNbOperands()
        {
            Model.Ls.CheckEnv();
            return EntryPoint.LsExprNbOperands(Model.Ls.SolverPtr, ExprId);
        }

        /// <summary>
        /// Sets the integer value of the expression in the best solution found so far.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetValue(long value)
        {
            Model.Ls.CheckEnv();
            // The best solution is looked up on every call and never cached, so the write always
            // goes to the solution the solver holds at that moment.
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            EntryPoint.LsSolutionSetIntValue(solution_ptr, ExprId, value);
        }

        /// <summary>
        /// Sets the floating value of the expression in the best solution found so far.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetValue(double value)
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            EntryPoint.LsSolutionSetDoubleValue(solution_ptr, ExprId, value);
        }

        /// <summary>
        /// Sets the interval value of the expression in the best solution found so far.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetValue(LSInterval value)
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            EntryPoint.LsSolutionSetIntervalValue(solution_ptr, ExprId, value);
        }

        /// <summary>
        /// Sets the integer value of the expression in the best solution found so far.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetIntValue(long value)
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            EntryPoint.LsSolutionSetIntValue(solution_ptr, ExprId, value);
        }

        /// <summary>
        /// Sets the floating value of the expression in the best solution found so far.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetDoubleValue(double value)
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            EntryPoint.LsSolutionSetDoubleValue(solution_ptr, ExprId, value);
        }

        /// <summary>
        /// Sets the interval value of the expression in the best solution found so far.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetIntervalValue(LSInterval value)
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            EntryPoint.LsSolutionSetIntervalValue(solution_ptr, ExprId, value);
        }

        /// <summary>
        /// Gets the integer value of the expression in the best solution found so far.
        /// </summary>
        /// <returns>The expression value.</returns>
        public long GetValue()
        {
            // Same native read as GetIntValue. No GetValue overload returns a double or an
            // interval; use GetDoubleValue or GetIntervalValue for those.
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            return EntryPoint.LsSolutionIntValue(solution_ptr, ExprId);
        }

        /// <summary>
        /// Gets the integer value of the expression in the best solution found so far.
        /// </summary>
        /// <returns>The expression value.</returns>
        public long GetIntValue()
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            return EntryPoint.LsSolutionIntValue(solution_ptr, ExprId);
        }

        /// <summary>
        /// Gets the floating value of the expression in the best solution found so far.
        /// </summary>
        /// <returns>The expression value.</returns>
        public double GetDoubleValue()
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            return EntryPoint.LsSolutionDoubleValue(solution_ptr, ExprId);
        }

        /// <summary>
        /// Gets the interval value of the expression in the best solution found so far.
        /// </summary>
        /// <returns>The expression value.</returns>
        public LSInterval GetIntervalValue()
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            return EntryPoint.LsSolutionIntervalValue(solution_ptr, ExprId);
        }

        /// <summary>
        /// Gets the collection value of the expression in the best solution found so far.
        /// </summary>
        /// <returns>The expression value.</returns>
        public LSCollection GetCollectionValue()
        {
            Model.Ls.CheckEnv();
            // Unlike the scalar getters here, collection and array reads first check the solver
            // state and the expression type before touching the solution.
            EntryPoint.LsCheckPausedOrStopped(Model.Ls.SolverPtr);
            EntryPoint.LsCheckExprType(Model.Ls.SolverPtr, ExprId, (int)LSExprType.Set);

            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            // The collection keeps the solution pointer and ExprId besides the buffer, whereas
            // LSArray below receives only the buffer.
            return new LSCollection(Model.Ls, EntryPoint.LsSolutionBufferValue(solution_ptr, ExprId),
                                    solution_ptr, ExprId);
        }

        /// <summary>
        /// Gets the array value of the expression in the best solution found so far.
        /// </summary>
        /// <returns>The expression value.</returns>
        public LSArray GetArrayValue()
        {
            Model.Ls.CheckEnv();
            EntryPoint.LsCheckPausedOrStopped(Model.Ls.SolverPtr);
            EntryPoint.LsCheckExprType(Model.Ls.SolverPtr, ExprId, (int)LSExprType.Array);

            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            return new LSArray(Model.Ls, EntryPoint.LsSolutionBufferValue(solution_ptr, ExprId));
        }

        /// <summary>
        /// Gets the external context of a LSOperator.Call operator.
        /// </summary>
        public LSExternalContext GetExternalContext()
        {
            Model.Ls.CheckEnv();
            // Only an expression whose operator is Call has an external context, and the operator
            // is checked before the wrapper is built.
            EntryPoint.LsCheckOperator(Model.Ls.SolverPtr, ExprId, (int)LSOperator.Call);
            return new LSExternalContext(Model.Ls, ExprId);
        }

        /// <summary>
        /// Checks whether the expression is violated in the best solution found so far.
        /// </summary>
        /// <returns>True if the expression is violated, false otherwise.</returns>
        public bool IsViolated()
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            return EntryPoint.LsSolutionIsViolated(solution_ptr, ExprId);
        }

        /// <summary>
        /// Checks whether the expression is undefined in the best solution found so far.
        /// </summary>
        /// <returns>True if the expression is undefined, false otherwise.</returns>
        public bool IsUndefined()
        {
            Model.Ls.CheckEnv();
            var solution_ptr = EntryPoint.LsBestSolution(Model.Ls.SolverPtr);
            return EntryPoint.LsSolutionIsUndefined(solution_ptr, ExprId);
        }

        /// <summary>
        /// Sets a name to the expression.
        /// </summary>
        /// <param name="name">The name.</param>
        public void SetName(string name)
        {
            Model.Ls.CheckEnv();
            EntryPoint.LsExprSetName(Model.Ls.SolverPtr, ExprId, EntryPoint.EncodeStringNoNull(name));
        }

        /// <summary>
        /// Checks whether the expression has a name.
        /// </summary>
        /// <returns>True if the expression has a name, false otherwise.</returns>
        public bool IsNamed()
        {
            Model.Ls.CheckEnv();
            // With a null buffer and size 0 nothing is copied. A result above zero is read as the
            // expression having a name.
            return EntryPoint.LsExprName(Model.Ls.SolverPtr, ExprId, null, 0) > 0;
        }

        /// <summary>
        /// Gets the name of the expression.
        /// </summary>
        /// <returns>The name of the expression.</returns>
        public string GetName()
        {
            Model.Ls.CheckEnv();
            // The native getter is passed as a delegate so RetrieveString can make the call
            // itself.
            return EntryPoint.RetrieveString(EntryPoint.LsExprName, Model.Ls.SolverPtr, ExprId);
        }

        /// <summary>
        /// Gets a human-readable information on the expression.
        /// </summary>
        /// <returns>Human-readable information on the expression.</returns>
		public override string ToString()
		{
            Model.Ls.CheckEnv();
            return EntryPoint.RetrieveString(EntryPoint.LsExprToString, Model.Ls.SolverPtr, ExprId);
		}

        /// <summary>
        /// Returns the hash code of the expression.
        /// </summary>
        /// <returns>The hash code of the expression.</returns>
		public override int GetHashCode()
		{
			unchecked
			{
				// Combines the model hash and ExprId so that wrappers equal under Equals hash
				// alike. unchecked lets the product wrap on overflow instead of throwing in a
				// checked build. Example: a model hash of 10 and ExprId 3 give 3970 ^ 3 = 3969. A
				// null model contributes 0.
				return ((Model != null ? Model.GetHashCode() : 0) * 397) ^ ExprId;
			}
		}

        /// <summary>
        /// Checks whether the expression is equal to another expression.
        /// </summary>
        /// <param name="obj">The object to compare with.</param>
        /// <returns>True if the expressions are equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			// ReferenceEquals is used because == on LSExpression is overloaded to build an Eq
			// expression in the model, not to compare references. Callers testing a wrapper for
			// null should use ReferenceEquals or "is null" for the same reason.
			if (ReferenceEquals(null, obj)) return false;
			// The exact runtime types must match, so an instance of a derived type never equals a
			// plain LSExpression with the same model and id.
			if (obj.GetType() != GetType()) return false;
			return Equals((LSExpression) obj);
		}

        /// <summary>
        /// Checks whether the expression is equal to another expression.
        /// </summary>
        /// <param name="obj">The LSExpression to compare with.</param>
        /// <returns>True if the expressions are equal, false otherwise.</returns>
		public bool Equals(LSExpression obj)
		{
			// Two wrappers are equal when they hold the same model and the same ExprId. Separate
			// wrapper objects for one expression, such as those GetOperand returns, therefore
			// compare equal here.
			return Equals(Model, obj.Model) && ExprId == obj.ExprId;
		}

		// Unary expression
		private static LSExpression CreateUnaryExpression(LSOperator op, LSExpression expr)
		{
			// The new expression goes into the operand's own model.
			return expr.Model.CreateExpression(op, expr);
		}
	
		// Binary expression
		private static LSExpression CreateBinaryExpression(LSOperator op, LSExpression expr1, LSExpression expr2)
		{
			// The model is taken from the first operand, and expr2 is passed on as it is.
			return expr1.Model.CreateExpression(op, expr1, expr2);
		}

		private static LSExpression CreateBinaryExpression(LSOperator op, LSExpression expr1, long expr2)
		{
			return expr1.Model.CreateExpression(op, expr1, expr2);
		}

		private static LSExpression CreateBinaryExpression(LSOperator op, LSExpression expr1, double expr2)
		{
			return expr1.Model.CreateExpression(op, expr1, expr2);
		}

		/// <summary>
		/// With a constant on the left, the model must come from expr2, since a constant has none.
		/// Operand order is kept, so 5 - x builds Sub(5, x).
		/// </summary>
		private static LSExpression CreateBinaryExpression(LSOperator op, long expr1, LSExpression expr2)
		{
			return expr2.Model.CreateExpression(op, expr1, expr2);
		}

		private static LSExpression CreateBinaryExpression(LSOperator op, double expr1, LSExpression expr2)
		{
			return expr2.Model.CreateExpression(op, expr1, expr2);
		}

		/// <summary>
		/// The plus operator.
		/// </summary>
		public static LSExpression operator +(LSExpression expr1, LSExpression expr2)
		{
			// Each use builds a new two-operand Sum and leaves both operands unchanged. x + y + z
			// groups from the left into Sum(Sum(x, y), z), which is two nodes. Calling AddOperands
			// on one Sum gives a single node instead.
			return CreateBinaryExpression(LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// The plus operator.
		/// </summary>
		public static LSExpression operator +(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// The plus operator.
		/// </summary>
		public static LSExpression operator +(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// The plus operator.
		/// </summary>
		public static LSExpression operator +(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// The plus operator.
		/// </summary>
		public static LSExpression operator +(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Sum, expr1, expr2);
		}

		/// <summary>
		/// The minus operator.
		/// </summary>
		public static LSExpression operator -(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// The minus operator.
		/// </summary>
		public static LSExpression operator -(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// The minus operator.
		/// </summary>
		public static LSExpression operator -(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// The minus operator.
		/// </summary>
		public static LSExpression operator -(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// The minus operator.
		/// </summary>
		public static LSExpression operator -(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Sub, expr1, expr2);
		}

		/// <summary>
		/// The multiplication operator.
		/// </summary>
		public static LSExpression operator *(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// The multiplication operator.
		/// </summary>
		public static LSExpression operator *(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// The multiplication operator.
		/// </summary>
		public static LSExpression operator *(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// The multiplication operator.
		/// </summary>
		public static LSExpression operator *(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// The multiplication operator.
		/// </summary>
		public static LSExpression operator *(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Prod, expr1, expr2);
		}

		/// <summary>
		/// The division operator.
		/// </summary>
		public static LSExpression operator /(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// The division operator.
		/// </summary>
		public static LSExpression operator /(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// The division operator.
		/// </summary>
		public static LSExpression operator /(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// The division operator.
		/// </summary>
		public static LSExpression operator /(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// The division operator.
		/// </summary>
		public static LSExpression operator /(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Div, expr1, expr2);
		}

		/// <summary>
		/// The modulo operator.
		/// </summary>
		public static LSExpression operator %(LSExpression expr1, LSExpression expr2)
		{
			// Only integer constants are accepted beside an expression here, since there is no
			// double overload of %.
			return CreateBinaryExpression(LSOperator.Mod, expr1, expr2);
		}

		/// <summary>
		/// The modulo operator.
		/// </summary>
		public static LSExpression operator %(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Mod, expr1, expr2);
		}

		/// <summary>
		/// The modulo operator.
		/// </summary>
		public static LSExpression operator %(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Mod, expr1, expr2);
		}

		/// <summary>
		/// The non operator.
		/// </summary>
		public static LSExpression operator !(LSExpression expr)
		{
			// Builds a Not expression; nothing is evaluated.
			return CreateUnaryExpression(LSOperator.Not, expr);
		}

		/// <summary>
		/// The and operator.
		/// </summary>
		public static LSExpression operator &(LSExpression expr1, LSExpression expr2)
		{
			// No operator true or false is defined, so && and || do not compile on expressions. &
			// and | are the only logical forms, and both sides are always built.
			return CreateBinaryExpression(LSOperator.And, expr1, expr2);
		}

		/// <summary>
		/// The or operator.
		/// </summary>
		public static LSExpression operator |(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Or, expr1, expr2);
		}

		/// <summary>
		/// The xor operator.
		/// </summary>
		public static LSExpression operator ^(LSExpression expr1, LSExpression expr2)
		{
			// ^ builds Xor, not a power.
			return CreateBinaryExpression(LSOperator.Xor, expr1, expr2);
		}

		/// <summary>
		/// The eq operator.
		/// </summary>
		public static LSExpression operator ==(LSExpression expr1, LSExpression expr2)
		{
			// This builds an Eq expression and returns it; it never yields a bool. To tell whether
			// two wrappers refer to the same expression, use Equals, which matches on model and
			// ExprId.
			return CreateBinaryExpression(LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// The eq operator.
		/// </summary>
		public static LSExpression operator ==(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// The eq operator.
		/// </summary>
		public static LSExpression operator ==(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// The eq operator.
		/// </summary>
		public static LSExpression operator ==(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// The eq operator.
		/// </summary>
		public static LSExpression operator ==(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Eq, expr1, expr2);
		}

		/// <summary>
		/// The neq operator.
		/// </summary>
		public static LSExpression operator !=(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// The neq operator.
		/// </summary>
		public static LSExpression operator !=(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// The neq operator.
		/// </summary>
		public static LSExpression operator !=(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// The neq operator.
		/// </summary>
		public static LSExpression operator !=(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// The neq operator.
		/// </summary>
		public static LSExpression operator !=(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Neq, expr1, expr2);
		}

		/// <summary>
		/// The geq operator.
		/// </summary>
		public static LSExpression operator >=(LSExpression expr1, LSExpression expr2)
		{
			// Comparisons return expressions, so a chain compiles and nests. For example, 0 <= x
			// <= 5 builds Leq(Leq(0, x), 5), not a range test.
			return CreateBinaryExpression(LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// The geq operator.
		/// </summary>
		public static LSExpression operator >=(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// The geq operator.
		/// </summary>
		public static LSExpression operator >=(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// The geq operator.
		/// </summary>
		public static LSExpression operator >=(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// The geq operator.
		/// </summary>
		public static LSExpression operator >=(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Geq, expr1, expr2);
		}

		/// <summary>
		/// The leq operator.
		/// </summary>
		public static LSExpression operator <=(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// The leq operator.
		/// </summary>
		public static LSExpression operator <=(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// The leq operator.
		/// </summary>
		public static LSExpression operator <=(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// The leq operator.
		/// </summary>
		public static LSExpression operator <=(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// The leq operator.
		/// </summary>
		public static LSExpression operator <=(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Leq, expr1, expr2);
		}

		/// <summary>
		/// The gt operator.
		/// </summary>
		public static LSExpression operator >(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// The gt operator.
		/// </summary>
		public static LSExpression operator >(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// The gt operator.
		/// </summary>
		public static LSExpression operator >(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// The gt operator.
		/// </summary>
		public static LSExpression operator >(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// The gt operator.
		/// </summary>
		public static LSExpression operator >(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Gt, expr1, expr2);
		}

		/// <summary>
		/// The lt operator.
		/// </summary>
		public static LSExpression operator <(LSExpression expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// The lt operator.
		/// </summary>
		public static LSExpression operator <(LSExpression expr1, long expr2)
		{
			return CreateBinaryExpression(LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// The lt operator.
		/// </summary>
		public static LSExpression operator <(LSExpression expr1, double expr2)
		{
			return CreateBinaryExpression(LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// The lt operator.
		/// </summary>
		public static LSExpression operator <(long expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Lt, expr1, expr2);
		}

		/// <summary>
		/// The lt operator.
		/// </summary>
		public static LSExpression operator <(double expr1, LSExpression expr2)
		{
			return CreateBinaryExpression(LSOperator.Lt, expr1, expr2);
		}

        /// <summary>
        /// The at operator.
        /// </summary>
        public LSExpression this[long index]
        {
            // Builds an At expression with this expression as the first operand and the index as
            // the second, so x[2] gives At(x, 2). Nothing is read, and each access creates a new
            // expression.
            get { return Model.CreateExpression(LSOperator.At, this, index); }
        }

        /// <summary>
        /// The at operator.
        /// </summary>
        public LSExpression this[LSExpression index]
        {
            get { return Model.CreateExpression(LSOperator.At, this, index); }
        }

        /// <summary>
        /// The at operator.
        /// </summary>
        public LSExpression this[LSExpression index1, LSExpression index2]
        {
            // Two indices become two further operands of one At, so x[i, j] gives At(x, i, j).
            get { return Model.CreateExpression(LSOperator.At, this, index1, index2); }
        }

        /// <summary>
        /// The at operator.
        /// </summary>
        public LSExpression this[LSExpression index1, long index2]
        {
            get { return Model.CreateExpression(LSOperator.At, this, index1, index2); }
        }

        /// <summary>
        /// The at operator.
        /// </summary>
        public LSExpression this[long index1, LSExpression index2]
        {
            get { return Model.CreateExpression(LSOperator.At, this, index1, index2); }
        }

        /// <summary>
        /// The at operator.
        /// </summary>
        public LSExpression this[long index1, long index2]
        {
            get { return Model.CreateExpression(LSOperator.At, this, index1, index2); }
        }
    }
}
