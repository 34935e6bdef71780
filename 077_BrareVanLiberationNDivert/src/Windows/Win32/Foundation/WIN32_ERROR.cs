namespace Windows.Win32.Foundation;

// The Win32 error code ExceptionExtensions falls back to (hand-written: CsWin32 is not served).
internal enum WIN32_ERROR : uint
{
    ERROR_UNIDENTIFIED_ERROR = 1287,
}
