/*
 * Base exception for NDivert failures. Its integer constructors build the message from
 * ErrorMessageProvider, store the code in HResult and derive an ExceptionType. String constructors
 * leave both at their defaults.
 */
using System;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class NDivertException : Exception
{
    /// <summary>
    /// Defaults to GeneralMessage, the first enum member, for every constructor that does not
    /// assign it.
    /// </summary>
    public NDivertExceptionTypes ExceptionType { get; }

    public NDivertException()
    {
    }

    public NDivertException(string message)
        : base(message)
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

    /// <summary>
    /// Example: new NDivertException(5) gets ExceptionType NDivertServiceLocked and HResult 5.
    /// </summary>
    public NDivertException(int hResult)
        : this(hResult, GetExceptionType(hResult, NDivertExceptionTypes.GeneralMessage))
    {
    }

    public NDivertException(int hResult, NDivertExceptionTypes exceptionType)
        : base(GetErrorMessage(hResult))
    {
        ExceptionType = exceptionType;
        HResult = hResult;
    }

    /// <summary>
    /// Only codes 2 and 5 are mapped. Any other code falls back to the supplied default.
    /// </summary>
    private static NDivertExceptionTypes GetExceptionType(int hResult, NDivertExceptionTypes defaultExceptionType) =>
        hResult switch
        {
            2 => NDivertExceptionTypes.NDivertServiceNotRunning,
            5 => NDivertExceptionTypes.NDivertServiceLocked,
            _ => defaultExceptionType,
        };

    /// <summary>
    /// The raw code is appended after the looked-up text, giving "&lt;text&gt; (from HResult: 5)".
    /// </summary>
    private static string GetErrorMessage(int hResult)
        => $"{ErrorMessageProvider.GetErrorMessage(hResult)} (from HResult: {hResult})";
}
