/*
 * Pulls a Win32 error code from an exception or its direct inner exception, falling back to
 * ERROR_UNIDENTIFIED_ERROR; deeper nesting is not examined.
 */
using System.ComponentModel;
using Windows.Win32.Foundation;

namespace BrareVan.Liberation.NDivert.Extensions;

internal static class ExceptionExtensions
{
    internal static WIN32_ERROR ToWin32Error(this Exception e)
    {
        if (e is Win32Exception ex)
        {
            return (WIN32_ERROR)ex.NativeErrorCode;
        }

        if (e.InnerException is Win32Exception innerEx)
        {
            return (WIN32_ERROR)innerEx.NativeErrorCode;
        }

        return WIN32_ERROR.ERROR_UNIDENTIFIED_ERROR;
    }
}
