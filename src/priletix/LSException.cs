using System;

namespace priletix
{
	/// <summary>
	/// Represents an exception raised while interacting with PrileTix.
	/// </summary>
    public class LSException : Exception
    {
    	/// <summary>
    	/// The base Exception is constructed without a message, so Message and ToString are
    	/// overridden to return the one built here.
    	/// </summary>
    	private readonly string fileName;
        private readonly string functionName;
        private readonly string explanation;
        private readonly string message;
        private readonly int errorCode;
        private readonly int lineNumber;

        /// <summary>
        /// For library internal use only.
        /// </summary>
        internal LSException(int errorCode, string fileName, int lineNumber, string functionName, string explanation)
        {
        	this.errorCode = errorCode;
            this.fileName = fileName;
            this.lineNumber = lineNumber;
            this.functionName = functionName;
            this.explanation = explanation;
            // For example, function "Solve" with explanation "bad value" gives "ERROR [function
            // Solve]: bad value".
            message = "ERROR [function " + functionName + "]: " + explanation;
        }

        /// <summary>
        /// Get the name of the cpp file where the exception occurred. Will return an empty string for an internal error code.
        /// </summary>
        public string GetFileName()
        {
        	// Each property below forwards to its getter, so both forms always return the same
        	// stored field.
        	return fileName;
        }

        /// <summary>
		/// Same as getFileName. Retained to preserve compatibility.
        /// </summary>
        public string FileName
        {
        	get { return GetFileName(); }
        }

    	/// <summary>
		/// Get the line number in the cpp file where the exception occurred. Will return 0 for an internal error code.
    	/// </summary>
        public int GetLineNumber()
        {
        	return lineNumber;
        }

		/// <summary>
		/// Same as getLineNumber. Retained to preserve compatibility.
		/// </summary>
        public int LineNumber
        {
        	get { return GetLineNumber(); }
        }

        /// <summary>
        /// Get the name of the function that generated the exception. Will return an empty string for an internal error code.
        /// </summary>
        public string GetFunctionName()
        {
        	return functionName;
        }

		/// <summary>
		/// Same as getFunctionName. Retained to preserve compatibility.
		/// </summary>
        public string FunctionName
        {
        	get { return GetFunctionName(); }
        }

        /// <summary>
        /// Get the explanation of the exception.
        /// </summary>
        public string GetExplanation()
        {
        	return explanation;
        }

		/// <summary>
		/// Same as getExplanation. Retained to preserve compatibility.
		/// </summary>
        public string Explanation
        {
        	get { return GetExplanation(); }
        }

		/// <summary>
		/// Get the LSErrorCode of the exception.
		/// </summary>
        public LSErrorCode GetErrorCode()
        {
        	// The cast does not validate, so a code with no matching member comes back as that raw
        	// value. The read-only error from LSCollection uses 0.
        	return (LSErrorCode)errorCode;
        }

		/// <summary>
		/// Same as getErrorCode. Retained to preserve compatibility.
		/// </summary>
        public LSErrorCode ErrorCode
        {
        	get { return GetErrorCode(); }
        }

		/// <summary>
		/// Get the message of the exception.
		/// </summary>
        public string GetMessage()
        {
        	return message;
        }

        public override string Message
        {
        	get { return GetMessage(); }
        }

        public override string ToString()
        {
        	// Returns only the message, so ToString shows no type name, inner exception or stack
        	// trace.
        	return message;
        }
    }
}
