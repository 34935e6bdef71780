/*
 * Extension helpers turn integer result codes into NDivertException throws and sort exceptions by
 * known Win32 codes. Some helpers check a Win32Exception's NativeErrorCode found through
 * GetBaseException. Others check Exception.HResult, which matches only when the exception stores
 * the raw code, as NDivertException(int) does.
 */
using System;
using System.ComponentModel;

namespace BrareVan.Drivers.NDivert.Exceptions;

public static class ExceptionExtensions
{
    public static bool IsSuccess(this int resultCode)
        => resultCode == Win32ParserError.ERROR_SUCCESS;

    public static void ThrowIfError(this int resultCode)
    {
        if (resultCode != Win32ParserError.ERROR_SUCCESS)
        {
            throw new NDivertException(resultCode);
        }
    }

    /// <summary>
    /// Unlike the single-argument overload, this uses the message constructor, so HResult is not
    /// set to resultCode and ExceptionType stays GeneralMessage. The HResult-based checks below
    /// will not recognise the code.
    /// </summary>
    public static void ThrowIfError(this int resultCode, string methodName)
    {
        if (resultCode != Win32ParserError.ERROR_SUCCESS)
        {
            throw new NDivertException($"Error when running: '{methodName}'. Result code: {resultCode}");
        }
    }

    /// <summary>
    /// A SystemIsShuttingDownException matches by type, and anything else only when its innermost
    /// exception is a Win32Exception with the shutdown code.
    /// </summary>
    public static bool IsSystemShutdownInProgressException(this Exception ex)
    {
        if (ex is SystemIsShuttingDownException)
        {
            return true;
        }

        return ex.GetBaseException() is Win32Exception win32Exception
               && win32Exception.NativeErrorCode == Win32ParserError.ERROR_SHUTDOWN_IN_PROGRESS;
    }

    /// <summary>
    /// Either path matches: a wrapped Win32Exception carrying the code natively, or an
    /// NDivertException whose HResult holds that code.
    /// </summary>
    public static bool IsServiceMarkedForDeletionException(this Exception ex)
        => (ex.GetBaseException() is Win32Exception win32Exception
            && win32Exception.NativeErrorCode == Win32ParserError.ERROR_SERVICE_MARKED_FOR_DELETE)
         || (ex is NDivertException && ex.HResult == Win32ParserError.ERROR_SERVICE_MARKED_FOR_DELETE);

    public static bool IsFileNotFoundException(this Win32Exception ex)
        => ex.NativeErrorCode is Win32ParserError.ERROR_FILE_NOT_FOUND
            or Win32ParserError.ERROR_PATH_NOT_FOUND;

    /// <summary>
    /// This overload compares HResult, not NativeErrorCode, so it fits exceptions built from a raw
    /// code.
    /// </summary>
    public static bool IsFileNotFoundException(this Exception ex)
        => ex.HResult is Win32ParserError.ERROR_FILE_NOT_FOUND
            or Win32ParserError.ERROR_PATH_NOT_FOUND;

    /// <summary>
    /// The file-not-found, path-not-found and bad-driver codes count as retryable.
    /// </summary>
    public static bool IsRetryableError(this Exception ex)
        => ex.HResult is Win32ParserError.ERROR_FILE_NOT_FOUND
            or Win32ParserError.ERROR_PATH_NOT_FOUND
            or Win32ParserError.ERROR_BAD_DRIVER;
}
