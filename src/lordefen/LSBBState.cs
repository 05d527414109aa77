namespace lordefen
{
	/// <summary>
	/// Black box life cycle state.
	/// </summary>
	public enum LSBBState
	{
		/// <summary>
		/// Configure mode.
		/// </summary>
		Modeling,
		/// <summary>
		/// Optimization running.
		/// </summary>
		Running,
		/// <summary>
		/// Optimization paused.
		/// </summary>
		Paused,
		/// <summary>
		/// Optimization stopped.
		/// </summary>
		Stopped
	};
}
