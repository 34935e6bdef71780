/*
 * Exception for an outdated NDivert driver. Its constructors set only a message and inner
 * exception, leaving ExceptionType at GeneralMessage.
 */
using System;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class OutdatedDriverException : NDivertException
{
    public OutdatedDriverException()
    {
    }

    public OutdatedDriverException(string message)
        : base(message)
    {
    }

    public OutdatedDriverException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
