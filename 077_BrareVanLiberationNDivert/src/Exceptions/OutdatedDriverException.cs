/*
 * Driver-version exception whose constructors only forward the message and inner exception to
 * NDivertException, leaving ExceptionType at its default value.
 */
using System;

namespace BrareVan.Liberation.NDivert.Exceptions
{
    public class OutdatedDriverException : NDivertException
    {
        public OutdatedDriverException() : base()
        {
        }

        public OutdatedDriverException(string message) : base(message)
        {
        }

        public OutdatedDriverException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
