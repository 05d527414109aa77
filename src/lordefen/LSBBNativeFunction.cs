namespace lordefen
{
	/// <summary>
	/// Native function definition.
	/// </summary>
	/// <param name="context">The native context to read the input values.</param>
	/// <returns>The function return value.</returns>
	public delegate double LSBBNativeFunction(LSBBNativeContext context);
}
