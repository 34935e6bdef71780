/*
 * Classifies native result codes and exceptions. ThrowIfError turns a non-zero driver result into
 * an NDivertException carrying that code as its HResult. The Is* predicates recognise shutdown,
 * deleted-service, missing-file and retryable cases by Win32 code, reading either the base
 * exception's NativeErrorCode or the exception's own HResult.
 */
using System;
using System.ComponentModel;

namespace BrareVan.Liberation.NDivert.Exceptions
{
    internal static class ExceptionExtensions
    {
        private const int NDIVERT_DRIVER_SYSTEM_SHUTDOWN_ERROR_CODE = 1115;

        /// <summary>
        /// Zero is the only success value; any other result, negative ones included, counts as a
        /// failure.
        /// </summary>
        public static bool IsSuccess(this int resultCode) => resultCode == 0;

        public static void ThrowIfError(this int resultCode)
        {
            if (!resultCode.IsSuccess())
            {
                throw new NDivertException(resultCode);
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true for a
        /// SystemIsShuttingDownException, or when the innermost exception is a Win32Exception
        /// carrying the shutdown code.
        /// </summary>
        public static bool IsSystemShutdownInProgressException(this Exception ex) =>
            ex is SystemIsShuttingDownException ||
            ex.GetBaseException() is Win32Exception win32ex &&
                win32ex.NativeErrorCode == NDIVERT_DRIVER_SYSTEM_SHUTDOWN_ERROR_CODE;

        /// <summary>
        /// True either for an innermost Win32Exception with ERROR_SERVICE_MARKED_FOR_DELETION, or
        /// for an NDivertException whose HResult holds that code, as ThrowIfError produces.
        /// </summary>
        public static bool IsServiceMarkedForDeletionException(this Exception ex) =>
            // This checks for the standard Win32 error code
            ex.GetBaseException() is Win32Exception win32ex &&
                win32ex.NativeErrorCode == (int)Win32ErrorCodes.ERROR_SERVICE_MARKED_FOR_DELETION ||
                // This checks for the NDivert Wrapped HResult error code
                ex is NDivertException && ex.HResult == (int)Win32ErrorCodes.ERROR_SERVICE_MARKED_FOR_DELETION;

        /// <summary>
        /// This overload is chosen when the static type is Win32Exception and reads
        /// NativeErrorCode. The Exception overload below reads HResult instead, which for an
        /// NDivertException from ThrowIfError is the raw driver code.
        /// </summary>
        public static bool IsFileNotFoundException(this Win32Exception ex) =>
            ex.NativeErrorCode switch
                {
                    (int)Win32ErrorCodes.ERROR_FILE_NOT_FOUND or
                    (int)Win32ErrorCodes.ERROR_PATH_NOT_FOUND
                        => true,
                    _
                        => false,
                };

        public static bool IsFileNotFoundException(this Exception ex) =>
            ex.HResult switch
                {
                    (int)Win32ErrorCodes.ERROR_FILE_NOT_FOUND or
                    (int)Win32ErrorCodes.ERROR_PATH_NOT_FOUND
                        => true,
                    _ => false,
                };

        /// <summary>
        /// Retryable means the same two missing-file codes plus ERROR_BAD_DRIVER; any other HResult
        /// gives false.
        /// </summary>
        public static bool IsRetryableError(this Exception ex) =>
            ex.HResult switch
                {
                    (int)Win32ErrorCodes.ERROR_FILE_NOT_FOUND or
                    (int)Win32ErrorCodes.ERROR_PATH_NOT_FOUND or
                    (int)Win32ErrorCodes.ERROR_BAD_DRIVER
                        => true,
                    _
                        => false,
                };
    }
}
