namespace Windows.Win32.Foundation;

// The few Win32 error codes the adapter setup reads (hand-written: CsWin32 is not served).
internal enum WIN32_ERROR : uint
{
    NO_ERROR = 0,
    ERROR_FILE_NOT_FOUND = 2,
    ERROR_INVALID_PARAMETER = 87,
}
