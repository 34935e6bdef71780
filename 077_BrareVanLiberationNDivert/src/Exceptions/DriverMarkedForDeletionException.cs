/*
 * Signals that the driver service is marked for deletion. The parameterless and inner-exception
 * constructors supply a fixed message, and no constructor sets ExceptionType, so it keeps the
 * enum's default value.
 */
using System;

namespace BrareVan.Liberation.NDivert.Exceptions
{
    public class DriverMarkedForDeletionException : NDivertException
    {
        public DriverMarkedForDeletionException() : base("NDivert driver is marked for deletion.")
        {
        }

        public DriverMarkedForDeletionException(Exception innerException) : base("NDivert driver is marked for deletion.", innerException)
        {
        }

        public DriverMarkedForDeletionException(string message) : base(message)
        {
        }

        public DriverMarkedForDeletionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
