using System;
using System.ComponentModel;

namespace BrareVan.Drivers.NDivert.Exceptions;

public static class ExceptionExtensions
{
    public static bool IsSuccess(this int resultCode)
        => resultCode == 0;

    public static void ThrowIfError(this int resultCode)
    {
        if (resultCode != 0)
        {
            // Keeps the code as HResult, so the file-missing and retryable checks can see it.
            throw new NDivertException(resultCode);
        }
    }

    public static void ThrowIfError(this int resultCode, string methodName)
    {
        if (resultCode != 0)
        {
            // Builds its own message, so HResult and ExceptionType keep their defaults.
            throw new NDivertException($"Error when running: '{methodName}'. Result code: {resultCode}");
        }
    }

    public static bool IsSystemShutdownInProgressException(this Exception ex)
    {
        if (ex is SystemIsShuttingDownException)
        {
            return true;
        }

        // Unwraps nested exceptions so a wrapped native 1115 still counts as shutdown.
        return ex.GetBaseException() is Win32Exception win32Exception
               && win32Exception.NativeErrorCode == 1115;
    }

    public static bool IsServiceMarkedForDeletionException(this Exception ex)
        => (ex.GetBaseException() is Win32Exception win32Exception
            && win32Exception.NativeErrorCode == 1072)
         || (ex is NDivertException && ex.HResult == 1072);

    public static bool IsFileNotFoundException(this Win32Exception ex)
        => ex.NativeErrorCode is 2
            or 3;

    /// <summary>
    /// Reads HResult on any exception, not a native error code.
    /// </summary>
    public static bool IsFileNotFoundException(this Exception ex)
        => ex.HResult is 2
            or 3;

    /// <summary>
    /// Codes 2 and 3 count as retryable as well as file-missing.
    /// </summary>
    public static bool IsRetryableError(this Exception ex)
        => ex.HResult is 2
            or 3
            or 2001;
}
