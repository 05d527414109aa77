namespace lordefen
{
	/// <summary>
	/// Optimization direction.
	/// </summary>
	public enum LSBBObjectiveDirection
	{
		/// <summary>
		/// Minimize.
		/// </summary>
		Minimize,
		/// <summary>
		/// Maximize.
		/// </summary>
		Maximize
	};
}
