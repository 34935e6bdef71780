/*
 * Turns a driver error code into text by asking the driver for a message, falling back to
 * Win32ExceptionParser.GetErrorName when none is returned, and trimming the result.
 */
using BrareVan.Liberation.NDivert.Wrapper;
using System;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.NDivert.Exceptions
{
    internal static class ErrorMessageProvider
    {
        public static string GetErrorMessage(int errorCode)
        {
            var messagePointer = IntPtr.Zero;
            try
            {
                messagePointer = NDivertControlDll.NDivertAcquireError(errorCode);
                // A zero pointer yields null from PtrToStringAnsi, which selects the fallback
                // name.
                var retVal = Marshal.PtrToStringAnsi(messagePointer) ?? Win32ExceptionParser.GetErrorName(errorCode);
                return retVal.Trim();
            }
            finally
            {
                // Runs even if the string conversion throws. A zero pointer means nothing was
                // handed out, so only a non-zero pointer is released.
                if ((nuint)messagePointer > 0)
                {
                    NDivertControlDll.NDivertReleaseError(messagePointer);
                }
            }
        }
    }
}
