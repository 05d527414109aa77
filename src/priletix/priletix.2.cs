using System;
using System.Runtime.CompilerServices;

namespace priletix
{
/// <summary>
/// Gives a native callback read access to the arguments the solver passed. The solver instance and
/// the argument buffer are set internally; the public constructor leaves both unset.
/// </summary>
public class LSNativeContext
{
	/**
	 * \brief Current PrileTix instance.
	 */
	internal PrileTix Ls;
	/// <summary>
	/// Native argument buffer; positions passed to the accessors index into it.
	/// </summary>
	internal System.IntPtr Buffer;

	public LSNativeContext() {}

	/**
	 * \brief To get a pointer on current PrileTix instance.
	 */
	public PrileTix GetPrileTix()
	{
		// Every accessor checks the environment first, so no buffer is read once the solver
		// instance is no longer usable.
		Ls.CheckEnv();
		return Ls;
	}

	/**
	 * \brief To check if the arguments at pos is a bool.
	 */
	public bool IsBool(int pos)
	{
		Ls.CheckEnv();
		return EntryPoint.LsBufferType(this.Buffer, pos) == 1;
	}

	/**
	 * \brief To check if the arguments at pos is an integer.
	 */
	public bool IsInt(int pos)
	{
		Ls.CheckEnv();
		// Type code 1 (bool) also counts as an integer here, so a bool argument passes IsInt and
		// can be read with GetIntValue.
		return EntryPoint.LsBufferType(this.Buffer, pos) == 2 || EntryPoint.LsBufferType(this.Buffer, pos) == 1;
	}

	/**
	 * \brief To check if the arguments at pos is a double.
	 */
	public bool IsDouble(int pos)
	{
		Ls.CheckEnv();
		return EntryPoint.LsBufferType(this.Buffer, pos) == 4;
	}

	/**
	 * \brief To check if the arguments at pos is a collection.
	 */
	public bool IsCollection(int pos)
	{
		Ls.CheckEnv();
		return EntryPoint.LsBufferType(this.Buffer, pos) == 16;
	}

	/**
	 * \brief To check if the arguments at pos is an array.
	 */
	public bool IsArray(int pos)
	{
		Ls.CheckEnv();
		return EntryPoint.LsBufferType(this.Buffer, pos) == 8;
	}

	/**
	 * \brief To get the value of the argument at pos as a long.
	 */
	public long GetIntValue(int pos)
	{
		Ls.CheckEnv();
		return EntryPoint.LsBufferGetInt(this.Buffer, pos);
	}

	/**
	 * \brief To get the value of the argument at pos as a double.
	 */
	public double GetDoubleValue(int pos)
	{
		Ls.CheckEnv();
		return EntryPoint.LsBufferGetDouble(this.Buffer, pos);
	}

	/**
	 * \brief To get the value of the argument at pos as a collection.
	 */
	public LSCollection GetCollectionValue(int pos)
	{
		Ls.CheckEnv();
		// The type is checked before the nested buffer is read, so a wrong type code fails here
		// instead of building a wrapper over the wrong kind of argument.
		EntryPoint.LsCheckBufferType(this.Buffer, pos, 16);
		return new LSCollection(Ls, EntryPoint.LsBufferGetBuffer(this.Buffer, pos));
	}

	/**
	 * \brief To get the value of the argument at pos as a array.
	 */
	public LSArray GetArrayValue(int pos)
	{
		Ls.CheckEnv();
		EntryPoint.LsCheckBufferType(this.Buffer, pos, 8);
		return new LSArray(Ls, EntryPoint.LsBufferGetBuffer(this.Buffer, pos));
	}

	/**
	 * \brief To get the number of arguments.
	 */
	public int Count()
	{	
		Ls.CheckEnv();
		return EntryPoint.LsBufferCount(this.Buffer);
	}
}

/* delegate for a custom LSExpression */
public delegate LSExpression LSLambdaFunction(LSExpression[] arguments);

/* delegate for a custom LSExpression */
public delegate LSExpression LSLambdaFunction0();

public delegate LSExpression LSLambdaFunction1(LSExpression a);

public delegate LSExpression LSLambdaFunction2(LSExpression a, LSExpression b);

public delegate LSExpression LSLambdaFunction3(LSExpression a, LSExpression b, LSExpression c);

/* delegate for a native function. */
public delegate double LSNativeFunction(LSNativeContext context);
}
