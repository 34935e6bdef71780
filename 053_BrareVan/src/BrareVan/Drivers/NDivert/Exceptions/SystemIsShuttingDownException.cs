/*
 * Signals that the system is shutting down. IsSystemShutdownInProgressException recognises it by
 * type alone, without checking any result code.
 */
using System;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class SystemIsShuttingDownException : NDivertException
{
    public SystemIsShuttingDownException()
    {
    }

    public SystemIsShuttingDownException(string message)
        : base(message)
    {
    }

    public SystemIsShuttingDownException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
