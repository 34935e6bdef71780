/*
 * Turns a numeric error code into readable text. It asks the NDivert control DLL on Windows and
 * otherwise falls back to the name of a Win32ParserError field.
 */
using System;
using System.Runtime.InteropServices;
using BrareVan.Drivers.NDivert.Wrapper;

namespace BrareVan.Drivers.NDivert.Exceptions;

public static class ErrorMessageProvider
{
    public static string GetErrorMessage(int errorCode)
    {
        var buffer = IntPtr.Zero;
        try
        {
            // On other platforms buffer stays zero, so PtrToStringAnsi returns null and the
            // fallback name is used.
            buffer = OperatingSystem.IsWindows() ? NDivertControlDll.NDivertAcquireError(errorCode) : IntPtr.Zero;
            var message = Marshal.PtrToStringAnsi(buffer) ?? Win32ExceptionParser.GetErrorName(errorCode);
            return message.Trim();
        }
        finally
        {
            // The native string is released only when one was actually acquired, even if trimming
            // throws.
            if (buffer != IntPtr.Zero)
            {
                NDivertControlDll.NDivertReleaseError(buffer);
            }
        }
    }
}
