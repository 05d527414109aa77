namespace lordefen
{
	/// <summary>
	/// Operators that can be applied to expressions.
	/// </summary>
	public enum LSBBOperator
	{
		/// <summary>
		/// Boolean expression type.
		/// </summary>
		Bool,
		/// <summary>
		/// Integer expression type.
		/// </summary>
		Int,
		/// <summary>
		/// Float expression type.
		/// </summary>
		Float,

		/// <summary>
		/// Values are implicit and follow declaration order, so inserting entries above renumbers
		/// these.
		/// </summary>
		Const,
		NativeFunction,
		Call
	};
}
