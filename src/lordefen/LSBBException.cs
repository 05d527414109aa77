/*
 * Carries a native solver error into .NET. The constructor stores the error code, source file,
 * line, function name and explanation, and composes the message text once. The Get methods and the
 * matching properties return these stored values, while Message and ToString both return the
 * composed text.
 */
using System;

namespace lordefen
{
    public class LSBBException : Exception
    {
        private readonly string fileName;
        private readonly string functionName;
        private readonly string explanation;
        private readonly string message;
        private readonly int errorCode;
        private readonly int lineNumber;

        internal LSBBException(int errorCode, string fileName, int lineNumber, string functionName, string explanation) {
            this.errorCode = errorCode;
            this.fileName = fileName;
            this.lineNumber = lineNumber;
            this.functionName = functionName;
            this.explanation = explanation;
            // Built once here. For example, function "checkCompatLS" with explanation "X" gives
            // "ERROR [function checkCompatLS]: X". The base Exception never receives this text, so
            // the Message override below is what exposes it, and ToString returns it without a
            // stack trace.
            this.message = "ERROR [function " + functionName + "]: " + explanation;
        }

        public string GetFileName() {
            return fileName;
        }

        public int GetLineNumber() {
            return lineNumber;
        }

        public string GetFunctionName() {
            return functionName;
        }

        public string GetExplanation() {
            return explanation;
        }

        public string GetMessage() {
            return message;
        }

        /// <summary>
        /// errorCode is used as a position in Enum.GetValues, which lists the enum's values sorted
        /// by underlying value, rather than as the underlying value itself. Code 0 yields the
        /// lowest value, and a code at or beyond the number of values makes GetValue throw
        /// IndexOutOfRangeException.
        /// </summary>
        public LSBBErrorCode GetErrorCode() {
            return (LSBBErrorCode)Enum.GetValues(typeof(LSBBErrorCode)).GetValue(errorCode);
        }

        public override string ToString() {
            return message;
        }

        public string FileName {
            get {
                return GetFileName();
            }
        }

        public int LineNumber {
            get {
                return GetLineNumber();
            }
        }

        public string FunctionName {
            get {
                return GetFunctionName();
            }
        }

        public string Explanation {
            get {
                return GetExplanation();
            }
        }


        public LSBBErrorCode ErrorCode {
            get {
                return GetErrorCode();
            }
        }

        public override string Message {
            get {
                return message;
            }
        }
    }
}
