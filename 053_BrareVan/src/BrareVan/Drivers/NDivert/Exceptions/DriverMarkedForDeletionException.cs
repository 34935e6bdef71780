/*
 * Exception for an NDivert driver whose service is marked for deletion, with a fixed default
 * message.
 */
using System;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class DriverMarkedForDeletionException : NDivertException
{
    /// <summary>
    /// These constructors never set HResult, so IsServiceMarkedForDeletionException still detects
    /// this type only by its inner base exception.
    /// </summary>
    public DriverMarkedForDeletionException()
        : base("NDivert driver is marked for deletion.")
    {
    }

    public DriverMarkedForDeletionException(Exception innerException)
        : base("NDivert driver is marked for deletion.", innerException)
    {
    }

    public DriverMarkedForDeletionException(string message)
        : base(message)
    {
    }

    public DriverMarkedForDeletionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
