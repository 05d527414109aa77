namespace lordefen
{
	/// <summary>
	/// Error codes for the .NET wrapper.
	/// </summary>
	public enum LSBBErrorCode
	{
		/// <summary>
		/// Error in using API.
		/// </summary>
		Api,
		/// <summary>
		/// Generic error (file issue, optimization problem type not supported, etc.).
		/// </summary>
		File,
		/// <summary>
		/// Error in model definition.
		/// </summary>
		Model,
		/// <summary>
		/// Error in user callback execution.
		/// </summary>
		Callback,
		/// <summary>
		/// Licensing issue.
		/// </summary>
		License,
		/// <summary>
		/// Error when solving the model.
		/// </summary>
		Solver,
		/// <summary>
		/// Internal error.
		/// </summary>
		Internal,
		/// <summary>
		/// Error in C# modeler.
		/// </summary>
		Modeler
	};
}
