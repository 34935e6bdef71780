/*
 * Exception for NDivert install failures. It carries a message, an inner exception and a category,
 * and can also hold an explicit result code.
 */
using System;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class NDivertInstallerException : NDivertException
{
    public NDivertInstallerException()
    {
    }

    public NDivertInstallerException(string message)
        : base(message)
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

    /// <summary>
    /// HResult is set after the base constructor, so the stored code need not match the message
    /// text. No lookup happens.
    /// </summary>
    public NDivertInstallerException(string message, Exception innerException, int hResult, NDivertExceptionTypes exceptionType)
        : base(message, innerException, exceptionType)
    {
        HResult = hResult;
    }
}
