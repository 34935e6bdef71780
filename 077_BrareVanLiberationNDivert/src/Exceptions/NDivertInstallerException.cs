/*
 * Exception for installer failures that forwards to NDivertException's string-based constructors,
 * so its message is never looked up from the driver. The last constructor sets HResult itself
 * because those base constructors leave it untouched.
 */
using System;

namespace BrareVan.Liberation.NDivert.Exceptions
{
    public class NDivertInstallerException : NDivertException
    {
        public NDivertInstallerException() : base()
        {
        }

        public NDivertInstallerException(string message) : base(message)
        {
        }

        public NDivertInstallerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public NDivertInstallerException(string message, Exception innerException, NDivertExceptionTypes exceptionType)
            : base(message, innerException, exceptionType)
        {
        }

        public NDivertInstallerException(string message, Exception innerException, int hResult, NDivertExceptionTypes exceptionType)
            : base(message, innerException, exceptionType)
        {
            HResult = hResult;
        }
    }
}
