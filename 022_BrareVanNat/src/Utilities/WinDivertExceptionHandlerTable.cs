/*
 * Turns the thread's last Win32 error into an exception after a WinDivert call. ValidateLastCall
 * ignores code 997 (pending overlapped I/O) and zero. A code found in the caller's table throws
 * with that table's text; any other code throws with the system message that GetLastErrorString
 * builds through FormatMessage.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace BrareVan.Nat.Utilities;

internal static class WinDivertExceptionHandlerTable
{
    // Overlapped, I/O operation pending, not caused by error
    private const int OverlappedOperation = 997;

    [Flags]
    private enum FORMAT_MESSAGE : uint
    {
        ALLOCATE_BUFFER = 0x00000100,
        IGNORE_INSERTS = 0x00000200,
        FROM_SYSTEM = 0x00001000,
        ARGUMENT_ARRAY = 0x00002000,
        FROM_HMODULE = 0x00000800,
        FROM_STRING = 0x00000400,
    }

    [DllImport("kernel32.dll")]
    static extern Int32 FormatMessage(FORMAT_MESSAGE dwFlags, IntPtr lpSource,
        Int32 dwMessageId, UInt32 dwLanguageId, StringBuilder msgOut,
        Int32 nSize, IntPtr Arguments);

    public static void ValidateLastCall(this Dictionary<int, string> exceptionTable)
    {
        var lastError = Marshal.GetLastWin32Error();

        if (lastError == OverlappedOperation)
            return;

        var result = string.Empty;

        // A null table skips the lookup, so every nonzero code then uses the system message.
        if (exceptionTable != null && exceptionTable.TryGetValue(lastError, out result))
        {
            throw new InvalidOperationException(result);
        }
        else if (lastError != 0)
        {
            throw new InvalidOperationException(GetLastErrorString());
        }
    }

    public static string GetLastErrorString()
    {
        var code = Marshal.GetLastWin32Error();

        if (code == 0)
            return "";

        var messageBuilder = new StringBuilder(256);
        // Asks the system message table for the code in the default language, ignoring insert
        // placeholders, and writes into a 256-character buffer. The text is trimmed to drop
        // surrounding whitespace.
        FormatMessage(
            FORMAT_MESSAGE.IGNORE_INSERTS |
            FORMAT_MESSAGE.FROM_SYSTEM,
            IntPtr.Zero, code, 0, messageBuilder, messageBuilder.Capacity, IntPtr.Zero);
        return messageBuilder.ToString().Trim();
    }
}
