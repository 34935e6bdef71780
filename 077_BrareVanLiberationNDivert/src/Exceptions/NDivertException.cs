/*
 * Base exception for driver errors. The code-based constructors build the message through
 * ErrorMessageProvider, store the code in HResult and map a few codes to an NDivertExceptionTypes
 * value. The string constructors leave ExceptionType at its default.
 */
using BrareVan.Liberation.NDivert.Wrapper;
using System;

namespace BrareVan.Liberation.NDivert.Exceptions
{
    public class NDivertException : Exception
    {
        public NDivertExceptionTypes ExceptionType { get; }

        public NDivertException() : base()
        {
        }

        public NDivertException(string message) : base(message)
        {
        }

        public NDivertException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public NDivertException(string message, Exception innerException, NDivertExceptionTypes exceptionType)
            : base(message, innerException)
        {
            ExceptionType = exceptionType;
        }

        public NDivertException(int hResult)
            : this(hResult, GetExceptionType(hResult, NDivertExceptionTypes.GeneralMessage))
        {
        }

        /// <summary>
        /// The message is computed before the body runs, so constructing this exception calls into
        /// the native DLL. HResult is then set to the raw code in place of Exception's default.
        /// </summary>
        public NDivertException(int hResult, NDivertExceptionTypes exceptionType)
            : base(GetErrorMessage(hResult))
        {
            ExceptionType = exceptionType;
            HResult = hResult;
        }

        /// <summary>
        /// ERROR_FILE_NOT_FOUND maps to NDivertServiceNotRunning and ERROR_ACCESS_DENIED maps to
        /// NDivertServiceLocked; every other code gets the supplied default.
        /// </summary>
        private static NDivertExceptionTypes GetExceptionType(int hResult,  NDivertExceptionTypes defaultExceptionType)
        {
            return hResult switch
            {
                (int)Win32ErrorCodes.ERROR_FILE_NOT_FOUND => NDivertExceptionTypes.NDivertServiceNotRunning,
                (int)Win32ErrorCodes.ERROR_ACCESS_DENIED => NDivertExceptionTypes.NDivertServiceLocked,
                _ => defaultExceptionType
            };
        }

        /// <summary>
        /// For example, text "Driver not ready" with code 21 gives "Driver not ready (from HResult:
        /// 21)".
        /// </summary>
        private static string GetErrorMessage(int hResult) => $"{ErrorMessageProvider.GetErrorMessage(hResult)} (from HResult: {hResult})";
    }
}
