/*
 * Derives from Exception, not NDivertException, so handlers that catch NDivertException will not
 * catch it, and it has no ExceptionType.
 */
using System;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class RejectedByServiceControllerException : Exception
{
    public RejectedByServiceControllerException()
    {
    }

    public RejectedByServiceControllerException(string message)
        : base(message)
    {
    }

    public RejectedByServiceControllerException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
