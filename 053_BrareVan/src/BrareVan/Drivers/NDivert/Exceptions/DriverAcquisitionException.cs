/*
 * Exception raised when the NDivert driver cannot be acquired. It passes every argument to
 * NDivertException, so the Win32 result-code constructors get the same text lookup and HResult as
 * the base.
 */
using System;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class DriverAcquisitionException : NDivertException
{
    public DriverAcquisitionException()
    {
    }

    public DriverAcquisitionException(string message)
        : base(message)
    {
    }

    public DriverAcquisitionException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public DriverAcquisitionException(string message, Exception innerException, NDivertExceptionTypes exceptionType)
        : base(message, innerException, exceptionType)
    {
    }

    /// <summary>
    /// The message is looked up from hResult, HResult is set to it, and the type comes from the
    /// base's code mapping.
    /// </summary>
    public DriverAcquisitionException(int hResult)
        : base(hResult)
    {
    }

    public DriverAcquisitionException(int hResult, NDivertExceptionTypes exceptionType)
        : base(hResult, exceptionType)
    {
    }
}
