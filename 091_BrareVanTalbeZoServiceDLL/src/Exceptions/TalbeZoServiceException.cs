/*
 * Exception that carries a numeric result code and a category; the code-only constructor builds
 * the message from the code and picks the category from it, mapping 2 and 5 to specific categories
 * and all other codes to GeneralMessage.
 */
namespace BrareVan.TalbeZo.Service.DLL.Exceptions;

public class TalbeZoServiceException : Exception
{
    /// <summary>
    /// Constructors that take no type argument leave this at the enum default, GeneralMessage.
    /// </summary>
    public TalbeZoServiceExceptionTypes ExceptionType { get; }

    public TalbeZoServiceException()
    {
    }

    public TalbeZoServiceException(string? message)
        : base(message)
    {
    }

    public TalbeZoServiceException(string? message, Exception? innerException)
        : base(message, innerException)
    {
    }

    public TalbeZoServiceException(string? message, Exception? innerException, TalbeZoServiceExceptionTypes exceptionType)
        : base(message, innerException)
    {
        ExceptionType = exceptionType;
    }

    /// <summary>
    /// Chains to the two-argument constructor, so 5 yields TalbeZoServiceLocked and -1 falls back
    /// to GeneralMessage.
    /// </summary>
    public TalbeZoServiceException(int hResult)
        : this(hResult, GetExceptionType(hResult, TalbeZoServiceExceptionTypes.GeneralMessage))
    {
    }

    public TalbeZoServiceException(int hResult, TalbeZoServiceExceptionTypes exceptionType)
        : base(GetErrorMessage(hResult))
    {
        ExceptionType = exceptionType;
        // Stores the code in the base Exception.HResult so callers can read the original value.
        HResult = hResult;
    }

    private static TalbeZoServiceExceptionTypes GetExceptionType(int hResult, TalbeZoServiceExceptionTypes defaultExceptionType)
    {
        return hResult switch
        {
            2 => TalbeZoServiceExceptionTypes.TalbeZoServiceNotRunning,
            5 => TalbeZoServiceExceptionTypes.TalbeZoServiceLocked,
            _ => defaultExceptionType
        };
    }

    private static string GetErrorMessage(int hResult)
    {
        return $"TalbeZo Service DLL native call failed (HResult: {hResult})";
    }
}
